// Stands in for the host framework's IAuxiliaryCompileInformationList.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAuxiliaryCompileInformationList
	{
		IAuxiliaryCompileInformation[] GetAll();
	}
}
