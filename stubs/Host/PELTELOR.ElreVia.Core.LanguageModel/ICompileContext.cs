// Stands in for the host framework's ICompileContext.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext
	{
		ISignature GetSignatureById(int nSignatureId);

		IDataLocation LocateAddress(out bool bUnresolved, IDirectVariable address);

		IScope CreateGlobalIScope();

		ISignature GetSignature(System.Guid objectGuid);

		string[] SubElements(string stSignature, string stElement, out bool bEnteredUserDefined);
	}
}
