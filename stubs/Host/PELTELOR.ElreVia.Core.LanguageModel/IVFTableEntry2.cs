// Stands in for the host framework's IVFTableEntry2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVFTableEntry2 : IVFTableEntry
	{
		int Id { get; }

		bool IsFunctionPointerEntry { get; }
	}
}
