// Stands in for the host framework's ILMPreCompileSet: the precompiled POUs of an application or library.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMPreCompileSet : ILMPouSet
	{
		string Namespace { get; }
	}
}
