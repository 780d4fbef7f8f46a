// Stands in for the host framework's ISlotAdapter.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface ISlotAdapter : IAdapter
	{
	}
}
