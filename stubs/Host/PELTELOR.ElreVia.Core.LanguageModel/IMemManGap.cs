// Stands in for the host framework's IMemManGap.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IMemManGap
	{
		int Offset { get; }

		int Size { get; }
	}
}
