// Stands in for the host framework's ICompileContext.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	/// <summary>
	/// Declares signature, compiled-POU and scope lookups by id, name or guid.
	/// </summary>
	public interface ICompileContext : ICompileContextCommon
	{
		ISignature GetSignatureById(int nSignatureId);

		IDataLocation LocateAddress(out bool bUnresolved, IDirectVariable address);

		IScope CreateGlobalIScope();

		ISignature GetSignature(System.Guid objectGuid);

		string[] SubElements(string stSignature, string stElement, out bool bEnteredUserDefined);

		IScope CreateIScope(int nSignatureId);

		ISignature GetSignature(string stName);

		ICodegenerator Codegenerator { get; }

		System.Guid ApplicationGuid { get; }

		ICompiledPOU GetCompiledPOUById(int nSignatureId);

		int NumSubElements(string stSignature, string stElement, out bool bEnteredUserDefined);

		string DumpCode(ICompiledPOU cpou);
	}
}
