// Stands in for the host framework's ILMCompiledApplicationSet: the compiled POUs of an application.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCompiledApplicationSet : ILMPouSet
	{
	}
}
