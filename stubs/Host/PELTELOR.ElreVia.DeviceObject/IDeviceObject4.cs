// Stands in for the host framework's IDeviceObject4.

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject4 : IDeviceObject2
	{
		bool SimulationMode { get; set; }

		IParameterSet DeviceParameterSet { get; }

		string[] GetPossibleInterfacesForInsert(int nIndex);
	}
}
