// Stands in for the host framework's ProjectClosingEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ProjectClosingEventArgs : EventArgs
	{
		public ProjectClosingEventArgs()
		{
		}

		public ProjectClosingEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }
	}
}
