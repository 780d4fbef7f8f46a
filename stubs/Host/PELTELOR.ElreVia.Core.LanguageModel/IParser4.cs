// Stands in for the host framework's IParser4.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IParser4 : IParser2
	{
	}
}
