// Stands in for the host framework's ICrossReference.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICrossReference
	{
		int CodeId { get; }
	}
}
