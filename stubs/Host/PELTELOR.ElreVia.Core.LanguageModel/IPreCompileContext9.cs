// Stands in for the host framework's IPreCompileContext9.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPreCompileContext9 : IPreCompileContext5
	{
		void CheckAllPOUs();
	}
}
