// Stands in for the host framework's IScope3.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IScope3 : IScope2
	{
	}
}
