// Stands in for the host framework's ProjectSavingEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ProjectSavingEventArgs : EventArgs
	{
		public ProjectSavingEventArgs()
		{
		}

		public ProjectSavingEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }
	}
}
