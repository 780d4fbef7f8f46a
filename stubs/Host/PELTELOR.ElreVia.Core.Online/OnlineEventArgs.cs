// Stands in for the host framework's OnlineEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class OnlineEventArgs : EventArgs
	{
		public OnlineEventArgs(Guid objectGuid)
		{
			ObjectGuid = objectGuid;
		}

		public Guid ObjectGuid { get; }

		public Guid GuidObject
		{
			get { return ObjectGuid; }
		}
	}
}
