// Stands in for the host framework's IConnector.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector
	{
		int ConnectorId { get; }

		ConnectorRole ConnectorRole { get; }

		int ModuleType { get; }

		string Interface { get; }

		bool IsExplicit { get; }

		IParameterSet HostParameterSet { get; }

		ICustomItemList CustomItems { get; }

		IDeviceObject GetDeviceObject();
		string VisibleInterfaceName { get; }

		int HostPath { get; }

		IAdapterList Adapters { get; }
	}
}
