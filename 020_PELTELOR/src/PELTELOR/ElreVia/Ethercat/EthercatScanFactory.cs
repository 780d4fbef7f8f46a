/*
 * Turns the flat list of devices from a bus scan into a tree of scanned devices, and lets the user
 * write a station alias address to one scanned device. ScanDevicesToTree first matches each
 * scanned device to device descriptions, by type name, by vendor and product prefix with revision
 * rules, or by interface checks against the preceding type-65 device. It then hangs devices of
 * types 68, 162 and 163 under the device before them, and finally AddScanDevice walks the
 * remaining list recursively along the ports decoded from each device's port status. For the
 * alias, GetAdditionalParameters creates the column descriptors, DeviceSelectChanged and
 * CheckInput store the chosen alias and auto-increment address strings, and the button from
 * GetAdditionalControls reads them when clicked. SaveData copies an alias value into the station
 * alias parameter of a device's connectors.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Commands;
using CodeBase.Utils;

namespace PELTELOR.ElreVia.Ethercat
{
	/// <summary>
    /// Class for scanning ethercat devices
    /// </summary>
	[TypeGuid("{22322356-DEF0-4f19-9298-98C81345039B}")]
	internal class EthercatScanFactory : IDeviceScannerFactory, IDeviceScannerTree
	{
        /// <summary>
        /// Assign button, created lazily by GetAdditionalControls; it is switched off whenever new
        /// column descriptors are built and switched on by DeviceSelectChanged when a selection is
        /// present.
        /// </summary>
        private System.Windows.Forms.Button _btAssignAddress;
        /// <summary>
        /// Cache of the controls handed to the scan view; rebuilt only when empty or when its first
        /// control has been disposed, so the same button instance is returned across calls.
        /// </summary>
        private List<Control> _controlslist = new List<Control>();
        /// <summary>
        /// Descriptor of the editable alias column; DeviceSelectChanged compares incoming parameter
        /// IDs against it, so nothing is captured until GetAdditionalParameters has run for device
        /// type 65.
        /// </summary>
        private DeviceScanAdditionalParameters _tableAliasAddr;
        /// <summary>
        /// Descriptor of the hidden auto-increment address column, used like the alias descriptor
        /// to pick the auto-increment value out of a selected row.
        /// </summary>
        private DeviceScanAdditionalParameters _tableAutoIncAddr;
        /// <summary>
        /// Descriptor of the hidden port status column, returned together with the other two
        /// columns.
        /// </summary>
        private DeviceScanAdditionalParameters _tablePortStatus;
        /// <summary>
        /// Alias address as text, written by CheckInput and DeviceSelectChanged and parsed again by
        /// the click handler; until one of them sets it, that parse fails and nothing is sent.
        /// </summary>
        private string _stAliasAddr = string.Empty;
        /// <summary>
        /// Auto-increment address as text, set only by DeviceSelectChanged from the hidden column
        /// and used to address the target of the alias write.
        /// </summary>
        private string _stAutoIncAddr = string.Empty;

        #region IDeviceScannerFactory Members

        /// <summary>
        /// bMatch reports whether GetMatch accepts the type (64, 65 or 68), while the return value
        /// is true only for type 64; for example, type 65 gives bMatch true and returns false.
        /// </summary>
        public bool Enabled(int iDeviceType, out bool bMatch)
        {
            bMatch = this.GetMatch(iDeviceType);
            if (iDeviceType == 64)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Accepts exactly the device types 64, 65 and 68; every other value returns false.
        /// </summary>
        public bool GetMatch(int iDeviceType)
        {
            if (iDeviceType == 65 ||
                iDeviceType == 64 ||
                iDeviceType == 68)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks an entered alias address
        /// </summary>
        /// <returns>false if the alias address was accepted</returns>
        public bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData)
        {
            //alias address
            UInt16 uiAliasAddress;
            // Only text that parses as an unsigned 16-bit number is considered; input such as
            // "-1", "70000" or "abc" fails the parse and is reported as rejected by returning
            // true.
            if (UInt16.TryParse(stData, out uiAliasAddress) == true)
            {
                // Zero is rejected; any value from 1 to 65535 is stored for the click handler,
                // although that handler later refuses 65535.
                if (uiAliasAddress > 0)
                {
                    _stAliasAddr = stData;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Occurs when button was pressed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void btAssignAddress_MouseClick(object sender, EventArgs e)
        {
            try
            {
                UInt16 uiAliasAddress, uiAutoIncAddress;
                // Both stored strings must parse and the alias must lie in 1..65534; if any check
                // fails, the click does nothing and shows no message. For example, alias text "0"
                // or "65535" makes the whole click a no-op.
                if (UInt16.TryParse(_stAliasAddr, out uiAliasAddress) && UInt16.TryParse(_stAutoIncAddr, out uiAutoIncAddress) && uiAliasAddress > 0 && uiAliasAddress < 0xFFFF)
                {
                    // is a project currently edited ?
                    if (APEnvironment.Engine.Projects.PrimaryProject == null)
                        return;

                    // The write goes to the device behind the single node selected in the project
                    // tree; with no selection or several selected nodes the click is ignored.
                    ISVNode[] result = APEnvironment.Engine.Projects.PrimaryProject.SelectedSVNodes;
                    if (result == null || result.Length != 1)
                        return;

                    IMetaObjectStub masterDevice = result[0].GetMetaObjectStub();
                    // The online service is looked up by the selected object's guid, and the write
                    // only happens when such a service exists.
                    IOnlineDevice onlineMasterDevice = ETCServices.GetOnlineService(masterDevice.ObjectGuid);

                    if ((masterDevice != null) && (onlineMasterDevice != null))
                    {
                        // The whole top-level window is disabled while the service call runs, so
                        // no second write can start. Any exception is swallowed by the empty
                        // catch, and the window is re-enabled in either case.
                        Control top = _btAssignAddress;
						//look for top level parent
						while (top.Parent != null)
							top = top.Parent;
                        top.Enabled = false;
                        try
                        {
							// The stored auto-increment address selects the target, and the
							// boolean result chooses between the information message and the error
							// message.
							if (APEnvironment.EthercatService.SendAliasAddressService(onlineMasterDevice, masterDevice.ObjectGuid, Guid.Empty, uiAutoIncAddress, true, uiAliasAddress))
							{
								APEnvironment.MessageService.Information(Strings.MessageWriteEEprom, "MessageWriteEEprom");
							}
							else
							{
								APEnvironment.MessageService.Error(Strings.MessageWriteEEpromWatchdogExpired, "MessageWriteEEpromWatchdogExpired");
							}
                        }
                        finally
                        {
							top.Enabled = true;
                        }
					}
				}
			}
			catch { }
		}

        /// <summary>
        /// Only the first selected node is examined. The result is true if any connector of its
        /// device object has the scan-alias host parameter set to a value that Boolean.TryParse
        /// reads as true, such as "True". An empty value, a value like "1", a missing project or
        /// selection, or a non-device object all give false.
        /// </summary>
        private bool ScanAliasEnabled()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
                return false;

            ISVNode[] result = project.SelectedSVNodes;
            if (result == null || result.Length == 0)
                return false;

            IMetaObject deviceMO = APEnvironment.ObjectMgr.GetObjectToRead(result[0].ProjectHandle, result[0].ObjectGuid);
            if (deviceMO != null && deviceMO.Object is IDeviceObject)
            {
                //find the connector with ScanAliasAddress-Parameter
                foreach (IConnector con in (deviceMO.Object as IDeviceObject).Connectors)
                {                  

                    if (con.HostParameterSet.Contains(ETCConstants.ETC_MASTER_SCANALIASADDRESS))
                    {
                        bool bValue = false;
                        IParameter param = con.HostParameterSet.GetParameter(ETCConstants.ETC_MASTER_SCANALIASADDRESS);
                        if (param != null && string.IsNullOrEmpty(param.Value) == false)
                        {
                            Boolean.TryParse(param.Value, out bValue);
                        }

                        if (bValue)
                        {
                            return true;
                        }
                    }
                }
            }
		
			return false;
        }

        /// <summary>
        /// Offers the assign button only for device type 65 and only while ScanAliasEnabled is
        /// true; otherwise it returns null, meaning no extra controls.
        /// </summary>
        public List<Control> GetAdditionalControls(int iDeviceType)
        {
            if (!ScanAliasEnabled())
                return null;

            if (iDeviceType == 65)
            {
                // The cached list is reused while its button is alive; once the button has been
                // disposed, a fresh one is built and wired to the click handler.
                if ((_controlslist.Count == 0) || (_controlslist[0].IsDisposed == true))
                {
                    _controlslist.Clear();
                    _btAssignAddress = new Button();
                    _btAssignAddress.Name = "_btAssignAddress";
                    _btAssignAddress.Size = new System.Drawing.Size(133, 24);
                    _btAssignAddress.TabIndex = 2;
                    _btAssignAddress.Text = Strings.ButtonScanAssignAddress;
                    _btAssignAddress.UseVisualStyleBackColor = true;
                    _btAssignAddress.MouseClick += new MouseEventHandler(btAssignAddress_MouseClick);
					// Starts disabled so it cannot be pressed before DeviceSelectChanged has
					// delivered a selected row.
					_btAssignAddress.Enabled = false;

                    _controlslist.Add(_btAssignAddress);
                }

                return _controlslist;
            }
            return null;
        }

        /// <summary>
        /// Display standard additional parameters
        /// </summary>
        /// <param name="iDeviceType">Type of device</param>
        /// <returns>List of aditional parameters</returns>
        public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType)
        {
            // Like GetAdditionalControls, this returns null unless alias scanning is enabled and
            // the type is 65.
            if (!ScanAliasEnabled())
                return null;

            if (iDeviceType == 65)
            {
                // Every call builds new descriptors and replaces the fields, so
                // DeviceSelectChanged always matches against the set most recently handed out.
                _tableAliasAddr = new DeviceScanAdditionalParameters();
                _tableAliasAddr.stColumnName = Strings.ColumnScanAliasAddress;
                _tableAliasAddr.bEditable = true;
                _tableAliasAddr.alignment = HorizontalAlignment.Left;
                _tableAliasAddr.nIndex = 0;
                _tableAliasAddr.nColumnIndex = 2;	// is after Device (empty column) and Node (contains icon)
                _tableAliasAddr.lParameterID = ETCConstants.ETC_STATIONALIAS;

                // Hidden column 3 carries each row's auto-increment address so the click handler
                // can address the device; the user neither sees nor edits it.
                _tableAutoIncAddr = new DeviceScanAdditionalParameters();
                _tableAutoIncAddr.stColumnName = string.Empty;
                _tableAutoIncAddr.bEditable = false;
                _tableAutoIncAddr.bHidden = true;
                _tableAutoIncAddr.alignment = HorizontalAlignment.Left;
                _tableAutoIncAddr.nIndex = 0;
                _tableAutoIncAddr.nColumnIndex = 3;
                _tableAutoIncAddr.lParameterID = ETCConstants.ETC_AUTOINCPARAADR;

                // column for port status
                _tablePortStatus = new DeviceScanAdditionalParameters();
                // Hidden column 4 uses the port status ID; ScanDevicesToTree reads the value of a
                // parameter with this ID from each scanned device to decode its ports.
                _tablePortStatus.stColumnName = string.Empty;
                _tablePortStatus.bEditable = false;
                _tablePortStatus.bHidden = true;
                _tablePortStatus.alignment = HorizontalAlignment.Left;
                _tablePortStatus.nIndex = 0;
                _tablePortStatus.nColumnIndex = 4;
                _tablePortStatus.lParameterID = ETCConstants.ETC_PORTSTATUS;

                List<DeviceScanAdditionalParameters> lparams = new List<DeviceScanAdditionalParameters>();
                lparams.Add(_tableAliasAddr);
                lparams.Add(_tableAutoIncAddr);
                lparams.Add(_tablePortStatus);

                if (_btAssignAddress != null)
                {
					// Switched off so the assign button stays unusable until DeviceSelectChanged
					// reports a selection for the new columns.
					_btAssignAddress.Enabled = false;
                }

                return lparams;
            }
            return null;
            
        }

        /// <summary>
        /// Handles only alias entries: for each parameter with the station alias ID, the value goes
        /// into every connector of the device whose role is not Parent. Other IDs and rootdevice
        /// are ignored, and the method returns false on every path.
        /// </summary>
        public bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device , IDeviceObject rootdevice)
        {
            if (device == null)
                return false;
            if (device.Connectors.Count == 0)
                return false;

            foreach (DeviceScanAdditionalParameters param in paramlist)
            {
                if (param.lParameterID == ETCConstants.ETC_STATIONALIAS)
                {
                    //use the connectors that are not role parent
                    foreach (IConnector con in device.Connectors)
                    {
                        if (con.ConnectorRole != ConnectorRole.Parent)
                        {
                            IParameter createdParameter = null;
                            if (con != null)
                            {
                                // An existing station alias parameter is reused; otherwise one is
                                // created in the "General" section as a read/write std:WORD with
                                // an empty name reference and the alias description.
                                if (con.HostParameterSet.Contains(ETCConstants.ETC_STATIONALIAS))
                                {
                                    createdParameter = con.HostParameterSet.GetParameter(ETCConstants.ETC_STATIONALIAS);
                                }
                                else
                                {
                                    // Check if the correct sections exist
                                    IParameterSection2 section = null;
                                    IParameterSet2 set = null;
                                    IStringTable st = null;
                                    try
                                    {
                                        // The host parameter set must also support the extended
                                        // set interface to add parameters and reach its string
                                        // table; if the cast throws, both stay null.
                                        set = (IParameterSet2)con.HostParameterSet;
                                        st = set.StringTable;
                                    }
                                    catch { }

                                    section = SectionHelper.GetOrCreateSection(set, null, "General");
                                    if (section != null)
                                    {
                                        var stringRef = st.CreateStringRef("", "", "");
                                        var descriptionRef = st.CreateStringRef("", "", ETCConstants.ETC_DESCR_STATIONALIAS);
                                        createdParameter = set.AddParameter(ETCConstants.ETC_STATIONALIAS, descriptionRef, stringRef, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "std:WORD", section);
                                    }
                                }
                                if (createdParameter != null)
                                {
                                    // The value is copied unchanged as text, so each such
                                    // connector ends up with whatever string the scan row held.
                                    createdParameter.Value = param.stValue;
                                }
                            }

                        }
                    }                    
                }
            }
            return false;
        }

        /// <summary>
        /// No filtering takes place; every list is accepted.
        /// </summary>
        public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
        {
            return true;
        }

        /// <summary>
        /// Picks the alias and auto-increment values of the selected row by matching parameter IDs
        /// against the stored column descriptors. A null list leaves the state and the button
        /// unchanged, and an empty list disables the button. For example, a row holding alias "5"
        /// sets that string, and the next click writes alias 5 to the device at that row's
        /// auto-increment address.
        /// </summary>
        public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
        {
            if (paramlist != null)
            {
                foreach (DeviceScanAdditionalParameters param in paramlist)
                {
                    if (_tableAliasAddr != null && (_tableAliasAddr.lParameterID == param.lParameterID))
                    {
                        _stAliasAddr = param.stValue;
                    }
                    if (_tableAutoIncAddr != null && (_tableAutoIncAddr.lParameterID == param.lParameterID))
                    {
                        _stAutoIncAddr = param.stValue;
                    }
                }

                if (_btAssignAddress != null)
                {
                    _btAssignAddress.Enabled = paramlist.Count > 0;
                }
            }
        }

        /// <summary>
        /// The identify, nominate and upload buttons are offered for no device type.
        /// </summary>
        public bool IdentifyButtonAvailable(int iDeviceType)
        {
            return false;
        }

        public bool NominateButtonAvailable(int iDeviceType)
        {
            return false;
        }

        public bool UploadDeviceDescriptionAvailable(int iDeviceType)
        {
            return false;
        }

        /// <summary>
        /// Both converters defer to the default converter by setting bUseDefaultConverter, and
        /// return no data of their own.
        /// </summary>
        public string ConvertStringFromParameter(int iDeviceType, long lParameterID, PELTELOR.ElreVia.Core.Online.IServiceTagReader str, ref bool bUseDefaultConverter)
        {
            bUseDefaultConverter = true;
            return string.Empty;
        }

        public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
        {
            bUseDefaultConverter = true;
            return null;
        }

        /// <summary>
        /// No type name is derived here; an empty string is returned for every combination of
        /// identifiers.
        /// </summary>
        public string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist)
        {
            return string.Empty;
        }

        /// <summary>
        /// No description converter factory is supplied.
        /// </summary>
        public IDeviceDescriptionConverterFactory GetConverter()
        {
            return null;
        }

        /// <summary>
        /// The nominate and identify handlers only return fixed results, true and false
        /// respectively, and the upload handler does nothing.
        /// </summary>
        public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return true;
        }

        public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }

        public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
        }

        /// <summary>
        /// Two connectors fit if they share an interface in any direction: the primary interfaces
        /// are equal, one's primary appears in the other's additional list, or the two additional
        /// lists have an entry in common. For example, parent "A" with additional ["B"] and child
        /// "C" with additional ["B","D"] match through "B".
        /// </summary>
        internal static bool CheckMatchInterface( IConnector7 parentConnector, IConnector7 childConnector)
        {
            if (parentConnector.Interface == childConnector.Interface)
                return true;
            foreach (string stInterface in parentConnector.AdditionalInterfaces)
            {
                if (stInterface == childConnector.Interface)
                    return true;
            } 
            // The child's additional interfaces are collected as dictionary keys, so the final
            // check is one key lookup per parent entry.
            var parentInterfaces = new LDictionary<string, string>();
            foreach (string stInterface in childConnector.AdditionalInterfaces)
            {
                if (stInterface == parentConnector.Interface)
                    return true;
                parentInterfaces[stInterface] = String.Empty;
            } 
            foreach (string stInterface in parentConnector.AdditionalInterfaces)
            {
                if (parentInterfaces.ContainsKey(stInterface))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Per-device working state used while building the tree: the decoded port status, the
        /// count and flags of usable ports, the port cursor used by AddScanDevice, and counters
        /// that hand out child indices.
        /// </summary>
        public class EthercatDevice
        {
            /// <summary>
            /// Raw port status parsed from the scan parameters; it stays 0, which sets no port
            /// flags, when the parameter is absent or unparseable.
            /// </summary>
            public uint uiPortStatus;
            /// <summary>
            /// Number of ports whose two-bit status field held binary 10; AddScanDevice stops
            /// attaching devices at this level once uiActualPort reaches it.
            /// </summary>
            public uint uiMaxPorts;
            /// <summary>
            /// Port cursor reset to 1 by AddScanDevice and advanced once for each port that is
            /// followed.
            /// </summary>
            public uint uiActualPort;
            public bool bPort1;
            public bool bPort2;
            public bool bPort3;
            public bool bPort4;
            /// <summary>
            /// Next index for ordinary children that are neither fixed nor on an explicit
            /// connector.
            /// </summary>
            public uint uiSubDeviceCount;
			public uint uiFixedDeviceCount; // FIXED adresses for explicit devices
            public IScannedDevice device;
			/// <summary>
			/// Next index per explicit connector ID, created with 0 the first time a child arrives
			/// on that connector.
			/// </summary>
			public LDictionary<int, uint> _dictExplicitCount = new LDictionary<int, uint>();
        }
		
        /// <summary>
        /// Consumes liEtcDevices from the front and attaches each device to parentdevice. That
        /// parent is either the result list at top level or an EthercatDevice in a recursive call
        /// for one of its ports. After attaching, it recurses into the device's ports so the
        /// following devices land below it. The loop ends when the list is empty, when a device
        /// does not fit parentCon, or when the device has used up its ports, leaving the rest to
        /// the caller.
        /// </summary>
        internal void AddScanDevice(object parentdevice, List<EthercatDevice> liEtcDevices, IConnector parentCon)
        {
            while (liEtcDevices.Count > 0)
            {

                EthercatDevice scandevice = liEtcDevices[0];

                // Det. if not valid because connector can't handle it
                if (parentCon != null && scandevice.device.DevDesc != null && scandevice.device.DevDesc.DeviceIdentification.Type == 65)
                {
                    bool bMatch = false;
                    foreach (IConnector con in scandevice.device.DevDesc.Connectors)
                    {
                        if (con.ConnectorRole == ConnectorRole.Child && CheckMatchInterface( con as IConnector7, parentCon as IConnector7))
                        {
                            bMatch = true;
                        }
                    }
                    if ( bMatch == false)
                        break;
                }

                // Removed before recursing so that nested calls see the next device at index 0.
                liEtcDevices.Remove(scandevice);
                // Types 68, 162 and 163 are dropped here without placement because
                // ScanDevicesToTree has already added them as sub devices of the preceding device.
                if (scandevice.device.DeviceType != 68 &&
                    scandevice.device.DeviceType != 162 &&
                    scandevice.device.DeviceType != 163)
                {
                    if (parentdevice is EthercatDevice)
                    {
                        (parentdevice as EthercatDevice).device.AddSubDevice(scandevice.device);

						//for explicit connectors remember the connector and start counting its devices
						if ((parentCon != null) && parentCon.IsExplicit)
						{
							// The explicit connector's ID is stored on the child, and the parent's
							// counter for that connector starts at 0 on first use.
							scandevice.device.ExplicitConnectorID = parentCon.ConnectorId;
							if (!(parentdevice as EthercatDevice)._dictExplicitCount.ContainsKey(parentCon.ConnectorId))
								(parentdevice as EthercatDevice)._dictExplicitCount[parentCon.ConnectorId] = 0;
						}
                        bool bFixedSlave = false;
                        foreach (IAdapter adapter in parentCon.Adapters)
                        {                        

                            if (adapter as IFixedAdapter != null)
                            {
								// With a fixed adapter on the parent connector, the index
								// continues after the parent's non-Child explicit connectors. For
								// example, two such connectors and uiFixedDeviceCount 0 give index
								// 2, and the next such device gets 3.
								int iExplicitCount = 0;
								//count already existing explicit devices of the parent
								foreach (IConnector con in (parentdevice as EthercatDevice).device.DevDesc.Connectors)
								{
									if (con.ConnectorRole != ConnectorRole.Child && con.IsExplicit )
										iExplicitCount++;
								}
								scandevice.device.Index = iExplicitCount + (int)(parentdevice as EthercatDevice).uiFixedDeviceCount++;
                                bFixedSlave = true;
                            }
                        }
                        // Otherwise the index comes from the per-connector counter when the device
                        // sits on an explicit connector, or else from uiSubDeviceCount; both are
                        // post-incremented, so siblings get 0, 1, 2 and so on.
                        if (bFixedSlave == false)
                        {
							//explicit devices are addressed by their index within the connector
							if (scandevice.device.ExplicitConnectorID > 0)
								scandevice.device.Index = (int)(parentdevice as EthercatDevice)._dictExplicitCount[scandevice.device.ExplicitConnectorID]++;
							else
								scandevice.device.Index = (int)(parentdevice as EthercatDevice).uiSubDeviceCount++;
						}
					}

                    // At top level the device is appended to the result list, and its index is its
                    // position in that list.
                    if (parentdevice is List<EthercatDevice>)
                    {
                        (parentdevice as List<EthercatDevice>).Add(scandevice);
                        scandevice.device.Index = (parentdevice as List<EthercatDevice>).Count - 1;
                    }

                    // Maps a port number to the connector of this device that continues the chain
                    // at that port.
                    Dictionary<int, IConnector> liPortExtensions = new Dictionary<int, IConnector>();
                    FillPortExtension(scandevice, liPortExtensions);

                    // Ports are followed in the order 4, 2, 3, and only when the port flag is set
                    // and a matching connector exists; port 1 is never followed, which is why the
                    // cursor starts at 1. For example, flags for ports 1 and 2 give uiMaxPorts 2,
                    // and following port 2 raises uiActualPort to 2, which ends this level.
                    scandevice.uiActualPort = 1;
                    if (scandevice.bPort4)
                    {
                        if (liPortExtensions.ContainsKey(4))
                        {
                            scandevice.uiActualPort++;
                            AddScanDevice(scandevice, liEtcDevices, liPortExtensions[4]);
                        }
                    }
                    if (scandevice.bPort2)
                    {
                        if (liPortExtensions.ContainsKey(2))
                        {
                            scandevice.uiActualPort++;
                            AddScanDevice(scandevice, liEtcDevices, liPortExtensions[2]);
                        }
                    }
                    if (scandevice.bPort3)
                    {
                        if (liPortExtensions.ContainsKey(3))
                        {
                            scandevice.uiActualPort++;
                            AddScanDevice(scandevice, liEtcDevices, liPortExtensions[3]);
                        }
                    }
                    // Once every decoded port is accounted for, this level returns to its caller;
                    // otherwise the loop takes the next device as a sibling under the same parent.
                    if (scandevice.uiActualPort >= scandevice.uiMaxPorts)
                        break;
                }
            }
        }

        /// <summary>
        /// Maps port numbers to non-Child connectors of the device's description. ModuleType 65
        /// sets port 2, a port number host parameter sets the port it names, and otherwise a
        /// ModuleType 67 connector with ID 100 sets port 3. Later connectors overwrite earlier ones
        /// for the same port, and a port number that fails to parse lands on key 0, which
        /// AddScanDevice never looks up.
        /// </summary>
        private static void FillPortExtension(EthercatDevice scandevice, Dictionary<int, IConnector> liPortExtensions)
        {
            if (scandevice.device.DevDesc == null)
                return;

            // sort connectors of slave device in port extension list
            foreach (IConnector conDD in scandevice.device.DevDesc.Connectors)
            {
                if (conDD.ConnectorRole != ConnectorRole.Child)
                {
                    if (conDD.ModuleType == 65)
                    {
                        liPortExtensions[2] = conDD;
                    }
                    if (conDD.HostParameterSet.Contains(ETCConstants.ETC_PORTNUMBER))
                    {
                        string stPortNr = conDD.HostParameterSet.GetParameter(ETCConstants.ETC_PORTNUMBER).Value;
                        if (!string.IsNullOrEmpty(stPortNr))
                        {
                            int iPortnumber = 0;
                            int.TryParse(stPortNr, out iPortnumber);
                            liPortExtensions[iPortnumber] = conDD;
                        }
                    }
                    else if (conDD.ModuleType == 67 && conDD.ConnectorId == 100)
                    {
                        liPortExtensions[3] = conDD;
                    }
                }
            }
        }

        private void ScanForFestoCpx(LList<IDeviceDescription> devs, List<IDeviceDescription> liDevdesc, ref IDeviceDescription foundDevDesc)
        {
            // no device description from device store found, seach in io link master devices for a replacable coupling module
			if (foundDevDesc == null && foundDevDesc.DeviceIdentification.Type != 68)
                return;

            // Only when the found Id passes the vendor and product-code check below is the found
            // description swapped for a related type-68 description.
            if (CheckFestoIoLinkModule(foundDevDesc.DeviceIdentification.Id))
            {
                ChangeIoLinkModule(devs, liDevdesc, ref foundDevDesc);
            }
        }

        private bool CheckFestoIoLinkModule(string stId)
        {
            // Ids are read as hexadecimal vendor and product fields separated by underscores; for
            // example, "1D_00002009" yields vendor 0x1D and product 0x2009, which is accepted.
            // Fewer than two fields, a non-hex vendor or any vendor other than 0x1d give false.
            string[] stSplit = stId.Split(new char[] { '_' });
            if (stSplit.Length < 2)
                return false;

            uint uiVendorId;
            // vendor id: 1d == festo
            if (!uint.TryParse(stSplit[0], System.Globalization.NumberStyles.HexNumber, null, out uiVendorId) || uiVendorId != 0x1d)
                return false;

            uint uiProductCode;
            // A product field that fails to parse leaves 0, which is not in the list and so gives
            // false.
            uint.TryParse(stSplit[1], System.Globalization.NumberStyles.HexNumber, null, out uiProductCode);

            switch (uiProductCode)
            {
                case 0x2009:
                case 0x200E:
                case 0x2010:
                case 0x2012:
                case 0x2014:
                case 0x300C:
                case 0x300E:
                case 0x3010:
                case 0x3012:
                case 0x3014:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Takes the first type-68 description in devs that passes the same check, has a Version
        /// string that System.Version can parse, and shares the first nine characters of its Id
        /// with the found Id. That description replaces foundDevDesc and is added to liDevdesc only
        /// once; if none matches, foundDevDesc is left as it was.
        /// </summary>
        private void ChangeIoLinkModule(LList<IDeviceDescription> devs, List<IDeviceDescription> liDevdesc, ref IDeviceDescription foundDevDesc)
        {
            foreach (IDeviceDescription devdesc in devs)
            {
                if (devdesc.DeviceIdentification.Type == 68 && CheckFestoIoLinkModule(devdesc.DeviceIdentification.Id))
                {
                    Version iTmpVersion;
                    if (Version.TryParse(devdesc.DeviceIdentification.Version, out iTmpVersion))
                    {
                        if (foundDevDesc.DeviceIdentification.Id.Substring(0, 9) == devdesc.DeviceIdentification.Id.Substring(0, 9))
                        {
                            if (!liDevdesc.Contains(devdesc))
                                liDevdesc.Add(devdesc);
                            foundDevDesc = devdesc;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With at least two candidates, keeps only those not hidden in the catalogue, and keeps
        /// the first one if all are hidden, so the list never becomes empty. For example, [A
        /// hidden, B shown, C hidden] becomes [B], while a single hidden entry stays.
        /// </summary>
        private void DeleteHiddenElements(List<IDeviceDescription> liDevdesc)
        {
            if (liDevdesc.Count < 2)
                return;

            List<IDeviceDescription> liVisible = new List<IDeviceDescription>();
            foreach (IDeviceDescription devdesc in liDevdesc)
            {
                if (devdesc.HideInCatalogue == false)
                    liVisible.Add(devdesc);
            }
            if (liVisible.Count == 0)
                liVisible.Add(liDevdesc[0]);

            liDevdesc.Clear();
            liDevdesc.AddRange(liVisible);
        }

        /// <summary>
        /// Only the top-level devices are returned; the others are reached through the AddSubDevice
        /// links made in the second and third passes.
        /// </summary>
        public List<IScannedDevice> ScanDevicesToTree(List<IScannedDevice> scannedDevices)
        {
            LList<IDeviceDescription> devs = DevDescFilter.EthercatSlaves;

            List<EthercatDevice> liEtcDevices = new List<EthercatDevice>();
            // This converter is used to read the revision number parameter of descriptions during
            // the prefix search.
            IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();

            foreach (IScannedDevice dev in scannedDevices)
            {
                EthercatDevice scandev = new EthercatDevice();
                scandev.device = dev;
                liEtcDevices.Add(scandev);
            }

            EthercatDevice masterdevice = null;
            // Receives the top-level devices, filled by AddScanDevice in the final pass.
            List<EthercatDevice> liChainAttachedDevices = new List<EthercatDevice>();

            // For each scan device
            foreach (EthercatDevice scanDevice in liEtcDevices)
            {
                List<IDeviceDescription> liDevdesc = new List<IDeviceDescription>();

                //alias addresses are editable
                foreach (DeviceScanAdditionalParameters param in scanDevice.device.AdditionalParams)
                {
                    // The station alias entries of each scanned row are made editable so a new
                    // alias can be typed in the scan view.
                    if (param.lParameterID == ETCConstants.ETC_STATIONALIAS)
                    {
                        param.bEditable = true;
                    }
                }

                // Searching for scanned device name and prodcode among devices
                bool bFound = false;
                IDeviceDescription foundDevDesc = null;
                foreach (IDeviceDescription devdesc in devs)
                {
                    // First rule: the description Id begins with the reported type name, compared
                    // case-insensitively, and the type numbers agree. Every match is added as a
                    // candidate, and the last one becomes foundDevDesc.
                    if ((devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(scanDevice.device.DeviceTypeName.ToUpperInvariant()))
                        && (devdesc.DeviceIdentification.Type == scanDevice.device.DeviceType))
                    {
                        foundDevDesc = devdesc;
                        liDevdesc.Add(devdesc);
                        bFound = true;
                    }
                }
                // Search for scanned device description part
                if (bFound == false && scanDevice.device.DeviceType == 65)
                {
                    // The prefix is the vendor ID in hex, an underscore, then the product ID in
                    // hex padded to eight digits; for example, vendor 0x2 and product 0x1234 give
                    // "2_00001234". ToString("X") yields upper case, matching the upper-cased Id.
                    string stDevDescription = scanDevice.device.VendorId.ToString("X") + "_" + scanDevice.device.ProductID.ToString("X").PadLeft(8, '0');
                    foreach (IDeviceDescription devdesc in devs)
                    {
                        if (devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(stDevDescription)
                            && (devdesc.DeviceIdentification.Type == scanDevice.device.DeviceType))
                        {
                            // bFound is reset for each description and is set by the last
                            // connector holding both revision parameters with a rule from 0 to 5.
                            // If nothing sets it, the description is disposed instead of being
                            // added.
                            bFound = false;
                            byte iRevisionLimit = 255;
                            foreach (IConnector con in devdesc.Connectors)
                            {
                                if (con.HostParameterSet.Contains(ETCConstants.ETC_CHECKREVISIONNBR) && con.HostParameterSet.Contains(ETCConstants.ETC_REVNUMBEROFSLAVE))
                                {
                                    UInt32 uiRevNbr = 0;
                                    ConvertHelper.ConvertToUInt32(converter, con.HostParameterSet.GetParameter(ETCConstants.ETC_REVNUMBEROFSLAVE).Value, out uiRevNbr);
                                    if (byte.TryParse(con.HostParameterSet.GetParameter(ETCConstants.ETC_CHECKREVISIONNBR).Value, out iRevisionLimit))
                                    {
                                        // Rules on the 32-bit revision are: 0 exact, 1 at least, 2
                                        // low 16 bits equal, 3 low equal and high at least, 4 high
                                        // 16 bits equal, 5 low at least and high equal. For
                                        // example, under rule 3 a required 0x00010001 matches a
                                        // scanned 0x00020001 but not 0x00020002.
                                        switch (iRevisionLimit)
                                        {
                                            case 0:
                                                bFound = scanDevice.device.Revision == uiRevNbr;
                                                break;
                                            case 1:
                                                bFound = scanDevice.device.Revision >= uiRevNbr;
                                                break;
                                            case 2:
                                                bFound = ((scanDevice.device.Revision & 0xFFFF) == (uiRevNbr & 0xFFFF));
                                                break;
                                            case 3:
                                                bFound = ((scanDevice.device.Revision & 0xFFFF) == (uiRevNbr & 0xFFFF)) && ((scanDevice.device.Revision & 0xFFFF0000) >= (uiRevNbr & 0xFFFF0000));
                                                break;
                                            case 4:
                                                bFound = (scanDevice.device.Revision & 0xFFFF0000) == (uiRevNbr & 0xFFFF0000);
                                                break;
                                            case 5:
                                                bFound = ((scanDevice.device.Revision & 0xFFFF) >= (uiRevNbr & 0xFFFF)) && ((scanDevice.device.Revision & 0xFFFF0000) == (uiRevNbr & 0xFFFF0000));
                                                break;
                                        }
                                    }
                                }
                            }
                            
                            if (bFound)
                            {
                                foundDevDesc = devdesc;
                                liDevdesc.Add(devdesc);
                            }
                            else
                            {
                                IDisposable devDisposable = devdesc as IDisposable;
                                if (devDisposable != null)
                                    devDisposable.Dispose();
                            }
                        }
                    }
                }

                // Recomputed so that a match from the name-based search also counts, since the
                // prefix search only runs for type 65 and resets bFound for each description.
                bFound = foundDevDesc != null;

                // Search for scanned device description part
                if (bFound == false && scanDevice.device.DeviceType == 68)
                {
                    // When the preceding type-65 device's description has connectors, a type-68
                    // device is skipped outright, left unnamed and not flagged. This happens if
                    // that description has no Parent connector, or if its last Parent connector
                    // has ModuleType 1067.
                    if (masterdevice?.device?.DevDesc?.Connectors != null)
                    {
                        var connectors = masterdevice.device.DevDesc.Connectors;
                        bool bChainAttached = true;
                        foreach (IConnector con in connectors)
                        {
                            if (con.ConnectorRole == ConnectorRole.Parent)
                            {
                                bChainAttached = false;
                                if (con.ModuleType == 1067)
                                {
                                    bChainAttached = true;
                                }
                            }
                        }
                        if (bChainAttached)
                            continue;
                    }

                    // Uses the same prefix as for type 65 but no revision rules; a type-68 device
                    // with product ID 0 that still has no match is left untouched rather than
                    // flagged as an error.
                    string stDevDescription = scanDevice.device.VendorId.ToString("X") + "_" + scanDevice.device.ProductID.ToString("X").PadLeft(8, '0');
                    foreach (IDeviceDescription devdesc in devs)
                    {
                        if (devdesc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(stDevDescription)
                            && (devdesc.DeviceIdentification.Type == scanDevice.device.DeviceType))
                        {
                            // Against a known master, a candidate is kept only if one of its
                            // connectors shares an interface with a Parent connector of the
                            // master; otherwise the search moves on to the next description.
                            if (masterdevice?.device?.DevDesc?.Connectors != null)
                            {
                                if (devdesc?.Connectors != null)
                                {
                                    bool bChains = false;
                                    var connectors = masterdevice.device.DevDesc.Connectors;
                                    foreach (IConnector con in connectors)
                                    {
                                        if (con.ConnectorRole == ConnectorRole.Parent)
                                        {
                                            foreach (IConnector con2 in devdesc.Connectors)
                                            {
                                                if (CheckMatchInterface( con2 as IConnector7, con as IConnector7))
                                                {
                                                    bChains = true;
                                                }
                                            }
                                        }
                                    }
                                    if (!bChains)
                                        continue;
                                } 
                            }

                            foundDevDesc = devdesc;
                            liDevdesc.Add(devdesc);
                            bFound = true;
                        }
                    }

                    // Device behind Chain NOT FOUND
                    if (bFound == false && scanDevice.device.ProductID == 0x0000)
                        continue;
                }

                if (bFound)
                {
                    // Order matters here: the swap step may add a candidate before hidden ones are
                    // pruned, and the device's type name, ID, type and candidate list are then
                    // taken from the final foundDevDesc.
                    if (foundDevDesc != null)
                    {
                        // Check for IO-Link references
                        ScanForFestoCpx(devs, liDevdesc, ref foundDevDesc);

                        DeleteHiddenElements(liDevdesc);

                        // if a device is found change the device parameters
                        scanDevice.device.DeviceTypeName = foundDevDesc.DeviceInfo.Name;
                        scanDevice.device.DeviceID = foundDevDesc.DeviceIdentification.Id;
                        scanDevice.device.DeviceType = foundDevDesc.DeviceIdentification.Type;
                        scanDevice.device.AddMultiDevDesc(liDevdesc);
                        // The instance name is built from the description name, or from its
                        // default instance name when the description offers a non-empty one.
                        string stNewDevicename = scanDevice.device.BuildIecIdentifier(foundDevDesc.DeviceInfo.Name);                        

                        if (foundDevDesc.DeviceInfo is IDeviceInfo2)
                        {
                            string stDefaultName = (foundDevDesc.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
                            if (!string.IsNullOrEmpty(stDefaultName))
                                stNewDevicename = scanDevice.device.BuildIecIdentifier(stDefaultName);
                        }

                        scanDevice.device.DeviceName = stNewDevicename;
                    }
                }
                else
                {
                    // Unmatched devices show their raw identity as hex vendor, product and
                    // revision codes, and are flagged as errors under the attention name.
                    scanDevice.device.DeviceTypeName = String.Format("Vendorcode: 0x{0}, Productcode: 0x{1}, Revision: 0x{2}", scanDevice.device.VendorId.ToString("X"), scanDevice.device.ProductID.ToString("X"), scanDevice.device.Revision.ToString("X"));
                    scanDevice.device.DeviceName = Strings.DeviceAttention;
                    scanDevice.device.DeviceError = true;
                    scanDevice.device.DeviceType = scanDevice.device.DeviceType;
                }

                // This device, with its possibly updated type, becomes the master reference for
                // the type-68 devices that follow.
                if (scanDevice.device.DeviceType == 65)
                {
                    masterdevice = scanDevice;
                }

            }

            // Connect each device to the correct master device
            int j = 0;
            // The second pass decodes ports and attaches types 68, 162 and 163 to the most recent
            // other device, numbering each group from 0. masterdevice carries over from the first
            // pass, so leading devices of those types go to the last type-65 device found there.
            foreach (EthercatDevice scandevice in liEtcDevices)
            {
                // check port status parameters (support of port extension)
                foreach (DeviceScanAdditionalParameters param in scandevice.device.AdditionalParams)
                {
                    if (param.lParameterID == ETCConstants.ETC_PORTSTATUS)
                    {
                        // A missing or unparseable port status leaves 0, so no port flags are set.
                        UInt32.TryParse(param.stValue, out scandevice.uiPortStatus);
                    }
                }
                // Each port has a two-bit field: port 1 in bits 8–9, port 2 in bits 10–11, port 3
                // in bits 12–13 and port 4 in bits 14–15. Only the value binary 10 counts the
                // port; for example, 0x0A00 sets ports 1 and 2 and gives uiMaxPorts 2.
                if ((scandevice.uiPortStatus & 0x300) == 0x200)
                {
                    scandevice.uiMaxPorts++;
                    scandevice.bPort1 = true;
                }
                if ((scandevice.uiPortStatus & 0xC00) == 0x800)
                {
                    scandevice.uiMaxPorts++;
                    scandevice.bPort2 = true;
                }
                if ((scandevice.uiPortStatus & 0x3000) == 0x2000)
                {
                    scandevice.uiMaxPorts++;
                    scandevice.bPort3 = true;
                }
                if ((scandevice.uiPortStatus & 0xC000) == 0x8000)
                {
                    scandevice.uiMaxPorts++;
                    scandevice.bPort4 = true;
                }

                // Add device to previous master device
                if (scandevice.device.DeviceType == 68)
                {
                    scandevice.device.Index = j++;
                    masterdevice.device.AddSubDevice(scandevice.device);
                }
                else if (scandevice.device.DeviceType == 162 || scandevice.device.DeviceType == 163)
				{
					scandevice.device.Index = j++;
					masterdevice.device.AddSubDevice(scandevice.device);
                }
                // If a masterdevice is found save all following devices to this master
                else
                {
                    // Any other device resets the numbering and becomes the parent for the
                    // following group.
                    j = 0;
                    masterdevice = scandevice;
                }


            }
            // Searching for free slave devices
            while (liEtcDevices.Count > 0)
            {
                // The third pass starts a new top-level entry with each call and builds its
                // subtree, repeating until AddScanDevice has consumed every device, including any
                // it stopped at.
                AddScanDevice(liChainAttachedDevices, liEtcDevices, null);
            }

            // Only the top-level devices go into the returned list.
            List<IScannedDevice> liRetList = new List<IScannedDevice>();
            foreach (EthercatDevice devFound in liChainAttachedDevices)
            {
                liRetList.Add(devFound.device);
            }

            return liRetList;
        }
        #endregion
    }
}
