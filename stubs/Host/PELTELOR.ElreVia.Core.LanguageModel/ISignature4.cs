// Stands in for the host framework's ISignature4.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISignature4 : ISignature3
	{
		int PackMode { get; }

		int[] DeclarerIds { get; }
	}
}
