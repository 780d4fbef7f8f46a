// Stands in for the host framework's IStepInPosition.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IStepInPosition
	{
		int SignatureId { get; }

		KindOfCall KindOfCall { get; }
	}
}
