// Stands in for the host framework's LocalizationContent.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectLocalization
{
	[Flags]
	public enum LocalizationContent
	{
		Comments = 1,
		Identifier = 2,
		Literal = 4
	}
}
