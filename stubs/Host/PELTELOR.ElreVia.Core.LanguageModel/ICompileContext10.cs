// Stands in for the host framework's ICompileContext10.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext10 : ICompileContext8
	{
		int PointerSize { get; }

		ICompiledPOU4[] GetAllCompiledPOUsEx();

		ICodePosition[] GetReferencePositionsOfPOUEx(int nCodeId, int nSignatureId, int nVariableId);
	}
}
