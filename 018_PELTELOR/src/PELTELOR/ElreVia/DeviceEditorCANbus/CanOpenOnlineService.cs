using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Additional control for the CAN service page.
    /// </summary>
    [TypeGuid("{0396FBEA-8532-4312-B4CC-C05BBB1D6229}")]
    public class CanOpenOnlineService : IStatusPageAdditionalControlFactory
    {
        /// <summary>
        /// Checks if an additional control for the specified connector
        /// and device should be created.
        /// </summary>
        /// <param name="deviceObject">The device.</param>
        /// <param name="connector">The connector.</param>
        /// <returns>True if an additional control should be created, false otherwise.</returns>
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            // Only a child-side remote device connector qualifies; every other connector or role
            // falls through to false without touching the framework.
            if (connector.ModuleType == CANConstants.REMOTE_DEVICE &&
                connector.ConnectorRole == ConnectorRole.Child)
            {
                // Any exception while looking up the manager device is swallowed, so a failed
                // lookup means no control rather than a failing status page.
                try
                {
                    if (APEnvironment.ExistsFdtCommunication)
                    {
                        IDeviceObject canOpenManagerDevice = CANHelper.GetCanOpenManagerDevice(deviceObject);
                        // The control is offered only when the CANopen manager above this device
                        // is itself a DTM device and FDT communication exists.
                        if (CANHelper.IsDTMDevice(canOpenManagerDevice))
                        {
                            return true;
                        }
                    }
                }
                catch { }
            }
            return false;
        }

        /// <summary>
        /// Returns the additional control.
        /// </summary>
        /// <param name="deviceObject">The device.</param>
        /// <param name="connector">The connector.</param>
        public IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector)
        {
            // A new control is built on each call; ConnectorId and ConnectorEditorFrame stay unset
            // here and are left for the caller to fill in.
            CANopenStatusPageAdditionalControl control = new CANopenStatusPageAdditionalControl();

            return control;
        }
    }

    /// <summary>
    /// A description for the CANOpen additional control.
    /// </summary>
    public class CANopenStatusPageAdditionalControl : IStatusPageAdditionalControl
    {
        /// <summary>
        /// The connector id.
        /// </summary>
        /// <value>The connector id.</value>
        public int ConnectorId { get; set; }

        /// <summary>
        /// Gets or sets the connector editor frame.
        /// </summary>
        /// <value>
        /// The connector editor frame.
        /// </value>
        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        /// <summary>
        /// Return the control for tree selection.
        /// </summary>
        /// <returns>The user control.</returns>
        public UserControl GetControl()
        {
            // Each call returns a fresh user control bound to this description object.
            return new Controls.OnlineServices(this);
        }
    }
}
