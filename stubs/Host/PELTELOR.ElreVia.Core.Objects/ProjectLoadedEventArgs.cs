// Stands in for the host framework's ProjectLoadedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ProjectLoadedEventArgs : EventArgs
	{
		public ProjectLoadedEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }
	}
}
