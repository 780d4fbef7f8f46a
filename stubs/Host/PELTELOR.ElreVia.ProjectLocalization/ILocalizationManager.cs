// Stands in for the host framework's ILocalizationManager.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectLocalization
{
	public interface ILocalizationManager
	{
		ILocalizationHelper Helper { get; }

		bool TryGetLocalization(string stText, out string stLocalized);
	}
}
