// Stands in for the host framework's UnserializableDataErrorEventArgs: the project holds data the current profile cannot store; it keeps whether the handler chose to upgrade.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class UnserializableDataErrorEventArgs : EventArgs
	{
		public UnserializableDataErrorEventArgs(int nProjectHandle)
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
