// Stands in for the host framework's UnknownDataWarningEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class UnknownDataWarningEventArgs : EventArgs
	{
		public UnknownDataWarningEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }
	}
}
