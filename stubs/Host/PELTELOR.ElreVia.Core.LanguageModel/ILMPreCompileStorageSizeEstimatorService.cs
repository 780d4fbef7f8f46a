// Stands in for the host framework's ILMPreCompileStorageSizeEstimatorService: estimates the memory that types and variables take before compiling.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMPreCompileStorageSizeEstimatorService
	{
		int CalculateTypeSize(ILMPreCompileSet preCompileSet, ISignature signature, ICompiledType type);

		void CalculateVariableSizes(ILMPreCompileSet preCompileSet, IList<ISignature> signatures, IList<IVariable> variables, out IList<int> sizes);
	}
}
