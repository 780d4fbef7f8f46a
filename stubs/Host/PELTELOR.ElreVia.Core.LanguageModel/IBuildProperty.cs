// Stands in for the host framework's IBuildProperty (the build settings of an object).
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBuildProperty : IObjectProperty
	{
		bool ExcludeFromBuild { get; set; }

		string CompilerDefines { get; set; }
	}
}
