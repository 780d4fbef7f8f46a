/*
 * Holds one plain/inverse object pair of an SRDO. Its position, bit offset, neighbours and I/O
 * channel parameter ID all come from its index in the parent SRDO's MappingList. It loads from and
 * saves to connector data elements. It creates or replaces the I/O channel parameter for the plain
 * object. Through the object dictionary's MappingFinder, it proposes the matching counterpart for
 * one half of the pair.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Parameter;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObjectExtension;
using PELTELOR.ElreVia.Core.ObjectSet;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
    public class SRDOMapping: ICloneable
    {
        public PDOMapping InverseObject { get; set; }
        public PDOMapping PlainObject { get; set; }

        public SRDOMapping(SRDO srdo)
        {
            this.Parent = srdo;
        }
        
        /// <summary>
        /// Sums the plain widths of all mappings before this one in the parent's list; the inverse
        /// halves are not counted. For example, earlier plain ranges 0..15 and 0..7 give an offset
        /// of 16 + 8 = 24. If this mapping is not in the list, every entry is summed.
        /// </summary>
        public int BitOffsetInSRDO
        {
            get
            {
                int intBitOffset = 0;

                foreach (SRDOMapping mapping in Parent.MappingList)
                {
                    // break at this SRDO mapping object, not at the connection channel bit offset!
                    if (object.ReferenceEquals(mapping, this))
                    {
                        break;
                    }
                    intBitOffset += mapping.PlainObject.usEndbit - mapping.PlainObject.usStartbit + 1;
                }

                return intBitOffset;
            }
        }

        public string Datatype { get; set; }

        public long IoChannelParamID
        {
            // The ID changes whenever the mapping moves within the parent list, because it is
            // derived from the current index.
            get { return GetIoChannelParamID(Parent.CommObjectIndex, SRDOMappingIndex); }
        }

        public SRDOMapping NextSibling
        {
            get
            {
                SRDOMapping nextSibling = null;
                if (Parent != null)
                {
                    int intIndex = Parent.MappingList.IndexOf(this);
                    if (intIndex >= 0 && intIndex + 1 < Parent.MappingList.Count)
                    {
                        nextSibling = Parent.MappingList[intIndex + 1];
                    }
                }
                return nextSibling;
            }
        }

        /// <summary>
        /// Defines the SRDO to which mapping belongs.
        /// This property is readonly.
        /// </summary>
        public SRDO Parent { get; }

        public SRDOMapping PreviousSibling
        {
            get
            {
                SRDOMapping prevSibling = null;
                if (Parent != null)
                {
                    int intIndex = Parent.MappingList.IndexOf(this);
                    if (intIndex > 0 && intIndex - 1 < Parent.MappingList.Count)
                    {
                        prevSibling = Parent.MappingList[intIndex - 1];
                    }
                }
                return prevSibling;
            }
        }

        public int SRDOMappingIndex { get { return Parent.MappingList.IndexOf(this); } }

        /// <summary>
        /// Encodes the mapping object index (comm index + 0x80) and the plain subindex (index * 2 +
        /// 1, as in GetSRDOConfigSDOs). For comm 0x1301 and mapping 0: 0x10000001 + (0x1381
        /// &lt;&lt; 12) + (1 &lt;&lt; 4) = 0x11381011. Mapping 1 gives 0x11381031.
        /// </summary>
        public static long GetIoChannelParamID(uint uiCommObjectIndex, int SRDOMappingIndex)
        {
            return (long)(0x10000001u + ((uiCommObjectIndex + 0x80u) << 12) + ((SRDOMappingIndex * 2 + 1) << 4));
        }

        public object Clone()
        {
            // MemberwiseClone shares Parent and Datatype with the original, while both PDOMapping
            // halves are cloned separately. The position-based properties of the copy find it only
            // once it is placed in the parent's MappingList.
            SRDOMapping Copy = (SRDOMapping)this.MemberwiseClone();

            if (PlainObject != null)
            {
                Copy.PlainObject = (PDOMapping)PlainObject.Clone();
            }
            if (InverseObject != null)
            {
                Copy.InverseObject = (PDOMapping)InverseObject.Clone();
            }

            return Copy;
        }

        /// <summary>
        /// The plain half is read together with its I/O channel parameter; the inverse half is read
        /// without a channel. Nothing is loaded when Parent is null.
        /// </summary>
        public void LoadFromConfig(IConnector con, IDataElement8 PlainDataElem, IDataElement8 InverseDataElem)
        {
            if (Parent == null)
            {
                return;
            }
            //load io channel info
            this.PlainObject = new PDOMapping();

            //search channel
            IParameter parIoChannel = con.HostParameterSet.GetParameter(IoChannelParamID);
            this.PlainObject.LoadFromConfig(PlainDataElem, parIoChannel);

            // Datatype is stored in the plain element's user comment, the same place SaveToConfig
            // writes it.
            this.Datatype = PlainDataElem.UserComment;

            //load inverse dataelem
            this.InverseObject = new PDOMapping();
            this.InverseObject.LoadFromConfig(InverseDataElem);
        }

        public void SaveIoChannel(InformationDirection SRDODirection, IConnector conToModify)
        {
            if (Parent == null)
            {
                return;
            }

            long lParamID = this.IoChannelParamID;

            // A TX SRDO maps to an input channel and an RX SRDO to an output channel. Direction
            // NONE removes the channel parameter.
            ChannelType iChannel = SRDODirection == InformationDirection.TX ? ChannelType.Input : ChannelType.Output;
            if (SRDODirection == InformationDirection.NONE)
                iChannel = ChannelType.None;

            if (iChannel == ChannelType.None)
            {
                conToModify.HostParameterSet.RemoveParameter(lParamID);
                return;
            }

            // For example, plain object 0x2000 subindex 1 gives "16#2000:16#01". This text is used
            // to detect whether an existing parameter still refers to the same object.
            string description = "16#" + PlainObject.uiIndex.ToString("X4") + ":16#" + PlainObject.usSubIndex.ToString("X2");

            //load param
            IParameter13 parIoChannel = conToModify.HostParameterSet.GetParameter(lParamID) as IParameter13;

            if (parIoChannel != null)
            {
                // A parameter whose type, channel direction or description differs is removed and
                // created again below, not edited in place.
                if ((parIoChannel.ParamType != "std:" + this.Datatype) ||
                    (parIoChannel.ChannelType != iChannel) ||
                    ((IDataElement)parIoChannel).UserComment != description)
                {
                    conToModify.HostParameterSet.RemoveParameter(lParamID);
                    parIoChannel = null;
                }
            }

            if (parIoChannel == null)
            {
                parIoChannel = conToModify.HostParameterSet.AddParameter(lParamID, PlainObject.stName, AccessRight.ReadWrite, AccessRight.ReadWrite, iChannel, "std:" + Datatype) as IParameter13;
                //create a string ref
                IStringRef xDescriptionRef = (conToModify.HostParameterSet as IParameterSet2)?.StringTable.CreateStringRef("", "", description);
                //set descriptor Index of parameter (and finally modify the datafile)
                if (parIoChannel != null)
                {
                    parIoChannel.SetDescription(xDescriptionRef);
                    ((IDataElement)parIoChannel).UserComment = description;
                }
            }

            //calculate driver specific

            int bitOffset = BitOffsetInSRDO;
            if (parIoChannel != null)
            {
                // The channel's bit range is the plain object's range shifted by its offset in the
                // SRDO; with offset 24 and bits 0..7 it becomes 24..31.
                parIoChannel.DriverSpecific = PDOHelper.CalculateDriverSpecific(0, (ushort)(bitOffset + PlainObject.usStartbit), (ushort)(bitOffset + PlainObject.usEndbit));
            }
        }

        public void SaveToConfig(IConnector con, IDataElement PlainDataElem, IDataElement InverseDataElem)
        {
            IStringTable stringTable = (con.HostParameterSet as IParameterSet2)?.StringTable;

            PlainObject.SaveToDataElement(stringTable, PlainDataElem as IDataElement8);
            // Datatype goes only into the plain element's comment; the inverse element keeps no
            // data type.
            PlainDataElem.UserComment = this.Datatype;
            InverseObject.SaveToDataElement(stringTable, InverseDataElem as IDataElement8);
        }

        /// <summary>
        /// Looks up the object of the given mapping in the OD and asks the finder for its
        /// counterpart. The result covers the counterpart's full width, e.g. a 16-bit object gets
        /// bits 0..15. It returns null when there is no match, and also when any exception occurs,
        /// because the catch swallows it.
        /// </summary>
        private static PDOMapping GetSuitableMapping(ObjectDictionary OD, PDOMapping mapping)
        {
            PDOMapping newObject = null;

            if (mapping != null)
            {
                try
                {
                    MappingFinder finder = OD.SRDOMappingFinder;
                    ODObject plainObject = OD.GetObject((int)mapping.uiIndex, (byte)mapping.usSubIndex);
                    if (plainObject != null)
                    {
                        ODObject inverseObject = finder.GetMatchingSRDOMappingObject(plainObject);
                        if (inverseObject != null)
                        {
                            newObject = new PDOMapping();
                            newObject.stName = inverseObject.sName;
                            newObject.uiIndex = inverseObject.uiIndex;
                            newObject.usSubIndex = inverseObject.usSubIndex;
                            newObject.uiLength = inverseObject.uiBitSize;

                            //set endbit to maximum
                            newObject.usStartbit = 0;
                            newObject.usEndbit = (ushort)(inverseObject.uiBitSize - 1);
                        }
                    }
                }
                catch { }
            }

            return newObject;
        }

        /// <summary>
        /// The names cross over: the plain candidate is found from the current inverse half, and
        /// the inverse candidate from the plain half. This works because normalization gives both
        /// variants the same name.
        /// </summary>
        public PDOMapping GetSuitablePlainObject(ObjectDictionary OD)
        {
            return GetSuitableMapping(OD, InverseObject);
        }

        public PDOMapping GetSuitableInverseObject(ObjectDictionary OD)
        {
            return GetSuitableMapping(OD, PlainObject);
        }
    }
}
