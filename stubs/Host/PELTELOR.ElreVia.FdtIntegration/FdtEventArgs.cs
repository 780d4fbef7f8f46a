// Stands in for the host framework's FdtEventArgs (a DTM of a device object changed its state).
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
	public class FdtEventArgs : EventArgs
	{
		public FdtEventArgs(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}

		public int ProjectHandle { get; private set; }

		public Guid ObjectGuid { get; private set; }
	}
}
