// Stands in for the host framework's ICodePosition.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodePosition
	{
		AccessFlag Access { get; }

		long EditorPosition { get; }
	}
}
