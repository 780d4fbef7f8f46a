// Stands in for the host framework's ViewEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public class ViewEventArgs : EventArgs
	{
	}
}
