// Stands in for the host framework's IArea.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IArea
	{
		int Index { get; }

		AreaFlags Flags { get; }
	}
}
