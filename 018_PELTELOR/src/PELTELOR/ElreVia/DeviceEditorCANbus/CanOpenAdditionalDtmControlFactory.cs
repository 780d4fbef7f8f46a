using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Factory to Additional Dtm Control for device page
    /// </summary>
    [TypeGuid("{33FF6657-F0D3-4fc9-AEEF-6942F02D1090}")]
    public class CanOpenAdditionalDtmControlFactory : IFdtAdditionalControlFactory
    {
        /// <summary>
        /// Returns the matching priority.
        /// The connector with the highest priority will get the control.
        /// E.g. 0 is the lowest priority, 200 is the highest.
        /// Returns -1 if the factory does not match at all. 
        /// </summary>
        /// <param name="deviceObject">The device.</param>
        /// <param name="connector">The connector.</param>
        /// <returns>The matching priority, or -1 if no additional control should be created.</returns>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector.ModuleType == CANConstants.REMOTE_DEVICE)
            {
                // The attribute lookup may yield null; a missing attribute counts as false, so the
                // control stays enabled.
                string ignoreProcessChannels = deviceObject.Attributes["ignoreDtmProcessChannels"];
                // The comparison is case-insensitive, so "true", "True" and "TRUE" all suppress
                // the control.
                if (ignoreProcessChannels != null && ignoreProcessChannels.ToUpperInvariant() == "TRUE")
                {
                    return -1; // no additional control
                }
                // 200 is the top of the stated 0 to 200 range, so this factory wins over any other
                // matching factory for remote devices.
                return 200; // a lot priority
            }
            else
            {
                // -1 tells the caller this factory does not match at all.
                return -1; // other devices do not have this specification
            }                      
        }

        /// <summary>
        /// Returns the control for the parameters. 
        /// The connector editor frame has to be set.
        /// </summary>
        /// <param name="connector">Connector with the device address.</param>
        /// <param name="connEditorFrame">The conn editor frame.</param>
        public IFdtAdditionalControl GetAdditionalControl(IConnector connector, IConnectorEditorFrame connEditorFrame)
        {
            // The control receives the connector and frame directly, which is why the frame has to
            // be set before this call.
            Controls.AdditionalDtmParameter dtmControl =
                new Controls.AdditionalDtmParameter(connector, connEditorFrame);
            return dtmControl;
        }
    }

}
