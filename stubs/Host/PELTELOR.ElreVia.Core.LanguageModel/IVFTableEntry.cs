// Stands in for the host framework's IVFTableEntry.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVFTableEntry
	{
		string Name { get; }
	}
}
