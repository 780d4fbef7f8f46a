// Stands in for the host framework's ILMPouSetPersistenceService: loads a compile info that was stored in a file.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMPouSetPersistenceService
	{
		ILMCompiledApplicationSet LoadFromFile(string stFileName);
	}
}
