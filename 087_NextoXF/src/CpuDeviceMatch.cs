/*
 * Tells the binding layer which devices get CPU bindings, namely those matching this family's CPU
 * look. For such a device it picks the parent connector with 63004, the value the CPU module type
 * provider returns.
 */
namespace NextoXF
{
	using PELTELOR.ElreVia.Core.Device;
	using PELTELOR.ElreVia.DeviceObject;
	using DeviceBinding;
	using CodeObject;
	using CodeBase.Extensions;

	internal class CpuDeviceMatch : IDeviceMatch
	{
		public bool IsMatch(IDeviceIdentification deviceIdentification) => NextoXF.AP.NextoXF.Looks.Cpu.IsDevice(deviceIdentification);

		public IConnector FindConnector(IConnectorCollection connectorCollection)
		{
			var cpuConnector = connectorCollection
				.GetConnector(63004, ConnectorRole.Parent);
			return cpuConnector;
		}
	}
}
