// Stands in for the host framework's ICompileContext3.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompileContext3 : ICompileContext
	{
		IAuxiliaryCompileInformationList AuxiliaryCompileInformationList { get; }
	}
}
