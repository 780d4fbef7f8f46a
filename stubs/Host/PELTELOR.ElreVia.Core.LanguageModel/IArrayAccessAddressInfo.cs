// Stands in for the host framework's IArrayAccessAddressInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IArrayAccessAddressInfo : IAddressInfo
	{
	}
}
