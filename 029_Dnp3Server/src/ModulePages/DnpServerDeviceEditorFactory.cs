/*
 * Factory that scores how well it fits a device object and returns a new DnpServerDeviceEditor on
 * request. Create ignores both of its arguments.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Dnp3.Server.ModulePages
{
    [TypeGuid("{a01cc449-9354-4c6c-b834-b924e478f681}")]
    public class DnpServerDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new DnpServerDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            string id = deviceObject.DeviceIdentification.Id;
            // Returns 1000 only when the id is exactly "1026 8001" and the identification is not a
            // module identification; any other device scores -1.
            return (id == "1026 8001" && !(deviceObject.DeviceIdentification is PELTELOR.ElreVia.Core.Device.IModuleIdentification)) ? 1000 : -1;
        }
    }
}
