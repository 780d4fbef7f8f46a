/*
 * Tells the device editor host whether the memory consumption editor applies to a device, and
 * creates that editor.
 */
namespace MemoryConsumption.Page.Controls
{
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceEditor;
    using PELTELOR.ElreVia.DeviceObject;

    [TypeGuid("{9E1A0AE8-CFFC-43B9-90E7-90857AC42F67}")]
    internal class MemoryConsumptionEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // The parameter filter is not used; every editor is created the same way.
            return new MemoryConsumptionEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            var deviceIdent = deviceObject.DeviceIdentification;
            // Returns -1 when no registered constraint enables the feature for this device
            // identification, which includes the case where none are registered; otherwise it
            // returns 1000.
            if (!AP.Deps.MemoryConsumptionConstraints.Any(constraints => constraints.ShouldEnableMemoryConsumptionFeature(deviceIdent)))
            {
                return -1;
            }

            return 1000;
        }
    }
}
