// Stands in for the host framework's ProjectLoadFinishedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ProjectLoadFinishedEventArgs : EventArgs
	{
		public ProjectLoadFinishedEventArgs()
		{
		}

		public ProjectLoadFinishedEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }
	}
}
