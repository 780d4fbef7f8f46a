// Stands in for the host framework's IPropertyAddressInfo: where a property's instance and its get accessor lie.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPropertyAddressInfo : IAddressInfo
	{
		ushort AreaInstance { get; }

		int OffsetInstance { get; }

		ushort AreaProperty { get; }

		int OffsetGet { get; }

		int OffsetSet { get; }
	}
}
