// Stands in for the host framework's ObjectEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectEventArgs : EventArgs
	{
	}
}
