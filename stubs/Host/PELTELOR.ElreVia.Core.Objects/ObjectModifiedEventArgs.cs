// Stands in for the host framework's ObjectModifiedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectModifiedEventArgs : EventArgs
	{
	}
}
