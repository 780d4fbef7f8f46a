// Stands in for the host framework's ILogicalObject: the logical I/O object of an application that the logical devices are mapped through.
namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ILogicalObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
	}
}
