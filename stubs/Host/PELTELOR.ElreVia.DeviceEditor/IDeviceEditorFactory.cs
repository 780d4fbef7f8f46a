// Stands in for the host framework's IDeviceEditorFactory.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IDeviceEditorFactory
	{
		int GetMatch(IDeviceObject deviceObject);

		IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter);
	}
}
