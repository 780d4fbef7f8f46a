// Stands in for the host framework's IVariable.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariable
	{
	}
}
