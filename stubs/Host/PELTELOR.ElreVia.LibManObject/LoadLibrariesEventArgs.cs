// Stands in for the host framework's LoadLibrariesEventArgs.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public class LoadLibrariesEventArgs : EventArgs
	{
		public LoadLibrariesEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }
	}
}
