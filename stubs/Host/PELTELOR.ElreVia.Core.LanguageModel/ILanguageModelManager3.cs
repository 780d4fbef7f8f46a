// Stands in for the host framework's ILanguageModelManager3.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager3 : ILanguageModelManager
	{
		ITypeInfo TypeInfo { get; }
	}
}
