/*
 * Links CANopen devices to FDT device type managers (DTMs) by handling CANopen node IDs as bus
 * addresses. Node IDs are checked as numbers 1 to 127 and written as raw strings into the CAN
 * node-ID parameter. Device descriptions from DTM information are added to the device repository,
 * either from a path named in the DTM's FDT XML or by generating one into memory. The reading and
 * rewriting of addresses in DTM parameter XML both take the first UserDefinedBus element that
 * mentions canNodeID, then a DeviceList child, then NetworkManagement elements with that child's
 * namespace prefix.
 */
using System;
using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceEditorCANbus {
    using System.IO;

    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.CANopenCommon;

    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.FdtCommunicationManager;
    using PELTELOR.ElreVia.FdtIntegration;
    using PELTELOR.ElreVia.Utilities;
    
    [TypeGuid("{01326E21-54DF-454e-B68C-98F7AD1D5F1F}")]
    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3, IFdtCreateDevDescFactory2, IFdtCreateDevDescFactory
    {
        #region IFdtCreateDevDescFactory Members
        #region const
        private const string PREFIX_LOCAL = "local";
        private const string PREFIX_LOCAL_TYPES = "localTypes";
        #endregion
        /// <summary>
        /// Returning false here, with ProvidesOwnBusAddressParameter returning true, means the
        /// CANopen node-ID parameter and the methods below handle addressing instead of the
        /// standard FDT mechanism.
        /// </summary>
        public bool UsesStandardFdtBusAddressMechanism
        {
            get {
                return false;
            }
        }

        public bool ProvidesOwnBusAddressParameter
        {
            get {
                return true;
            }
        }

        public bool IsPrimaryFactory
        {
            get {
                return true;
            }
        }

        public string BusSpecificAddressName
        {
            get {
                return Strings.BusAddressString_CANopen;
            }
        }

        public bool ValidateBusAddress(string stBusAddress)
        {
            try {
                // Convert.ToUInt16 throws on non-numeric text and on values outside 0..65535, and
                // the empty catch turns these into false. A null string converts to 0, which the
                // range check also rejects. Examples: "0" and "128" give false, "1" and "127" give
                // true.
                UInt16 nodeID = Convert.ToUInt16(stBusAddress);
                if (nodeID < 128 && nodeID > 0) {
                    return true;
                }
            } catch {}
            return false;
        }

        public void SetBusAddressToDeviceObject(IParameterSet2 paramSet, string stBusAddress)
        {
            // The address is stored as given, without checking it against ValidateBusAddress. A
            // null parameter set, or one without the node-ID parameter, is left unchanged.
            if (paramSet != null && paramSet.Contains(CANConstants.CAN_DEVICE_NODEID)) {
                paramSet.GetParameter(CANConstants.CAN_DEVICE_NODEID).Value = stBusAddress;
            }
        }

        public IDeviceIdentification AddDtmToDeviceRepository(object info, int nDeviceTypeIndex, string stPathForTemporaryDevdesc)
        {
            // Stays null when info is not an IDtmInformationExchange or when any step throws. In
            // that case the error is reported through the message service instead of being thrown.
            IDeviceIdentification devId = null;
            if (info is IDtmInformationExchange) {
                IDtmInformationExchange dtmInfo = info as IDtmInformationExchange;
                MemoryStream streamDevDesc = new MemoryStream();
                try {
                    // nStart > 0 rather than >= 0, so an attribute name found at index 0 takes the
                    // generate branch.
                    int nStart = dtmInfo.FdtXml.IndexOf("deviceTypeInformationPath");
                    if (nStart > 0) {
                        // Takes the text between the next two double quotes after the name. For
                        // example, deviceTypeInformationPath="d.devdesc.xml" yields d.devdesc.xml,
                        // which is imported into the repository's first source.
                        nStart = dtmInfo.FdtXml.IndexOf("\"", nStart) + 1;
                        int nEnd = dtmInfo.FdtXml.IndexOf("\"", nStart);
                        string stDevDescPath = dtmInfo.FdtXml.Substring(nStart, nEnd - nStart);
                        devId = APEnvironment.DeviceRepository.ImportDevice(stDevDescPath, APEnvironment.DeviceRepository.Sources[0]);
                    } else {
                        string stName = this.CreateDtmCANopenDevice(streamDevDesc, dtmInfo, nDeviceTypeIndex);
                        // Generating leaves the stream positioned at its end, so it is rewound
                        // before the repository reads it.
                        streamDevDesc.Position = 0;

                        devId = APEnvironment.DeviceRepository.ImportDevice(streamDevDesc, APEnvironment.DeviceRepository.Sources[0], stName);
                        // The copy on disk is written only when a folder is given and already
                        // exists. Slashes in the device name become dots so the name cannot add
                        // subfolders to the path. The file is named
                        // ProgId_CANopen_Name_Index.devdesc.xml.
                        if (stPathForTemporaryDevdesc != null && Directory.Exists(stPathForTemporaryDevdesc)) {
                            streamDevDesc.Position = 0;
                            string stDeviceName = dtmInfo.DeviceName.Replace(@"/", ".");
                            stDeviceName = stDeviceName.Replace(@"\", ".");
                            AuthFileStream fileStream = new AuthFileStream(Path.Combine(stPathForTemporaryDevdesc, dtmInfo.ProgId + "_CANopen_" + stDeviceName + "_" + nDeviceTypeIndex.ToString() + ".devdesc.xml"), FileMode.Create);
                            streamDevDesc.WriteTo(fileStream);
                            fileStream.Close();
                            streamDevDesc.Close();
                        }
                    }
                } catch (Exception e) {
                    APEnvironment.MessageService.Error(Strings.Error_AddingDeviceToRepository + " (Exception: " + e.Message + ")", MessageKeys.Error_AddingDeviceToRepository, null);
                }
            }
            return devId;
        }

        public string GetXmlForSettingNewBusAddress(XmlDocument dtmParameter, string stNewBusAddress)
        {
            // Changes dtmParameter in place and returns its whole OuterXml after the change.
            // Returns an empty string when an input is null, no canNodeID attribute is found, or
            // parsing throws.
            if (dtmParameter != null && stNewBusAddress != null) {
                try {
                    // Knoten mit der CAN-Adresse holen
                    XmlNodeList busNodes = dtmParameter.GetElementsByTagName("UserDefinedBus");
                    foreach (XmlNode busNode in busNodes) {
                        if (busNode.InnerXml.Contains("canNodeID")) {
                            foreach (XmlNode node in busNode.ChildNodes) {
                                string dtmParameterOuterXml;
                                if (GetNewBusAddressXmlNode(dtmParameter, stNewBusAddress, node, out dtmParameterOuterXml)) {
                                    return dtmParameterOuterXml;
                                }
                            }
                            // Only the first UserDefinedBus whose inner XML contains canNodeID is
                            // examined, even if its children give no match.
                            break;
                        }
                    }
                } catch {
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Get new bus address from node. If found new bus address will be set and DtmParameterOuterXml will
        /// be filled. 
        /// </summary>
        /// <param name="dtmParameter">Whole node where CAN node id is inside</param>
        /// <param name="stNewBusAddress">New bus address</param>
        /// <param name="node">current node</param>
        /// <param name="dtmParameterOuterXml">new bus address inside node</param>
        /// <returns>true if node contains bus address</returns>
        private static bool GetNewBusAddressXmlNode(XmlDocument dtmParameter, string stNewBusAddress, XmlNode node, out string dtmParameterOuterXml) {
            dtmParameterOuterXml = null;
            if(!node.Name.Contains("DeviceList")) {
                return false;
            }

            // es wurde der Can-Knoten gefunden. In diesem muss der NetworkManagment-Knoten mit den
            // CAN-Adressen gefunden werden
            string prefix = node.GetPrefixOfNamespace(node.NamespaceURI);
            // The NetworkManagement search covers the whole document, not just the subtree under
            // the DeviceList node. The first such element with a canNodeID attribute receives the
            // new value.
            XmlNodeList nodeList = dtmParameter.GetElementsByTagName(prefix + ":" + "NetworkManagement");
            foreach (XmlNode nodeCAN in nodeList) {
                if(nodeCAN.Attributes != null) {
                    foreach (XmlAttribute currentAttribute in nodeCAN.Attributes) {
                        // Compares the attribute's qualified name, so a namespace-prefixed
                        // canNodeID attribute would not match.
                        if (currentAttribute.Name.Equals("canNodeID")) {
                            // den korrekten Namespace gibt es nicht, daher den gefundenen benutzen
                            currentAttribute.Value = stNewBusAddress;
                            dtmParameterOuterXml = dtmParameter.OuterXml;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Liest aus dem ParameterXML-Document die ausgewählte Adresse eines Device heraus.
        /// Z.B.
        /// &lt;DeviceList&gt;        
        ///     &lt;NetworkManagement canNodeID="7"/&gt;
        /// &lt;DeviceList&gt;
        /// </summary>
        /// <param name="dtmParameterXml">Das Parameter-XML, welches für das entsprechende Device gilt</param>
        public string ParseBusAddressFromParameterXml(XmlDocument dtmParameterXml)
        {
            // Returns an empty string for null input, a missing UserDefinedBus, no canNodeID
            // attribute, or any exception.
            if (dtmParameterXml == null) {
                return string.Empty;
            }
            try {
                // Knoten für tatsächliches Parameter-XML herausfiltern
                XmlNodeList listNodes = dtmParameterXml.GetElementsByTagName("UserDefinedBus");
                if (listNodes == null || listNodes.Count <= 0) {
                    return string.Empty;
                }
                foreach (XmlNode busNode in listNodes) {
                    if (busNode.InnerXml.Contains("canNodeID")) {
                        foreach (XmlNode node in busNode.ChildNodes) {
                            if (node.Name.Contains("DeviceList")) {
                                // es wurde der Can-Knoten gefunden. In diesem muss der NetworkManagment-Knoten mit den CAN-Adressen gefunden werden
                                string prefix = node.GetPrefixOfNamespace(node.NamespaceURI);
                                XmlNodeList nodeList = dtmParameterXml.GetElementsByTagName(prefix + ":" + "NetworkManagement");
                                foreach (XmlNode nodeCAN in nodeList) {
                                    if (nodeCAN.Attributes != null) {
                                        // Follows the same lookup as GetNewBusAddressXmlNode but
                                        // only reads the value. It returns the first canNodeID
                                        // attribute found on any matching NetworkManagement
                                        // element.
                                        foreach (XmlAttribute currentAttribute in nodeCAN.Attributes.Cast<XmlAttribute>().Where(attribute => attribute.Name.Equals("canNodeID"))) {
                                            return currentAttribute.Value;
                                        }
                                    }
                                }
                            }
                        }
                        // As in GetXmlForSettingNewBusAddress, only the first UserDefinedBus that
                        // mentions canNodeID is searched.
                        break;
                    }
                }
                return string.Empty;
            } catch {
            }
            return string.Empty;
        }

        public string GetCurrentBusAddressFromDeviceObject(int nProjectHandle, Guid objectGuid) {
            // Stays empty for an empty GUID, a missing device object, no suitable connector, or
            // any exception.
            string nUnusedBusAddress = string.Empty;
            if (objectGuid != Guid.Empty) {
                try {
                    IDeviceObject devObj = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid));
                    if (devObj == null) {
                        return nUnusedBusAddress;
                    }
                    foreach (IConnector con in devObj.Connectors) {
                        // Only connectors of the four CANopen module types that carry a node-ID
                        // parameter are considered. The break below stops at the first of them.
                        if (con.ModuleType == CANConstants.REMOTE_DEVICE || con.ModuleType == CANConstants.LOCAL_DEVICE || con.ModuleType == CANConstants.CAN_TYPE || con.ModuleType == CANConstants.CAN_MODULE) {
                            if (con.HostParameterSet != null && con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEID)) {
                                IParameter nodeId = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID);
                                if (nodeId != null) {
                                    // If no saved node ID is present, an unused node ID is
                                    // proposed for the device. A result of 0 means none was found,
                                    // so the current value is used instead. For example, an unused
                                    // ID of 5 returns "5".
                                    if(!con.HostParameterSet.Contains(CANConstants.CAN_DEVICE_NODEIDSAVED)) {
                                        CheckCANbusSettings csCheckCAN = new CheckCANbusSettings();
                                        byte unusedId = csCheckCAN.GetUnusedNodeId(devObj);
                                        if (unusedId != 0) {
                                            nUnusedBusAddress = unusedId.ToString();
                                        } else {
                                            nUnusedBusAddress = nodeId.Value;
                                        }
                                    } else {
                                        nUnusedBusAddress = nodeId.Value;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                } catch {}
            }
            return nUnusedBusAddress;
        }
        #endregion
    }
}
