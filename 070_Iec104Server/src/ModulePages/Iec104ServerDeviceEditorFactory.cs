using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Device;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;

namespace Iec104.Server.ModulePages
{
    [TypeGuid("{FF9078E9-6A7F-4EF0-B80E-3FB9E96BD55A}")]
    public class Iec104ServerDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new Iec104ServerDeviceEditor();
        }
        public int GetMatch(IDeviceObject deviceObject)
        {
            // Uses the same device id as the client module factory. Rejecting module
            // identifications keeps both factories from claiming the same object.
            if (deviceObject.DeviceIdentification.Id == "160E 1041" && !(deviceObject.DeviceIdentification is IModuleIdentification))
            {
                return 1000;
            }
            return -1;
        }
    }
}
