/*
 * Answers whether this factory supports a requested set of protocols, and turns FDT channel XML
 * into DTMProcessChannel records. CheckRequiredProtocols compares each requested guid with
 * GetBusCategory. GetProcessChannels walks every FDTChannel element of each document in order,
 * copies its attributes, derives an IEC data type when none was given, then reads its PDO and SDO
 * addresses. A channel is left out of the result when one of its PDO cobIds has bit 31 set.
 */
using PELTELOR.ElreVia.Core.Logging;
using PELTELOR.ElreVia.Core.Progress;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public partial class CANopenCreateDevDescFactory : IFdtCreateDevDescFactory3, IFdtCreateDevDescFactory2, IFdtCreateDevDescFactory
    {

        #region IFdtCreateDevDescFactory3 Members

        /// <summary>
        /// Returns Supported as soon as any guid in the list equals GetBusCategory. An argument
        /// that is not an IList&lt;Guid&gt;, including null, or a list with no match gives
        /// NotApplicable.
        /// </summary>
        public FdtProtocolSupport CheckRequiredProtocols(object requiredProtocols)
        {
            // The as cast yields null instead of throwing for any other argument type, and the
            // null check below then falls through to NotApplicable.
            IList<Guid> reqProts = requiredProtocols as IList<Guid>;
            if (reqProts != null)
            {
                foreach (Guid reqProt in reqProts)
                {
                    if (reqProt == GetBusCategory)
                    {
                        return FdtProtocolSupport.Supported;
                    }
                }
            }
            return FdtProtocolSupport.NotApplicable;
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Builds one DTMProcessChannel per accepted FDTChannel element, in document order across
        /// all documents. An empty input list gives an empty result.
        /// </summary>
        private List<DTMProcessChannel> GetProcessChannels(List<XmlDocument> xmlProcessChannels)
        {
            List<DTMProcessChannel> pchs = new List<DTMProcessChannel>();

            foreach (XmlDocument doc in xmlProcessChannels)
            {
                // Scratch value for the full 32-bit cobId, reused for each PDOAddress node of each
                // channel in this document.
                uint uiTempCobId;
                // GetElementsByTagName searches the whole document tree, so FDTChannel elements
                // are found at any depth.
                foreach (XmlNode xml in doc.GetElementsByTagName("FDTChannel"))
                {
                    // Only a cobId with bit 31 set clears this flag. Once it is false, the channel
                    // is dropped even if later PDOAddress nodes are fine.
                    bool bPchValid = true;
                    DTMProcessChannel pch = new DTMProcessChannel();
                    // A missing attribute leaves the field as the constructor set it. A value that
                    // fails to parse sets iBitLength to 0, because TryParse writes the default on
                    // failure.
                    XmlAttribute attr = xml.Attributes?["bitLength"];
                    if (attr != null)
                        int.TryParse(attr.Value, out pch.iBitLength);
                    attr = xml.Attributes?["fdt:signalType"];
                    if (attr != null)
                    {
                        // The match ignores case. A signal type other than input or output sets
                        // neither flag.
                        if (attr.Value.ToLowerInvariant() == "input")
                            pch.bIsInput = true;
                        if (attr.Value.ToLowerInvariant() == "output")
                            pch.bIsOutput = true;
                    }
                    attr = xml.Attributes?["fdt:dataType"];
                    if (attr != null)
                        pch.stDataType = attr.Value;
                    attr = xml.Attributes?["fdt:Unit"];
                    if (attr != null)
                        pch.stUnit = attr.Value;
                    attr = xml.Attributes?["frameApplicationTag"];
                    if (attr != null)
                        pch.stFrameApplicationTag = attr.Value;
                    attr = xml.Attributes?["iecDataType"];
                    if (attr != null)
                        pch.stIecDataType = attr.Value;
                    attr = xml.Attributes?["fdt:tag"];
                    if (attr != null)
                        pch.stParamName = attr.Value;
                    attr = xml.Attributes?["fdt:id"];
                    if (attr != null)
                        pch.stParamId = attr.Value;
                    attr = xml.Attributes?["fdt:descriptor"];
                    if (attr != null)
                        pch.stDescription = attr.Value;

                    // The IEC type is derived only when none was given, from the data type and the
                    // bit length. For example, unsigned with bitLength 16 gives UINT, and float
                    // with 64 gives LREAL. An unlisted length falls back to REAL, INT or UINT. An
                    // unrecognised data type leaves the IEC type empty.
                    if (pch.stIecDataType == string.Empty)
                    {
                        switch (pch.stDataType.ToLowerInvariant())
                        {
                            case "float":
                            case "double":
                                switch (pch.iBitLength)
                                {
                                    case 32:
                                        pch.stIecDataType = "REAL";
                                        break;
                                    case 64:
                                        pch.stIecDataType = "LREAL";
                                        break;
                                    default:
                                        pch.stIecDataType = "REAL";
                                        break;
                                }
                                break;
                            // hexstring and byte map to the same signed types as int, so byte with
                            // bitLength 8 gives SINT rather than USINT.
                            case "hexstring":
                            case "int":
                            case "byte":
                                switch (pch.iBitLength)
                                {
                                    case 1:
                                        pch.stIecDataType = "BIT";
                                        break;
                                    case 8:
                                        pch.stIecDataType = "SINT";
                                        break;
                                    case 16:
                                        pch.stIecDataType = "INT";
                                        break;
                                    case 32:
                                        pch.stIecDataType = "DINT";
                                        break;
                                    case 64:
                                        pch.stIecDataType = "LINT";
                                        break;
                                    default:
                                        pch.stIecDataType = "INT";
                                        break;
                                }
                                break;
                            case "unsigned":
                                switch (pch.iBitLength)
                                {
                                    case 1:
                                        pch.stIecDataType = "BIT";
                                        break;
                                    case 8:
                                        pch.stIecDataType = "USINT";
                                        break;
                                    case 16:
                                        pch.stIecDataType = "UINT";
                                        break;
                                    case 32:
                                        pch.stIecDataType = "UDINT";
                                        break;
                                    case 64:
                                        pch.stIecDataType = "ULINT";
                                        break;
                                    default:
                                        pch.stIecDataType = "UINT";
                                        break;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                    // This searches only the current FDTChannel node. The channel takes its
                    // addresses from its PDOAddress nodes in turn, and the last node with an
                    // attribute wins.
                    foreach (XmlNode node in ((XmlElement)xml).GetElementsByTagName("PDOAddress"))
                    {
                        attr = node.Attributes?["cobId"];
                        if (attr != null)
                        {
                            // The value is first parsed as uint so that bit 31 can be tested. Text
                            // that fails to parse gives 0, which passes the test.
                            uint.TryParse(attr.Value, out uiTempCobId);
                            // In CANopen the top bit of a PDO COB-ID marks the PDO as not valid.
                            // For example, 2147484032 (0x80000180) drops the channel. The continue
                            // also skips this node's bitOffset. Otherwise the text is parsed again
                            // as ushort, so a value above 65535 writes 0 to uiCobId.
                            if ((uiTempCobId & 0x80000000) != 0)
                            {
                                bPchValid = false;
                                continue;
                            }
                            else
                                ushort.TryParse(attr.Value, out pch.uiCobId);
                        }
                        // bitOffset is read even on a node that has no cobId attribute.
                        attr = node.Attributes?["bitOffset"];
                        if (attr != null)
                            uint.TryParse(attr.Value, out pch.uiBitOffset);
                    }
                    // Like the PDO loop, this reads every SDOAddress in the channel. Each parsed
                    // attribute overwrites the previous value, and a failed parse writes 0.
                    foreach (XmlNode node in ((XmlElement)xml).GetElementsByTagName("SDOAddress"))
                    {
                        // A missing index or subIndex keeps the value from an earlier SDOAddress
                        // node. An index above 65535 or a subIndex above 255 fails the parse and
                        // stores 0.
                        attr = node.Attributes?["index"];
                        if (attr != null)
                            ushort.TryParse(attr.Value, out pch.uiIndex);
                        attr = node.Attributes?["subIndex"];
                        if (attr != null)
                            byte.TryParse(attr.Value, out pch.bySubIndex);
                    }
                    // The channel is kept unless a PDO cobId had bit 31 set. A channel with no
                    // PDOAddress or SDOAddress nodes is still added.
                    if (bPchValid == true)
                        pchs.Add(pch);
                }
            }
            // The list can be empty when no FDTChannel elements are found or every channel was
            // dropped.
            return pchs;
        }
        #endregion
    }
}
