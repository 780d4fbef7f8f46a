// Stands in for the host framework's IPreCompileContext10.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPreCompileContext10 : IPreCompileContext5
	{
		ISignature4[] GetAllSignaturesFlat();
	}
}
