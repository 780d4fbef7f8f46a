using PELTELOR.ElreVia.Core.Objects;

namespace Nexto.CodeObjectExtended
{
	/// <summary>
	/// Gives the redundant I/O memory areas of the controller that a reference object belongs to.
	/// </summary>
	public interface IRedundantAreaAddressProvider
	{
		RedundantAreaAddress GetRedundantAreaAddress(IMetaObjectStub referenceStub);
	}
}
