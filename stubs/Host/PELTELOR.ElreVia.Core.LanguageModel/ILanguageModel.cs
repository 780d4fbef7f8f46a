// Stands in for the host framework's ILanguageModel.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModel
	{
	}
}
