// Stands in for the host framework's IBitAddressInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBitAddressInfo : IAddressInfo
	{
	}
}
