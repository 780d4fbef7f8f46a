// Stands in for the host framework's ICompileContext11.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext11 : ICompileContext10
	{
		ISignature[] GetAllSignaturesFlatEx();

		IScope CreateIScope(int nSignatureId);
	}
}
