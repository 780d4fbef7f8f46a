// Stands in for the host framework's IExprement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExprement
	{
	}
}
