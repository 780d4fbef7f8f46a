// Stands in for the host framework's IConnector5.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector5 : IConnector
	{
		ConnectorRole ConnectorRole { get; }

		IIoModuleIterator CreateModuleIterator();

		IParameterSet HostParameterSet { get; }

		int ModuleType { get; }
	}
}
