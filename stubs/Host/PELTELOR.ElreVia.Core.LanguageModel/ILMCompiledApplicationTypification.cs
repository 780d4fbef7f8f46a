// Stands in for the host framework's ILMCompiledApplicationTypification: scopes of a compiled application for typifying expressions.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCompiledApplicationTypification
	{
		IScope CreateScope(int nSignatureId);

		IScope CreateGlobalScope();
	}
}
