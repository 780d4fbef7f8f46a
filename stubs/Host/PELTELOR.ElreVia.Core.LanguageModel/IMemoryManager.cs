// Stands in for the host framework's IMemoryManager.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IMemoryManager
	{
		int SizeAllocated { get; }
	}
}
