// Stands in for the host framework's ISecondLevelPlaceholderResolution.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISecondLevelPlaceholderResolution
	{
		string ResolvePlaceholder(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings tarset, System.Guid typeGuidFirstLevelResolver, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace);
	}
}
