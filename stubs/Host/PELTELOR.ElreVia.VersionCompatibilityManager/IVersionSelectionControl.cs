// Stands in for the host framework's IVersionSelectionControl.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public interface IVersionSelectionControl
	{
		bool NewVersionAvailable(bool bAutomaticCheck);

		void Initialize();

		void Save();

		Dictionary<string, string> SetAllItemsToNewestVersion();
	}
}
