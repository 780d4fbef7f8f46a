// Stands in for the host framework's IBuildProperty3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBuildProperty3 : IBuildProperty
	{
		bool LinkAlways { get; set; }

		bool ExcludeFromBuildLocal { get; set; }

		bool External { get; set; }

		bool EnableSystemCall { get; set; }
	}
}
