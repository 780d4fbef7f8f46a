// Stands in for the host framework's IAbsoluteAddressInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IAbsoluteAddressInfo : IAddressInfo
	{
	}
}
