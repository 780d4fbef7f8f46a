// Stands in for the host framework's StopResetBehaviour.

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum StopResetBehaviour
	{
		UserProgram
	}
}
