using Hadron.ModulePages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Hadron.ModulePages
{
    [TypeGuid("{62733089-C792-47a8-B836-0FBFE825AD21}")]
    public class CpuDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new CpuDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            int match = -1;

            // A module identification with the same id is refused, so this editor applies only to
            // the CPU device and never to a module entry; nor to the controller (the target the
            // wizard adds, of the same id), since the CPU stands below it and its page reads the parent.
            if (deviceObject.DeviceIdentification.Id == "074B HX3040" && !(deviceObject.DeviceIdentification is IModuleIdentification) && !CodeObject.Devicer.IsPlcDevice(deviceObject))
            {
                match = 1000;
            }

            return match;
        }
    }
}
