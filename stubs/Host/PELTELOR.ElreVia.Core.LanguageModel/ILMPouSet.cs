// Stands in for the host framework's ILMPouSet: one set of POUs of the language model (precompiled or compiled) as the compile context presents it.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMPouSet : ICompileContext6
	{
		IEnumerable<ISignature> SignatureSet { get; }

		ISignature[] AllSignaturesFlat { get; }

		string LibraryPath { get; }

		ICompiledPOU GetCompiledPOUById(int nSignatureId);

		IScope CreateIScope(int nSignatureId);

		ICompiledPOU GetCompiledPOU(System.Guid objectGuid);

		ISignature[] GetSubSignatureSet(System.Guid objectGuid);
	}
}
