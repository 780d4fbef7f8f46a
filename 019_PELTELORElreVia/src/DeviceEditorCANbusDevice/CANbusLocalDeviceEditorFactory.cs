/*
 * Chooses and creates connector editors for CAN devices. GetMatch scores 100 for both the CAN
 * local device module type and the CANopen safety device module type, and -1 for anything else.
 * Create returns CANBusLocalDeviceEditor for the first type, CANopenSafetySlaveDeviceEditor for
 * the second and null otherwise, without using the device object or parameter filter.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.ControlsContrib;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.XmlSerializerGenerated;
using PELTELOR.ElreVia.Core.Parameters;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    [TypeGuid("{96B1AC91-8F89-4b0c-911E-EE6AB187C50A}")]
	public class CANbusLocalDeviceEditorFactory : IConnectorEditorFactory
	{
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == CANConstants.CAN_LOCALDEVICE_MODULETYPE
                || connector.ModuleType == DeviceEditorCANbusDevice.Safety.CANopenSafetyConstants.CANOPENSAFETYDEVICE_MODULETYPE)
            {
                return 100;
            }
            return -1;
        }

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // Both types match with the same score, yet each gets its own editor class.
            if (connector.ModuleType == CANConstants.CAN_LOCALDEVICE_MODULETYPE)
            {
                return new CANBusLocalDeviceEditor();
            }
            if (connector.ModuleType == DeviceEditorCANbusDevice.Safety.CANopenSafetyConstants.CANOPENSAFETYDEVICE_MODULETYPE)
            {
                return new DeviceEditorCANbusDevice.Safety.CANopenSafetySlaveDeviceEditor();
            }
            return null;
        }
    }
}
