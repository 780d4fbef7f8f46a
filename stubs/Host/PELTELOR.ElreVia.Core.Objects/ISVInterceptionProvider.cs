// Stands in for the host framework's ISVInterceptionProvider.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface ISVInterceptionProvider
	{
		event SVNodesPastingInterceptionHandler SVNodesPastingInterception;
	}
}
