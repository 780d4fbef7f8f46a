// Stands in for the host framework's IParameter21.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IParameter21 : IParameter12
	{
		bool BidirectionalOutput { get; set; }
	}
}
