// Stands in for the host framework's ILocalizationHelper.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectLocalization
{
	public interface ILocalizationHelper
	{
		ILocalizableText CreateText(string stText);
		void AddToResultWithPositionCheck(LocalizationEventArgs args, Guid objectGuid, ILocalizableText text, long nPosition, System.Collections.Generic.IList<ILocalizableText> result);
	}
}
