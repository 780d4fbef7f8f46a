// Stands in for the host framework's ProjectCreatedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ProjectCreatedEventArgs : EventArgs
	{
		public ProjectCreatedEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }
	}
}
