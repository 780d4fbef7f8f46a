// Stands in for the host framework's IObjectManager14.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectManager14 : IObjectManager
	{
		void ForceUpgradeStorageProfile(int nProjectHandle);

		bool UpgradeStorageProfileWithUserInteraction(int nProjectHandle, Guid objectGuid);
	}
}
