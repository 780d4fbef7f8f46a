/*
 * Chooses and builds the connector editor for CAN connectors. GetMatch scores a device and
 * connector pair as 100 when this factory supports it and -1 otherwise, and Create returns the
 * editor class for the same module type and role, or null. Both methods branch only on values read
 * from the arguments, mainly connector.ModuleType and connector.ConnectorRole, and the class keeps
 * no state between calls.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.PersistenceService;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorCANbus.Safety;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  /// <summary>
  /// Implements the editor factory.
  /// </summary>
  [PELTELOR.ElreVia.Core.Components.TypeGuid("{53FB015D-9BDF-43e7-9091-A2358F79FC7E}")]
  public class CANbusEditorFactory : IConnectorEditorFactory 
  {
    #region IConnectorEditorFactory Members

    /// <summary>
    /// Gets the match.
    /// </summary>
    /// <param name="deviceObject">The device object.</param>
    /// <param name="connector">The connector.</param>
    /// <returns>Int.</returns>
    public int GetMatch(IDeviceObject deviceObject, IConnector connector)
    {
      int moduleType = connector.ModuleType;
      // CAN_TYPE and CAN_MODULE match for either role, while CANOPEN_MANAGER matches only as a
      // slave.
      if (moduleType == CANConstants.CAN_TYPE
        || ((moduleType == CANConstants.CANOPEN_MANAGER && connector.ConnectorRole == ConnectorRole.Slave)
          || moduleType == CANConstants.CAN_MODULE)
         )
      {
        return 100;
      } else if (moduleType == CANConstants.REMOTE_DEVICE && connector.ConnectorRole == ConnectorRole.Slave) {
        // check for ignore_dtm_process_channels attribute
        if (deviceObject.Attributes["dtmProgID"] == null)
          return 100;
        // A remote device slave that carries a dtmProgID attribute matches only when
        // ignoreDtmProcessChannels is "TRUE" in any letter case, for example "true" or "True"; a
        // missing attribute or any other value such as "false" gives -1.
        string ignoreDtmProcessChannels = deviceObject.Attributes["ignoreDtmProcessChannels"];
        if (ignoreDtmProcessChannels != null && ignoreDtmProcessChannels.ToUpperInvariant() == "TRUE")
          return 100;
        return -1;
      }
      else
      {
        var deviceIdentification = deviceObject.DeviceIdentification;
        // Reached for every other module type and for remote devices in the master role; it
        // matches only when the device identification type and the module type both equal
        // SAFE_REMOTE_DEVICE and the connector is a master.
        if (deviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE && moduleType == CANConstants.SAFE_REMOTE_DEVICE &&
            connector.ConnectorRole == ConnectorRole.Master) return 100;
      }

      return -1;
    }

    /// <summary>
    /// Creates the specified device object.
    /// </summary>
    /// <param name="deviceObject">The device object.</param>
    /// <param name="connector">The connector.</param>
    /// <param name="paramFilter">The parameter filter.</param>
    /// <returns>IConnectorEditor.</returns>
    public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
    {
      int moduleType = connector.ModuleType;
      if (moduleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Master)
      {
        return new CANbusConnectorEditor(deviceObject, connector, paramFilter);
      } else if ((moduleType == CANConstants.CAN_TYPE || moduleType == CANConstants.CANOPEN_MANAGER) && connector.ConnectorRole == ConnectorRole.Slave) {
        // A CAN_TYPE or CANOPEN_MANAGER slave connector gets the CANopen master editor.
        return new CANopenMasterConnectorEditor(deviceObject, connector, paramFilter);
      } else if (moduleType == CANConstants.CAN_MODULE) {
        return new CANopenModuleConnectorEditor(deviceObject, connector, paramFilter);
      } else if (moduleType == CANConstants.REMOTE_DEVICE) {
        return new CANopenRemoteDeviceConnectorEditor(deviceObject, connector, paramFilter);
      } else if (moduleType == CANConstants.SAFE_REMOTE_DEVICE)
      {
        return new CANopenSafetyEditor(deviceObject, connector, paramFilter);
      }

      // Null for combinations that have no editor, such as a CANOPEN_MANAGER connector in the
      // master role, which GetMatch also scores as -1.
      return null;
    }

    #endregion
  }
}
