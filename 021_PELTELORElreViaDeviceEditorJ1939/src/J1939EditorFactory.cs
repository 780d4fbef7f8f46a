/*
 * Picks and builds editors for J1939 connectors by module type. GetMatch scores manager and device
 * connectors at 1000 and every other connector at -1, and Create returns the matching manager or
 * device editor.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    [TypeGuid("{585CEBC8-8E34-4987-810F-04A2A9A996D5}")]
    public class J1939EditorFactory : IConnectorEditorFactory
    {
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // Any module type outside these two scores -1, meaning this factory does not apply.
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE || connector.ModuleType == J1939Constants.DEVICE_TYPE)
            {
                return 1000;
            }
            else
            {
                return -1;
            }
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            if (connector.ModuleType == J1939Constants.MANAGER_TYPE)
                return new J1939ManagerConnectorEditor();
            if (connector.ModuleType == J1939Constants.DEVICE_TYPE)
                return new J1939DeviceConnectorEditor();
            // Reached for any module type other than manager or device.
            return null;
        }
    }
}
