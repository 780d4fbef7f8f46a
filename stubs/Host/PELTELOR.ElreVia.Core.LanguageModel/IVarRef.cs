// Stands in for the host framework's IVarRef.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVarRef
	{
		IAddressInfo AddressInfo { get; }

	}
}
