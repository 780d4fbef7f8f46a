// Stands in for the host framework's ProjectClosedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ProjectClosedEventArgs : EventArgs
	{
		public ProjectClosedEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }
	}
}
