// Stands in for the host framework's AddDeviceContext.
namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// Why the device catalogue asks a filter about a device.
	/// </summary>
	public enum AddDeviceContext
	{
		CheckNotAddingPlc,
		CheckAddingPlc,
		CheckAssocViaInstantiation,
		CheckIsAutoDevice
	}
}
