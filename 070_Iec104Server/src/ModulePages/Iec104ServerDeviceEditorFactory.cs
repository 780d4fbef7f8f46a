/*
 * Lets the Iec104ServerDeviceEditor be chosen for a device: GetMatch scores 1000 for a match and
 * -1 otherwise, and Create builds a new editor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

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
            // Under Id "160E 1041" only non-module identifications match here, while the
            // client-connected factory needs a module identification, so no device matches both.
            if (deviceObject.DeviceIdentification.Id == "160E 1041" && !(deviceObject.DeviceIdentification is IModuleIdentification))
            {
                return 1000;
            }
            return -1;
        }
    }
}
