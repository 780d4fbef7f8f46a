// Stands in for the host framework's ILanguageModelUtilities2.
using System;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
	public interface ILanguageModelUtilities2 : ILanguageModelUtilities
	{
		ICompileUtilities CompileUtils { get; }
	}
}
