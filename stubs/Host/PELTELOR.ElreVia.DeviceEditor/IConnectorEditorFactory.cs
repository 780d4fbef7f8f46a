// Stands in for the host framework's IConnectorEditorFactory.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IConnectorEditorFactory
	{
		int GetMatch(IDeviceObject deviceObject, IConnector connector);

		IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter);
	}
}
