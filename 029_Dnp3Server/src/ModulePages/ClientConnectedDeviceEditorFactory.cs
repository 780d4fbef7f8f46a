using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace Dnp3.Server.ModulePages
{
    /// <summary>
    /// DNP3 Client Editor Factory.
    /// </summary>
    [TypeGuid("{1707aee3-9bf8-486e-8d79-26af7f6b02b7}")]
    public class ClientConnectedDeviceEditorFactory : IDeviceEditorFactory
    {
        /// <summary>
        /// See base class for description.
        /// </summary>
        /// <param name="deviceObject">Device Object.</param>
        /// <param name="paramFilter">Parameter Filter.</param>
        /// <returns>Return DNP3 Client Editor Device.</returns>
        public IDeviceEditor Create(IDeviceObject deviceObject, HideParameterDelegate paramFilter)
        {
            // deviceObject and paramFilter are not used, so every device accepted by GetMatch gets
            // the same editor.
            return new ClientConnectedDeviceEditor();
        }

        /// <summary>
        /// Get compatibility Class - 1000.
        /// </summary>
        /// <param name="deviceObject">Device object.</param>
        /// <returns>Return client Connected Tag Id - 1000.</returns>
        public int GetMatch(IDeviceObject deviceObject)
        {
            // The cast gives null when the identification is not a module identification, and the
            // null check below then makes the method return -1.
            var module = deviceObject.DeviceIdentification as IModuleIdentification;

            // Both the device id and module id "0" must match; the same device id with any other
            // module id is rejected.
            if (deviceObject.DeviceIdentification.Id == "1026 8001"
                && module != null
                && module.ModuleId == "0")
            {
                // 1000 for a match, -1 for every other device.
                return 1000;
            }

            return -1;
        }
    }
}
