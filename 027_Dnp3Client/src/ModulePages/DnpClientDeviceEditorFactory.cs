/*
 * Supplies the DNP client device editor for a device whose identification id is "1026 8002" and is
 * not a module identification. Create returns a new editor and ignores both of its arguments.
 */
using System.CodeDom.Compiler;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Dnp3.Client.ModulePages
{
    [TypeGuid("{e9b020f8-5bb4-4c90-85f4-2c925fd05c8c}")]
    public class DnpClientDeviceEditorFactory : IDeviceEditorFactory
    {
        #region Public Methods and Operators
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            return new DnpClientDeviceEditor();
        }

        public int GetMatch(IDeviceObject deviceObject)
        {
            // For example, a module identification with id "1026 8002" scores -1 here, and any
            // other id also scores -1.
            return deviceObject.DeviceIdentification.Id == "1026 8002" && !(deviceObject.DeviceIdentification is PELTELOR.ElreVia.Core.Device.IModuleIdentification) ? 1000 : -1;
        }
        #endregion
    }
}
