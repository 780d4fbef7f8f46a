// Stands in for the host framework's OnlineDownloadEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class OnlineDownloadEventArgs : OnlineEventArgs
	{
		public OnlineDownloadEventArgs(Guid objectGuid, KindOfDownloadCommand kindOf) : base(objectGuid)
		{
			KindOf = kindOf;
		}

		public KindOfDownloadCommand KindOf { get; }
	}
}
