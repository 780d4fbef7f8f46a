// Stands in for the host framework's ICompilerVersionManager7.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompilerVersionManager7 : ICompilerVersionManager6
	{
		Version CompilerVersionToUse(int nProjectHandle);
	}
}
