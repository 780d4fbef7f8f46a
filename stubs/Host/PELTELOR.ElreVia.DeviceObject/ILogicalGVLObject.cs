// Stands in for the host framework's ILogicalGVLObject.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ILogicalGVLObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
	}
}
