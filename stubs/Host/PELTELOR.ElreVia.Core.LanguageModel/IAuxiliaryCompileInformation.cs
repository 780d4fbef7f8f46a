// Stands in for the host framework's IAuxiliaryCompileInformation.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAuxiliaryCompileInformation
	{
	}
}
