// Stands in for the host framework's ObjectModifiedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class ObjectModifiedEventArgs : EventArgs
	{
		public ObjectModifiedEventArgs(int nProjectHandle, Guid objectGuid)
		{
			ProjectHandle = nProjectHandle;
			ObjectGuid = objectGuid;
		}

		public int ProjectHandle { get; }

		public Guid ObjectGuid { get; }
	}
}
