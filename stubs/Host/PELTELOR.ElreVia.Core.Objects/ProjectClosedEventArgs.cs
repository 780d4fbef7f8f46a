// Stands in for the host framework's ProjectClosedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ProjectClosedEventArgs : EventArgs
	{
	}
}
