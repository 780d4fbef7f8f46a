// Stands in for the host framework's MessagesRemovedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
	public class MessagesRemovedEventArgs : EventArgs
	{
	}
}
