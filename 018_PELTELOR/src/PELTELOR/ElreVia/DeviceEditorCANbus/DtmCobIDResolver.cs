/*
 * Writes the current COB-IDs of a device's PDOs back into the channel information held by its FDT
 * DTM. UpdateDtmCobIDs fetches that information as XML through a standard DTM command. It lets
 * UpdateCobIdXml patch the COBId of each PDO owned by the device, and sends the document back only
 * if at least one patch was made. Nothing happens when no FDT integration is available or the
 * device is null.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.CommonDeviceControls;
using PELTELOR.ElreVia.CommonDeviceControls.Controls;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.DeviceEditorCANbus.CanEds;
using PELTELOR.ElreVia.Core.Symbols;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    internal class DtmCobIDResolver
    {
        internal void UpdateDtmCobIDs(IDeviceObject device, List<IPDO> pdoList)
        {
            IFdtIntegration4 fdt = APEnvironment.FdtIntegrationOrNull;
            if (fdt == null) return;
            if (device == null) return;
            XmlDocument xmldoc = new XmlDocument();
            IParameter param = null;
            try
            {
                foreach (IConnector con in device.Connectors)
                {
                    if (con.ConnectorRole == ConnectorRole.Child
                        && con.ModuleType == CANConstants.REMOTE_DEVICE)
                    {
                        param = con.HostParameterSet.GetParameter(CANConstants.CAN_DEVICE_NODEID);
                        break;
                    }
                }
                ushort nodeId;
                _ = UInt16.TryParse(param?.Value, out nodeId);
                // A failure to get or load the channel XML ends in the catch below.
                xmldoc.LoadXml(fdt.ExecuteStandardDtmCommand(device.MetaObject.ProjectHandle
                    , device.MetaObject.ObjectGuid, StandardDtmCommands.GetDtmChannelInfo, null));
                bool bCobIDChanged = false;
                bool bDocChanged = false;
                foreach (IPDO pdo in pdoList)
                {
                    // PDOs of other devices are skipped by comparing the object GUID of each PDO,
                    // cast to ICanIdProvider, with the device's.
                    if (((ICanIdProvider)pdo).MetaObject.ObjectGuid != device.MetaObject.ObjectGuid) continue; //process only for device
                    // The same document passes through every call, so changes add up and are sent
                    // in a single SetDtmChannelInfo command.
                    xmldoc = UpdateCobIdXml(xmldoc, pdo, out bCobIDChanged);
                    if (bCobIDChanged) bDocChanged = true;
                }
                if (bDocChanged)
                {
                    fdt.ExecuteStandardDtmCommand(device.MetaObject.ProjectHandle
                        , device.MetaObject.ObjectGuid, StandardDtmCommands.SetDtmChannelInfo, xmldoc.OuterXml);
                }
            }
            catch (Exception e)
            {
                // Any failure is reported as a warning naming the device instead of being thrown
                // to the caller.
                CANbusMessage msg = new CANbusMessage("[" + device.MetaObject.Name + "] " + Strings.Error_UpdatingCobIdInDtm, Severity.Warning);
                APEnvironment.MessageStorage.AddMessage(CANbusMessageCategory.Instance, msg);
                System.Diagnostics.Debug.WriteLine(e.Message);
            }
        }

        /// <summary>
        /// Looks in UserDefinedBus elements whose inner XML contains canNodeID and in their
        /// DeviceList children for the PDOParameter whose index attribute equals the PDO's
        /// communication index. It stops after the first COBId found, so at most one element
        /// changes per call.
        /// </summary>
        XmlDocument UpdateCobIdXml(XmlDocument xml, IPDO pdo, out bool bChanged)
        {
            //Modify the dtm xml to the actual key!
            bChanged = false;
            XmlNodeList nodes = xml.GetElementsByTagName("UserDefinedBus");
            uint index = pdo.CommunicationIndex;
            // Takes the eight hex digits starting at character 4 of the formula. If those are
            // 00000181, the value is 0x181, which is written below in decimal as 385.
            uint value = System.Convert.ToUInt32("0x" + pdo.COBID.COBIDFormula.Substring(4, 8), 16);
            if (nodes == null || nodes.Count < 1) return xml;
            foreach (XmlNode nodebus in nodes)
            {
                if (!nodebus.InnerXml.Contains("canNodeID")) continue;
                foreach (XmlNode node in nodebus.ChildNodes)
                {
                    if (!node.Name.Contains("DeviceList")) continue;
                    // The DeviceList's own namespace prefix plus a colon forms the names
                    // PDOParameterList and COBId.
                    string prefix = node.GetPrefixOfNamespace(node.NamespaceURI) + ":";
                    XmlNode pdolist = CANopenCreateDevDescFactory.FindXmlNodeRecursive(node, prefix + "PDOParameterList");
                    foreach (XmlNode pdonode in pdolist.ChildNodes)
                    {
                        uint pdoIndex;
                        UInt32.TryParse(pdonode.Attributes?["index"].Value, out pdoIndex);
                        if (pdoIndex != index) continue;
                        foreach (XmlNode cobnode in pdonode.ChildNodes)
                        {
                            if (cobnode.Name != prefix + "COBId") continue;
                            // Removing the COBId attributes drops dependsOnNodeId and offset, so a
                            // later GetCobId reads the value as fixed with offset 0.
                            cobnode.Attributes?.RemoveAll();
                            if (cobnode.FirstChild.Attributes != null)
                                cobnode.FirstChild.Attributes["value"].Value = Convert.ToString(value);
                            bChanged = true;
                            return xml;
                        }
                    }
                }
            }
            return xml;
        }
    }
}
