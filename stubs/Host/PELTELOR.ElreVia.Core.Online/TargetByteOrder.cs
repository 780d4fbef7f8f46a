// Stands in for the host framework's TargetByteOrder.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum TargetByteOrder
	{
		LittleEndian,
		BigEndian
	}
}
