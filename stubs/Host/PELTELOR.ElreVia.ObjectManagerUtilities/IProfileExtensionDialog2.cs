// Stands in for the host framework's IProfileExtensionDialog2.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	public interface IProfileExtensionDialog2
	{
		void Initalize(Profile profile, string stProfileName, IEnumerable<MissingTypeInformation2> missingTypeInformations);

		void Execute();

		ProfileExtensionResult Result { get; }

		string ProfileToUse { get; }
	}
}
