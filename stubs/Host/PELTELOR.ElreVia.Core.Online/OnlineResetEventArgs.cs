// Stands in for the host framework's OnlineResetEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class OnlineResetEventArgs : OnlineEventArgs
	{
		public OnlineResetEventArgs(Guid objectGuid, ResetOption resetOption) : base(objectGuid)
		{
			Option = resetOption;
		}

		public ResetOption Option { get; }
	}
}
