/*
 * Editor factory for IED devices. GetMatch scores a device 1000 when its identification matches
 * the IED device type and id, and -1 otherwise. Create returns a new IedDeviceEditor.
 */
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace MMS.Client.IEDs.ModulePages
{
	[TypeGuid("{F24628BC-1FF0-4D69-902E-BB947A7F71D9}")]
	public class IedDeviceEditorFactory : IDeviceEditorFactory
	{
		public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter) => new IedDeviceEditor();

		public int GetMatch(IDeviceObject deviceObject)
		{
			if(!Devicer.IsDevice(deviceObject.DeviceIdentification, MmsConstants.IedDeviceType, MmsConstants.IedDeviceId)) return -1;

			return 1000;
		}
	}
}
