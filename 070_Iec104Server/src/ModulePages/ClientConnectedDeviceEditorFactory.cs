/*
 * Lets the client-connected device editor be chosen for a device: GetMatch scores 1000 for a match
 * and -1 otherwise, and Create builds a new ClientConnectedDeviceEditor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Iec104.Server.ModulePages
{
    [TypeGuid("{5C0D12A4-E097-437F-82E5-3D5075F0824A}")]
    public class ClientConnectedDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new ClientConnectedDeviceEditor();
        }
        public int GetMatch(IDeviceObject deviceObject)
        {
            // Only a module identification with Id "160E 1041" and ModuleId "0" matches; other
            // modules under that Id get -1 here and from the server factory too.
            if (deviceObject.DeviceIdentification.Id == "160E 1041" && deviceObject.DeviceIdentification is IModuleIdentification moduleIdentification && moduleIdentification.ModuleId == "0")
            {
                return 1000;
            }
            return -1;
        }
    }
}
