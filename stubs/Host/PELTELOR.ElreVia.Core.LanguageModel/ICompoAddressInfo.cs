// Stands in for the host framework's ICompoAddressInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICompoAddressInfo : IAddressInfo
	{
	}
}
