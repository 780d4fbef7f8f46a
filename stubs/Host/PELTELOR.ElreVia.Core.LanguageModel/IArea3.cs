// Stands in for the host framework's IArea3.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IArea3 : IArea
	{
		bool OnlineChangeArea { get; }
	}
}
