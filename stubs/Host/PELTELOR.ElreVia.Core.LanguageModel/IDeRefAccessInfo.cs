// Stands in for the host framework's IDeRefAccessInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDeRefAccessInfo : IAddressInfo
	{
		IAddressInfo Base { get; }
	}
}
