// Stands in for the host framework's ObjectEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectEventArgs : EventArgs
	{
		public ObjectEventArgs(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }
	}
}
