// Stands in for the host framework's ISupportLocalization.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.ProjectLocalization
{
	public interface ISupportLocalization
	{
	}
}
