/*
 * Reads CANopen PDO settings from a device description's user-defined XML and builds receive and
 * transmit PDO lists with their mapped I/O channels. ReadPDOSettings first turns the PDO parameter
 * list into PDO objects and sorts them by index. It then walks the PDO mapping list and attaches
 * each entry to the PDO whose communication index is the mapping index minus 0x200. The static
 * helpers GetCobId, GetDataObjectValue and FindXmlNodeRecursive do the element lookups and value
 * reads, and SetDataObjectValue writes a value back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.DeviceInstance;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.DeviceEditorCANbus.COBID;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    using Core.Components;

    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3, IFdtCreateDevDescFactory2, IFdtCreateDevDescFactory
    {
        // 5ACF9421-8950-4d76-845D-0DBA019A4944
        public Guid GetBusCategory { get; } = new Guid("5ACF9421-8950-4d76-845D-0DBA019A4944");
        readonly string DTM_TYPE_GATEWAY = "gateway";

        public static readonly string LANG_EN = "en-en";
        public static readonly int DTM_PARENT_CONNECTOR_ID = 4055;

        //constructor
        public CANopenCreateDevDescFactory()
        {
        }

        #region Creation of DeviceObjects

        /// <summary>
        /// Both out lists are always created, so they are empty rather than null when no
        /// PDOParameterList exists. A missing PDOMappingList still yields the PDOs, only without
        /// mappings. stNamespace is put verbatim in front of every element name looked up.
        /// </summary>
        void ReadPDOSettings(XmlNode xmluserdefined, List<DTMProcessChannel> channels, string stNamespace,
            out List<PDO> lRxPDOs, out List<PDO> lTxPDOs)
        {
            // Read settings
            lRxPDOs = new List<PDO>();
            lTxPDOs = new List<PDO>();
            XmlNode nodePDOList = CANopenCreateDevDescFactory.FindXmlNodeRecursive(xmluserdefined, stNamespace + "PDOParameterList");
            if (nodePDOList != null) //TPDOMappingList may be null
            {
                foreach (XmlNode nodePDO in nodePDOList)
                {
                    if (nodePDO.Name != stNamespace + "PDOParameter") //may be PDOInhibitTimeParameter...
                        continue;
                    PDO pdo = new PDO();
                    pdo.pdodata = new PDOData();
                    pdo.pdomapping = new List<PDOMapping>();
                    uint uiNodeIDOffset = 0;
                    bool bCOBIDdependsOnNodeID = false;
                    bool bCOBIDisWriteAccess = false;
                    string stTransmissionType = string.Empty;
                    string stInhibitTime = string.Empty;
                    string stEventTime = string.Empty;
                    string stSyncStartValue = string.Empty;
                    XmlAttribute attr = nodePDO.Attributes["index"];
                    bool bRPDO = false;
                    if (attr != null) // default technically not allowed
                        uint.TryParse(attr.Value, out pdo.uiPDOIndex);
                    // Only indices 0x1400 to 0x15FF, the receive communication parameters, mark an
                    // RPDO. Every other index, such as 0x1800, counts as a TPDO, and so does an
                    // index that fails to parse, because it becomes 0.
                    if (pdo.uiPDOIndex >= 0x1400 && pdo.uiPDOIndex <= 0x15FF)
                        bRPDO = true;
                    foreach (XmlNode node in nodePDO)
                    {
                        // The child name is matched after cutting off as many characters as
                        // stNamespace has, so each child is expected to carry that prefix; names
                        // not listed are ignored.
                        switch (node.Name.Substring(stNamespace.Length))
                        {
                            case "COBId":
                                // Also yields whether the COB-ID is node-relative and its offset,
                                // which decide the generic COB-ID text built after this loop.
                                GetCobId(node, stNamespace, out pdo.pdodata.uiCobID, out bCOBIDdependsOnNodeID, out uiNodeIDOffset, out bCOBIDisWriteAccess);
                                break;

                            case "TransmissionType":
                                GetDataObjectValue(node, out stTransmissionType, stNamespace);
                                ushort.TryParse(stTransmissionType, out pdo.pdodata.usTransmissionType);
                                break;

                            case "InhibitTime":
                                GetDataObjectValue(node, out stInhibitTime, stNamespace);
                                // Inhibit and event times are taken only for TPDOs. The
                                // availability flag is set whenever the text is non-blank, and a
                                // value that fails to parse is stored as 0.
                                if (!string.IsNullOrWhiteSpace(stInhibitTime) && !bRPDO)
                                {
                                    uint.TryParse(stInhibitTime, out pdo.pdodata.uiInhibitTime);
                                    pdo.pdodata.bPDOInhibitTimeAvailable = true;
                                }
                                break;

                            case "EventTime":
                                GetDataObjectValue(node, out stEventTime, stNamespace);
                                if (!string.IsNullOrWhiteSpace(stEventTime) && !bRPDO)
                                {
                                    uint.TryParse(stEventTime, out pdo.pdodata.uiEventTimer);
                                    pdo.pdodata.bPDOEventTimerAvailable = true;
                                }
                                break;

                            case "SyncStartValue":
                                GetDataObjectValue(node, out stSyncStartValue, stNamespace);
                                break;
                        }
                    }
                    // Builds the COB-ID as a quoted IEC hex literal. A node-relative COB-ID with
                    // offset 0x180 becomes '$NODEID+16#180'; a fixed one of 0x201 becomes
                    // '16#201'.
                    if (bCOBIDdependsOnNodeID)
                    {
                        pdo.stGenericCobID = "'$NODEID+16#" + Convert.ToString(uiNodeIDOffset, 16).ToUpperInvariant() + "'";
                    }
                    else
                    {
                        pdo.stGenericCobID = "'16#" + Convert.ToString(pdo.pdodata.uiCobID, 16).ToUpperInvariant() + "'";
                    }
                    if (bRPDO)
                        lRxPDOs.Add(pdo);
                    else
                        lTxPDOs.Add(pdo);
                }
            }
            lTxPDOs.Sort(PDO.CompareByPDOIndex);
            lRxPDOs.Sort(PDO.CompareByPDOIndex);

            // add channels only here:
            System.Collections.Generic.Dictionary<string, object> dContainedParams = new Dictionary<string, object>();
            // Mapping runs as a second pass so that every PDO already exists when its mapping
            // entries are read.
            XmlNode pdomapping = CANopenCreateDevDescFactory.FindXmlNodeRecursive(xmluserdefined, stNamespace + "PDOMappingList");
            if (pdomapping == null)
                return;
            foreach (XmlNode nodePDOMapping in pdomapping)
            {
                if (nodePDOMapping.Name != stNamespace + "PDOMapping") //may be PDOInhibitTimeParameter...
                    continue;
                PDO pdo = null;
                int iPdoIndex = 0;
                XmlAttribute attr = nodePDOMapping.Attributes["index"];
                if (attr != null)
                {
                    // A missing or unparsable index stays 0 and then matches no PDO.
                    int.TryParse(attr.Value, out iPdoIndex);
                    try
                    {
                        // A mapping index lies 0x200 above its communication index: 0x1A00 finds
                        // TPDO 0x1800 and 0x1600 finds RPDO 0x1400. Indices from 0x1A00 up are
                        // searched among the TPDOs, lower ones among the RPDOs.
                        if (iPdoIndex >= 0x1A00)
                        {
                            foreach (PDO t in lTxPDOs)
                            {
                                if (t.uiPDOIndex == (iPdoIndex - 0x200))
                                {
                                    pdo = t;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            foreach (PDO p in lRxPDOs)
                            {
                                if (p.uiPDOIndex == (iPdoIndex - 0x200))
                                {
                                    pdo = p;
                                    break;
                                }
                            }
                        }
                    }
                    catch
                    { // catch nullpointer when nothing found...
                    }
                }
                // A mapping list whose PDO was not read is skipped together with all its entries.
                if (pdo == null)
                    continue;

                foreach (XmlNode nodeMappingEntry in nodePDOMapping)
                {
                    if (nodeMappingEntry.Name != stNamespace + "MappingEntry")
                        continue;
                    uint uiObjectAttr = 0;
                    string stName = string.Empty;

                    attr = nodeMappingEntry.Attributes["applicationObject"];
                    if (attr != null)
                        uint.TryParse(attr.Value, out uiObjectAttr);
                    attr = nodeMappingEntry.Attributes["name"];
                    if (attr != null)
                        stName = attr.Value;

                    // store channel at last
                    bool bMulti = false; // presence of channel subelements -> bit channels on an own PDO entry
                    // Collects the distinct idref values of fdt:ChannelReference elements. The fdt
                    // prefix is fixed here and not taken from stNamespace.
                    dContainedParams.Clear();
                    foreach (XmlNode channelrefs in nodeMappingEntry)
                    {
                        if (channelrefs.Name != "fdt:ChannelReferences")
                            continue;
                        foreach (XmlNode channel in channelrefs)
                        {
                            if (channel.Name != "fdt:ChannelReference")
                                continue;
                            attr = channel.Attributes["idref"];
                            if (attr != null)
                                dContainedParams[attr.Value] = null;
                        }
                    }
                    // More than one referenced channel means the entry holds bit channels that
                    // become sub elements.
                    bMulti = dContainedParams.Count > 1;

                    // For example, 0x60000108 gives index 0x6000, subindex 0x01 and, from the low
                    // byte, a length of 8 bits.
                    UInt32 uiIndex = uiObjectAttr >> 16;
                    Byte uiSubIndex = (byte)((uiObjectAttr >> 8) & 0xFF);
                    bool bAssigned = false;
                    PDOMapping pdomap = new PDOMapping();
                    pdomap.IoChannel = new IOChannelDescription();
                    pdomap.IoChannel.bContainsChannelVariables = true;
                    pdomap.IoChannel.stUserComment = string.Empty;
                    pdomap.stName = stName;
                    pdomap.uiIndex = uiIndex;
                    pdomap.usSubIndex = uiSubIndex;
                    pdomap.uiLength = uiObjectAttr & 0xFF;

                    // subchannels
                    List<DTMProcessChannel> lstMuxChannels = new List<DTMProcessChannel>();

                    // A channel belongs to this entry when index, subindex and parameter id all
                    // match. Each matched id is removed so it is taken only once, and the search
                    // stops when no referenced id is left.
                    foreach (DTMProcessChannel dtmProcessChannel in channels)
                    {
                        if (dtmProcessChannel.uiIndex == uiIndex &&
                           dtmProcessChannel.bySubIndex == uiSubIndex &&
                           dContainedParams.ContainsKey(dtmProcessChannel.stParamId))
                        {
                            bAssigned = true;
                            if (!bMulti)
                            {
                                pdomap.IoChannel.stName = dtmProcessChannel.stParamName;
                                pdomap.IoChannel.stDescription = dtmProcessChannel.stDescription;
                                pdomap.IoChannel.stUnit = dtmProcessChannel.stUnit;
                                // A variable named '$(DeviceName)_' plus the identifier built from
                                // the frame application tag is added only when a tag exists and no
                                // mapping exists yet.
                                if ((!string.IsNullOrWhiteSpace(dtmProcessChannel.stFrameApplicationTag))
                                    && (pdomap.IoChannel.lMappings.Count == 0))
                                {
                                    IVariableMapping2 varmap = new VariableMapping();
                                    varmap.CreateVariable = true;
                                    varmap.Variable = "$(DeviceName)_" + CANHelper.BuildIecIdentifier(dtmProcessChannel.stFrameApplicationTag);
                                    pdomap.IoChannel.lMappings.Add(varmap);
                                }
                                
                                pdomap.IoChannel.stDataType = "std:" + dtmProcessChannel.stIecDataType;
                                pdomap.IoChannel.stUserComment = dtmProcessChannel.stParamId;
                            }
                            else if (dtmProcessChannel.iBitLength == 1)
                            {
                                lstMuxChannels.Add(dtmProcessChannel);
                            }
                            dContainedParams.Remove(dtmProcessChannel.stParamId);
                            if (dContainedParams.Count == 0)
                                break;
                        }
                    }

                    if (bAssigned)
                    {
                        if (bMulti && lstMuxChannels.Count > 0) //sub
                        {
                            // The bits used by mapping entries already added to this PDO are
                            // subtracted from the channel's bit offset to get its position inside
                            // this entry. For example, earlier entries of 8 and 16 bits sum to 24,
                            // so a channel at bit 27 becomes sub element 3.
                            uint uiPDOGlobalOffset = 0;
                            pdomap.IoChannel.lSubChannels = new List<IOChannelDescription>();
                            foreach (PDOMapping pdo_before in pdo.pdomapping)
                                uiPDOGlobalOffset += pdo_before.uiLength;
                            foreach (DTMProcessChannel dtmProcessChannel in lstMuxChannels)
                            {
                                IOChannelDescription desc = new IOChannelDescription();
                                uint uiBitOffset = dtmProcessChannel.uiBitOffset - uiPDOGlobalOffset;
                                if (!string.IsNullOrWhiteSpace(dtmProcessChannel.stFrameApplicationTag))
                                {
                                    IVariableMapping2 varmap = new VariableMapping();
                                    varmap.CreateVariable = true;
                                    varmap.Variable = "$(DeviceName)_" + CANHelper.BuildIecIdentifier(dtmProcessChannel.stFrameApplicationTag);
                                    desc.lMappings.Add(varmap);
                                }
                                desc.stName = dtmProcessChannel.stParamName;
                                desc.stDescription = dtmProcessChannel.stDescription;
                                pdomap.IoChannel.SetSubElement((int)uiBitOffset, desc);
                                // Parameter ids of all sub channels are appended with no
                                // separator.
                                pdomap.IoChannel.stUserComment += dtmProcessChannel.stParamId;
                            }
                        }

                        // Falls back to the mapping entry's own name when no channel name was set,
                        // as in the multi case.
                        if (string.IsNullOrWhiteSpace(pdomap.IoChannel.stName))
                            pdomap.IoChannel.stName = pdomap.stName;

                        pdo.pdomapping.Add(pdomap);
                    }
                }
            }
        }

        /// <summary>
        /// With dependsOnNodeId="1", the offset comes from the offset attribute: 128 when that is
        /// absent, 0 when it does not parse. Otherwise the offset is 0. Returns true whenever value
        /// text exists, even if it does not parse (uiCobId is then 0); with no value it returns
        /// false and uiCobId is 0.
        /// </summary>
        internal static bool GetCobId(XmlNode pdonode, string stNamespace, out uint uiCobId, out bool bCobIDdependsonNodeID, out uint uiCobIdOffset, out bool bWriteAccess)
        {
            bCobIDdependsonNodeID = false;
            uiCobIdOffset = 128;
            XmlAttribute attr = pdonode.Attributes?["dependsOnNodeId"];
            if ((attr != null) && (attr.Value == "1"))
            {
                bCobIDdependsonNodeID = true;
                attr = pdonode.Attributes?["offset"];
                if (attr != null)
                    uint.TryParse(attr.Value, out uiCobIdOffset);
            }
            else
                uiCobIdOffset = 0;
            string stValue;
            GetDataObjectValue(pdonode, stNamespace, out stValue, out bWriteAccess);
            if (!string.IsNullOrEmpty(stValue))
            {
                uint.TryParse(stValue, out uiCobId);
                return true;
            }
            else
                uiCobId = 0;

            return false;
        }

        internal static bool GetDataObjectValue(XmlNode node, out string stValue, string stNamespace)
        {
            bool bDummy;
            return GetDataObjectValue(node, stNamespace, out stValue, out bDummy);
        }
        /// <summary>
        /// Returns the value attribute of the first direct DataObject child that has one, with
        /// true; otherwise it returns an empty string and false. bWriteAccess comes from
        /// fdt:writeAccess of the last DataObject visited, so a DataObject without a value can set
        /// it.
        /// </summary>
        internal static bool GetDataObjectValue(XmlNode node, string stNamespace, out string stValue, out bool bWriteAccess)
        {
            bWriteAccess = false;
            foreach (XmlNode n in node)
            {
                if (n.Name == stNamespace + "DataObject")
                {
                    XmlAttribute attr = n.Attributes?["fdt:writeAccess"];
                    if (attr != null)
                        bWriteAccess = (attr.Value == "1");

                    attr = n.Attributes?["value"];
                    if (attr != null)
                    {
                        stValue = attr.Value;
                        return true; // prozess parameter found 
                    }
                }
            }
            stValue = string.Empty;
            return false;
        }

        /// <summary>
        /// Helper function for designing the DataObject, but without having to look for it first.
        /// </summary>
        /// <param name="node">The used node.</param>
        /// <param name="stNamespace">The device; its namespace.</param>
        /// <param name="stValue">The value to be set.</param>
        /// <returns>The given or null (on error).</returns>
        internal static XmlNode SetDataObjectValue(XmlNode node, string stNamespace, string stValue)
        {
            // Only changes an existing value attribute on the first DataObject child that has one;
            // no attribute is created. The node returned is the one passed in, not the DataObject.
            foreach (XmlNode n in node)
            {
                if (n.Name == stNamespace + "DataObject")
                {
                    XmlAttribute attr = n.Attributes?["value"];
                    if (attr != null)
                    {
                        attr.Value = stValue;
                        return node;
                    }
                }
            }
            return null;
        }

        #endregion Creation of DeviceObjects

        #region helper functions

        /// <summary>
        /// Post-order depth-first search on the full qualified name. Children are searched in order
        /// and each before its parent, so the deepest match in the first matching branch wins. The
        /// start node is returned only if nothing below it matches, and null if nothing matches at
        /// all.
        /// </summary>
        internal static XmlNode FindXmlNodeRecursive(XmlNode xmlnode, string stElementName)
        {
            foreach (XmlNode node in xmlnode.ChildNodes)
            {
                XmlNode xmlnoderes = FindXmlNodeRecursive(node, stElementName);
                if (xmlnoderes != null)
                    return xmlnoderes;
            }
            return xmlnode.Name == stElementName ? xmlnode : null;
        }
        #endregion
    }
}
