// Stands in for the host framework's LoginServiceEventArgs.
using System;

namespace PELTELOR.ElreVia.OnlineCommands
{
	public class LoginServiceEventArgs : EventArgs
	{
		public LoginServiceEventArgs(Guid[] applicationGuids)
		{
			ApplicationGuids = applicationGuids;
		}

		public Guid[] ApplicationGuids { get; }
	}
}
