// Stands in for the host framework's logical I/O object of an application: the logical devices that are mapped onto physical devices
// are its children.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostLogicalIOObject : HostObject, ILogicalObject
	{
	}
}
