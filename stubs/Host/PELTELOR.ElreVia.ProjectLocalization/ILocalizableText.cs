// Stands in for the host framework's ILocalizableText.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectLocalization
{
	public interface ILocalizableText
	{
	}
}
