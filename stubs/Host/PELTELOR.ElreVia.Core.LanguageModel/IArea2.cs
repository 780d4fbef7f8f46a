// Stands in for the host framework's IArea2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IArea2 : IArea
	{
		int Size { get; }

		long StartAddress { get; }
	}
}
