// Stands in for the host framework's ILanguageModelUtilities.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	public interface ILanguageModelUtilities
	{
		object PreCompileUtils { get; }
	}
}
