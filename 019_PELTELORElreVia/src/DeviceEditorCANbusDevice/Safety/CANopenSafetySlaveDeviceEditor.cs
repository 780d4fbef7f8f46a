using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.EditorPages;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety
{
    /// <summary>
    /// CANopenSafety device editor must be instance of IConnectorEditor
    /// </summary>
    public class CANopenSafetySlaveDeviceEditor : IConnectorEditor, IBaseDeviceEditor
    {
        /// <summary>
        /// CANopenSafetySlaveParameter object
        /// </summary>
        public SafetyCANSlaveParameter SlaveParameter
        {
            // The safety editor keeps no parameters of its own and shares those of the unsafe
            // editor for the same device.
            get { return UnsafeEditor.SlaveParameter as SafetyCANSlaveParameter; }
            set { UnsafeEditor.SlaveParameter = value; }
        }

        /// <summary>
        /// Corresponding CANbusLocalDeviceEditor object
        /// </summary>
        public CANBusLocalDeviceEditor UnsafeEditor
        {
            get
            {
                // Null when there is no frame device or no unsafe editor is registered under its
                // guid, so callers can get null here.
                CANBusLocalDeviceEditor target = null; // Fallback

                // Get device object associated with editor
                IDeviceObject deviceObject = ConnectorEditorFrame.GetAssociatedDeviceObject(false);
                if (deviceObject != null && deviceObject.MetaObject != null)
                {
                    // Return corresponding unsafe editor or null
                    Exchange.dtUnsafeEditorByGuid.TryGetValue(deviceObject.MetaObject.ObjectGuid, out target);
                }

                return target;
            }
        }

        /// <summary>
        /// IConnectorEditorFrame object
        /// </summary>
        private IConnectorEditorFrame _frame; // Backing field

        public IConnectorEditorFrame ConnectorEditorFrame
        {
            get { return _frame; }

            set
            {
                // Framework reverse lookup (is done while framework reads editor configuration)
                if (value != null)
                {
                    IDeviceObject deviceObject = value.GetAssociatedDeviceObject(false);
                    if (deviceObject != null && deviceObject.MetaObject != null)
                    {
                        if (Exchange.dtSafeEditorByGuid.ContainsKey(deviceObject.MetaObject.ObjectGuid))
                        {
                            Exchange.dtSafeEditorByGuid[deviceObject.MetaObject.ObjectGuid] = this;
                        }
                        else
                        {
                            Exchange.dtSafeEditorByGuid.Add(deviceObject.MetaObject.ObjectGuid, this);
                        }
                    }
                }

                _frame = value;
            }
        }

        /// <summary>
        /// Connector ID
        /// </summary>
        public int ConnectorId { get; set; }

        /// <summary>
        /// Standard implementation
        /// </summary>
        /// <returns>HideParameterDelegate</returns>
        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        /// <summary>
        /// Standard implementation
        /// </summary>
        /// <returns>true</returns>
        public bool HideGenericEditor
        {
            get { return true; }
        }

        /// <summary>
        /// SRDOPage object as single page
        /// </summary>
        private SRDOPage _SRDO_Page;

        /// <summary>
        /// IEditorPage object[] that contains all available editor pages
        /// </summary>
        public IEditorPage[] Pages
        {
            // The page is null until Reload has run.
            get { return new IEditorPage[] { _SRDO_Page }; }
        }

        public void Reload()
        {
            // the device is telling, use provided config part
            IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, false);

            // Load configuration
            SlaveParameter.ReadConfig(connector);

            // Create SRDO Rx & Tx editor pages
            _SRDO_Page = new SRDOPage() { ConnectorEditorFrame = ConnectorEditorFrame, ConnectorId = ConnectorId, Editor = this };

            // Configure editor pages
            _SRDO_Page.Reload();
        }

        /// <summary>
        /// Save relies on Reload having created the SRDO page first.
        /// </summary>
        public void Save(Boolean bCommit)
        {
            // Write SRDO page back to object dictionary
            _SRDO_Page.Save(bCommit);

            // The connector is fetched for modification and the configuration is written only on
            // commit.
            if (bCommit)
            {
                // the device want to know about it
                IConnector connector = ConnectorEditorFrame.GetConnector(ConnectorId, true);
                if (connector != null)
                {
                    SlaveParameter.SaveConfig(connector);
                }
            }
        }
    }
}
