/*
 * Supplies an outstation device editor built from four pages, and a factory that creates it and
 * scores devices. The factory gives a score of 1000 only when the device identification Id is
 * "1026 8002" and that identification is a module identification with ModuleId "0"; any other
 * device scores -1.
 */
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using CodeBaseUI.DeviceEditor;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{8ea840a6-934c-4a36-ad6c-6a1c7389fd64}")]
    public class OutstationDeviceEditor : AbstractDeviceEditor
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        protected override void CreatePages()
        {
            // The pages are added in this order, and each is built on the same editor frame.
            AddEditorPages(new OutstationApplicationLayerPage(DeviceEditorFrame));
            AddEditorPages(new OutstationDataLinkLayerPage(DeviceEditorFrame));
            AddEditorPages(new OutstationMappingPage(DeviceEditorFrame));
            AddEditorPages(new OutstationCustomRequestPage(DeviceEditorFrame));
        }
    }

    [TypeGuid("{03e670e3-0d13-427b-ac6c-401dc0e25725}")]
    public class OutstationDeviceEditorFactory : IDeviceEditorFactory
    {
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // Each call returns a new editor; neither the device object nor the parameter filter
            // is used.
            return new OutstationDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            if (deviceObject.DeviceIdentification.Id != "1026 8002")
            {
                return -1;
            }

            // An identification that is not a module identification fails this pattern test, so it
            // also returns -1.
            if (!(deviceObject.DeviceIdentification is IModuleIdentification module)
                || module.ModuleId != "0")
            {
                return -1;
            }

            return 1000;
        }
    }
}
