// Stands in for the host framework's IPropertyAddressInfoExtended.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPropertyAddressInfoExtended : IPropertyAddressInfo
	{
		int VFTableOffsetGet { get; }

		int VFTableOffsetSet { get; }
	}
}
