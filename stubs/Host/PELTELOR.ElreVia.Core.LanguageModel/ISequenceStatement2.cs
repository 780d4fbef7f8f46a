// Stands in for the host framework's ISequenceStatement2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ISequenceStatement2 : ISequenceStatement
	{
	}
}
