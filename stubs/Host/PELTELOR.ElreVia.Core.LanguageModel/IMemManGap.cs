// Stands in for the host framework's IMemManGap.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IMemManGap
	{
		long Offset { get; }

		long Size { get; }
	}
}
