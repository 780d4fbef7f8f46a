using PELTELOR.ElreVia.Core.Objects;

namespace Nexto.CodeObjectExtended
{
	/// <summary>
	/// Tells whether the channels of a device belong in the redundant memory area.
	/// </summary>
	public interface IRedundantDeviceConstraints
	{
		bool ShouldAllocateInRedundantArea(IMetaObjectStub deviceStub);
	}
}
