// Stands in for the host framework's LossOfDataWarningEventArgs: storing the project in the current profile loses data; it keeps whether the handler chose to upgrade.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class LossOfDataWarningEventArgs : EventArgs
	{
		public LossOfDataWarningEventArgs(int nProjectHandle)
		{
			ProjectHandle = nProjectHandle;
		}

		public int ProjectHandle { get; }

		public bool UpgradeProfile { get; private set; }

		public void SetUpgradeProfile()
		{
			UpgradeProfile = true;
		}
	}
}
