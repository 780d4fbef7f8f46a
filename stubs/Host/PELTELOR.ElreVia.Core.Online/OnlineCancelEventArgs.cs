// Stands in for the host framework's OnlineCancelEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class OnlineCancelEventArgs : System.ComponentModel.CancelEventArgs
	{
		public OnlineCancelEventArgs(Guid objectGuid)
		{
			ObjectGuid = objectGuid;
		}

		public Guid ObjectGuid { get; }
	}
}
