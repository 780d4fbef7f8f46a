/*
 * Keeps the Modbus I/O parameters of a connector's host parameter set in step with the configured
 * sizes. Register areas are WORD arrays and coil or discrete-input areas are BYTE arrays. When a
 * size or direction no longer matches, the existing parameter's mappings and descriptions are
 * captured, the parameter is removed and rebuilt under the same ID, and the captured values are
 * copied back as far as the new element count allows. Bit areas also set each bit element's
 * visibility, so only the configured number of bits is shown to the user.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
    static class IOParameterUtil2
    {
        /// <summary>
        /// Fixed parameter IDs within the host parameter set. Each Adjust method looks its
        /// parameter up, removes it and re-adds it under the same ID.
        /// </summary>
        internal const int inputID = 1000;
        internal const int outputID = 2000;
        internal const int coilID = 3000;
        internal const int discreteInputsID = 4000;

        /// <summary>
        /// Creates the input register parameter if it is missing. It rebuilds the parameter when
        /// the register count differs or the direction flag has changed. A bidirectional area is an
        /// output channel and a plain one is an input channel, which is why both channel types are
        /// checked.
        /// </summary>
        internal static void AdjustInputSize(IConnector con, UInt16 inputSize, bool bidirectional)
        {
            IParameterSet2 pset = con.HostParameterSet as IParameterSet2;
            IParameter ioInputParam = pset.GetParameter(inputID);
            if (ioInputParam == null)
            {
                CreateInputParameter(inputSize, pset, bidirectional);
            }
            else if (ioInputParam.GetBitSize()/16 != inputSize || (ioInputParam.ChannelType==ChannelType.input && bidirectional) ||
                (ioInputParam.ChannelType == ChannelType.output && !bidirectional))
            {
                // Snapshot taken before RemoveParameter, so mappings and descriptions can be
                // copied onto the new parameter. For example, 160 bits divided by 16 gives 10
                // registers; a requested size of 12 forces this rebuild.
                RegisterIOMapping mapping=GetRegisterMapping(ioInputParam);
                pset.RemoveParameter(inputID);
                ioInputParam=CreateInputParameter(inputSize, pset,bidirectional);
                ApplyMapping(ioInputParam,pset, mapping);
            }
        }
        /// <summary>
        /// Same flow as AdjustInputSize, but output registers have no bidirectional form, so only
        /// the register count (bit size divided by 16) is compared.
        /// </summary>
        internal static void AdjustOutputSize(IConnector con, UInt16 outputSize)
        {
            IParameterSet2 pset = con.HostParameterSet as IParameterSet2;
            IParameter ioOutputParam = pset.GetParameter(outputID);
            if (ioOutputParam == null)
            {
                CreateOutputParameter(outputSize, pset);
            }
            else if (ioOutputParam.GetBitSize()/16 != outputSize)
            {
                RegisterIOMapping mapping = GetRegisterMapping(ioOutputParam);
                pset.RemoveParameter(outputID);
                ioOutputParam = CreateOutputParameter(outputSize, pset);
                ApplyMapping(ioOutputParam,pset, mapping);
            }
        }

        /// <summary>
        /// A coil parameter or a discrete-input parameter is chosen by the coil flag. Its byte
        /// count is the bit count rounded up to whole bytes.
        /// </summary>
        internal static void AdjustBitSize(IConnector con, UInt16 bitSize, bool coil,bool bidirectional)
        {
            IParameterSet2 pset = con.HostParameterSet as IParameterSet2;
            int ID = coil ? coilID : discreteInputsID;
            IParameter ioBitParam = pset.GetParameter(ID);
            // A bit count of zero removes the area entirely and skips all visibility work.
            if(bitSize==0)
            {
                pset.RemoveParameter(ID);
                return;
            }
            if (ioBitParam == null)
            {
                ioBitParam=CreateBitParameter(pset, ID, bitSize, coil,bidirectional);
                ShowUsedBits(ioBitParam, bitSize);
                HideUnusedBits(ioBitParam, bitSize);
            }
            else
            {
                long bits=ioBitParam.GetBitSize();
                // Expected channel type, matching what CreateBitParameter builds. Coils without
                // the bidirectional flag are input; discrete inputs and bidirectional areas are
                // output.
                ChannelType chType = ChannelType.input;
                if (bidirectional || !coil)
                {
                    chType = ChannelType.output;
                }
                // The parameter is rebuilt only when the byte count or the channel type changes.
                // Example: going from 10 to 12 bits keeps (12+7)/8 = 2 bytes, so nothing is
                // rebuilt, but the visibility calls below still run.
                if (bits / 8 != (bitSize + 7) / 8 || ioBitParam.ChannelType!=chType)
                {
                    BitAreaIOMapping mapping = GetBitAreaMapping(ioBitParam);
                    pset.RemoveParameter(ID);
                    ioBitParam=CreateBitParameter(pset, ID, bitSize,coil,bidirectional);
                    ApplyBitAreaMapping(ioBitParam, pset, mapping);
                }
                // These run whether or not the parameter was rebuilt, because the visible bit
                // count can change inside the same byte count.
                ShowUsedBits(ioBitParam, bitSize);
                HideUnusedBits(ioBitParam, bitSize);
            }
        }

        /// <summary>
        /// Bit idx lives in byte element idx/8 at position idx%8. Elements that are not byte
        /// elements with sub-elements, or not IDataElement8, are skipped.
        /// </summary>
        private static void ShowUsedBits(IParameter param,int len)
        {
            for(int idx=0;idx<len;idx++)
            {
                IDataElement4 byteElem = param.SubElements[idx/8] as IDataElement4;
                if(byteElem!=null && byteElem.HasSubElements)
                {
                    IDataElement8 bitElem=byteElem.SubElements[idx%8] as IDataElement8;
                    if(bitElem!=null)
                    {
                        bitElem.SetAccessRight(false, AccessRight.user);
                    }
                }
            }
        }

        private static void HideUnusedBits(IParameter param,int len)
        {
            // Hides the padding bits of the last byte. For 10 bits, byteCnt is 2, so bits 10 to 15
            // become not visible.
            int byteCnt=(len + 7) / 8;
            for (int idx = len; idx < byteCnt * 8; idx++)
            {
                IDataElement4 byteElem = param.SubElements[idx / 8] as IDataElement4;
                if (byteElem != null && byteElem.HasSubElements)
                {
                    IDataElement8 bitElem = byteElem.SubElements[idx % 8] as IDataElement8;
                    if (bitElem != null)
                    {
                        bitElem.SetAccessRight(false, AccessRight.notvisible);
                    }
                }
            }
        }

        internal static IParameter CreateInputParameter(UInt16 inputSize, IParameterSet2 pset,bool bidirectional)
        {
            IStringRef name = pset.StringTable.CreateStringRef("", "", Strings.InputChannels);
            IStringRef desc = pset.StringTable.CreateStringRef("", "", "");
            // The array's upper bound is size minus one. For example, 8 registers gives
            // ARRAY[0..7] OF WORD.
            string iecName = string.Format("std:ARRAY[0..{0}] OF WORD", inputSize - 1);
            // A bidirectional area is added as an output channel. The BidirectionalOutput flag is
            // set only when the parameter supports IParameter21.
            if (bidirectional)
            {
                IParameter ioInputParam = pset.AddParameter(inputID, name, desc,
                    AccessRight.user, AccessRight.user, ChannelType.output,
                    iecName, null);
                if (ioInputParam is IParameter21)
                {
                    (ioInputParam as IParameter21).BidirectionalOutput = true;
                }
                return ioInputParam;
            }
            else
            {
                return pset.AddParameter(inputID, name, desc,
                        AccessRight.user, AccessRight.user, ChannelType.input,
                        iecName,null);
            }
        }

        static IParameter CreateBitParameter(IParameterSet2 pset,int ID, UInt16 bitSize, bool coil,bool bidirectional)
        {
            IStringRef name = null;
            if (coil)
            {
                name= pset.StringTable.CreateStringRef("", "", Strings.Coils);
            }
            else
            {
                name= pset.StringTable.CreateStringRef("", "", Strings.DiscreteInputs);
            }
            IStringRef desc = pset.StringTable.CreateStringRef("", "", "");
            // Rounds the bits up to whole bytes. For example, 10 bits gives (10+7)/8 - 1 = 1, so
            // ARRAY[0..1] OF BYTE.
            string iecName = string.Format("std:ARRAY[0..{0}] OF BYTE", (bitSize + 7) / 8 - 1);
            if (bidirectional)
            {
                IParameter ioBitParam = pset.AddParameter(ID, name, desc,
                    AccessRight.user, AccessRight.user, ChannelType.output,
                    iecName, null);
                if (ioBitParam is IParameter21)
                {
                    (ioBitParam as IParameter21).BidirectionalOutput = true;
                }
                return ioBitParam;
            }
            else
            {
                if (coil)
                {
                    return pset.AddParameter(ID, name, desc,
                        AccessRight.user, AccessRight.user, ChannelType.input,
                        iecName,null);
                }
                else
                {
                    return pset.AddParameter(ID, name, desc,
                        AccessRight.user, AccessRight.user, ChannelType.output,
                        iecName,null);
                }
            }
        }

        internal static IParameter CreateOutputParameter(UInt16 outputSize, IParameterSet2 pset)
        {
            IStringRef name = pset.StringTable.CreateStringRef("", "", Strings.OutputChannels);
            IStringRef desc = pset.StringTable.CreateStringRef("", "", "");

            string iecName = string.Format("std:ARRAY[0..{0}] OF WORD", outputSize - 1);
            return pset.AddParameter(outputID, name, desc,
                AccessRight.user, AccessRight.user, ChannelType.output,
                iecName,null);
        }
        /// <summary>
        /// Only IDataElement4 elements can take a description. A null or empty text is stored as an
        /// empty string reference.
        /// </summary>
        private static void ApplyDescription(IDataElement dataElement, IStringTable stringtable, string desc)
        {
            if (dataElement is IDataElement4)
            {
                IDataElement4 dataElemVar = dataElement as IDataElement4;
                IStringRef stringRefDesc = (string.IsNullOrEmpty(desc)) ? stringtable.CreateStringRef("", "", string.Empty) : stringtable.CreateStringRef("", "", desc);
                dataElemVar.SetDescription(stringRefDesc);
            }
        }

        /// <summary>
        /// Copies a RegisterIOMapping snapshot onto a freshly created register parameter. The loop
        /// runs over the smaller of the old and new register counts: shrinking from 10 to 4
        /// restores registers 0 to 3, and growing from 4 to 10 leaves registers 4 to 9 at their
        /// defaults. Each register is assumed to have 16 bit sub-elements, the same layout
        /// GetRegisterMapping read.
        /// </summary>
        internal static void ApplyMapping(IParameter ioParam, IParameterSet2 pset, RegisterIOMapping mapping)
        {
            ApplyIOMapping(ioParam, mapping.mapping);
            ApplyDescription(ioParam, pset.StringTable, mapping.desc);
            int cnt=(mapping.registerCount>ioParam.SubElements.Count)?ioParam.SubElements.Count:mapping.registerCount;
            for (int idx = 0; idx < cnt; idx++)
            {
                ApplyIOMapping(ioParam.SubElements[idx], mapping.registerMapping[idx]);
                ApplyDescription(ioParam.SubElements[idx], pset.StringTable, mapping.registerDesc[idx]);
                for (int bit = 0; bit < 16; bit++)
                {
                    ApplyIOMapping(ioParam.SubElements[idx].SubElements[bit], mapping.bitMapping[idx, bit]);
                    ApplyDescription(ioParam.SubElements[idx].SubElements[bit], pset.StringTable, mapping.bitDesc[idx,bit]);
                }
            }
        }

        /// <summary>
        /// Bit-area counterpart of ApplyMapping. It works with bytes of 8 bits and is bounded by
        /// the smaller of the old and new byte counts.
        /// </summary>
        internal static void ApplyBitAreaMapping(IParameter ioParam, IParameterSet2 pset, BitAreaIOMapping mapping)
        {
            ApplyIOMapping(ioParam, mapping.mapping);
            ApplyDescription(ioParam, pset.StringTable, mapping.desc);
            int cnt = (mapping.byteCount > ioParam.SubElements.Count) ? ioParam.SubElements.Count : mapping.byteCount;
            for (int idx = 0; idx < cnt; idx++)
            {
                ApplyIOMapping(ioParam.SubElements[idx], mapping.byteMapping[idx]);
                ApplyDescription(ioParam.SubElements[idx], pset.StringTable, mapping.byteDesc[idx]);
                for (int bit = 0; bit < 8; bit++)
                {
                    ApplyIOMapping(ioParam.SubElements[idx].SubElements[bit], mapping.bitMapping[idx, bit]);
                    ApplyDescription(ioParam.SubElements[idx].SubElements[bit], pset.StringTable, mapping.bitDesc[idx, bit]);
                }
            }
        }

        /// <summary>
        /// A null mapping leaves the element untouched. A manual address is copied as is. With
        /// automatic addressing, only the first variable mapping is copied, and only onto
        /// IDataElement6 elements that are not hidden at the time of the call.
        /// </summary>
        internal static void ApplyIOMapping(IDataElement dataElement, IIoMapping mapping)
        {
            if (mapping != null)
            {
                dataElement.IoMapping.AutomaticIecAddress = mapping.AutomaticIecAddress;
                if (mapping.AutomaticIecAddress)
                {
                    if (mapping.VariableMappings.Count > 0)
                    {
                        // In AdjustBitSize this check sees the visibility the new parameter was
                        // created with, because ApplyBitAreaMapping runs before ShowUsedBits and
                        // HideUnusedBits.
                        if (dataElement is IDataElement6 && (dataElement as IDataElement6).GetAccessRight(false) != AccessRight.notvisible)
                        {
                            dataElement.IoMapping.VariableMappings.AddMapping(mapping.VariableMappings[0].Variable, mapping.VariableMappings[0].CreateVariable);
                        }
                    }
                }
                else
                {
                    dataElement.IoMapping.IecAddress = mapping.IecAddress;
                }
            }
        }
        /// <summary>
        /// Records the parameter's mapping and description, and those of each register and its 16
        /// bits. The objects are captured by reference, indexed as [register, bit].
        /// </summary>
        private static RegisterIOMapping GetRegisterMapping(IParameter ioParam)
        {
            RegisterIOMapping rv=new RegisterIOMapping();
            rv.mapping = ioParam.IoMapping;
            rv.registerCount = ioParam.SubElements.Count;
            rv.registerMapping = new IIoMapping[rv.registerCount];
            rv.bitMapping = new IIoMapping[rv.registerCount, 16];
            rv.desc = ioParam.Description;
            rv.registerDesc = new string[rv.registerCount];
            rv.bitDesc = new string[rv.registerCount, 16];
            for (int idx = 0; idx < rv.registerCount; idx++)
            {
                rv.registerMapping[idx] = ioParam.SubElements[idx].IoMapping;
                rv.registerDesc[idx] = ioParam.SubElements[idx].Description;
                for (int bit = 0; bit < 16; bit++)
                {
                    rv.bitMapping[idx,bit] = ioParam.SubElements[idx].SubElements[bit].IoMapping;
                    rv.bitDesc[idx, bit] = ioParam.SubElements[idx].SubElements[bit].Description;
                }
            }

            return rv;
        }

        /// <summary>
        /// Same snapshot as GetRegisterMapping, but taken per byte with 8 bits each, indexed as
        /// [byte, bit].
        /// </summary>
        private static BitAreaIOMapping GetBitAreaMapping(IParameter ioParam)
        {
            BitAreaIOMapping rv=new BitAreaIOMapping();
            rv.mapping = ioParam.IoMapping;
            rv.byteCount = ioParam.SubElements.Count;
            rv.byteMapping = new IIoMapping[rv.byteCount];
            rv.bitMapping = new IIoMapping[rv.byteCount, 8];
            rv.desc = ioParam.Description;
            rv.byteDesc= new string[rv.byteCount];
            rv.bitDesc = new string[rv.byteCount,8];
            for (int idx = 0; idx < rv.byteCount; idx++)
            {
                rv.byteMapping[idx] = ioParam.SubElements[idx].IoMapping;
                rv.byteDesc[idx] = ioParam.SubElements[idx].Description;
                for (int bit = 0; bit < 8; bit++)
                {
                    rv.bitMapping[idx,bit] = ioParam.SubElements[idx].SubElements[bit].IoMapping;
                    rv.bitDesc[idx, bit] = ioParam.SubElements[idx].SubElements[bit].Description;
                }
            }

            return rv;
        }
    }

    /// <summary>
    /// Holds what GetRegisterMapping read from a register parameter. Every array has registerCount
    /// rows, and the bit arrays have 16 columns.
    /// </summary>
    class RegisterIOMapping
    {
        internal int registerCount;
        internal IIoMapping mapping;
        internal IIoMapping[] registerMapping;
        internal IIoMapping[,] bitMapping;
        internal string desc;
        internal string[] registerDesc;
        internal string[,] bitDesc;
    }

    /// <summary>
    /// Holds what GetBitAreaMapping read from a bit parameter. Every array has byteCount rows, and
    /// the bit arrays have 8 columns.
    /// </summary>
    class BitAreaIOMapping
    {
        internal int byteCount;
        internal IIoMapping mapping;
        internal IIoMapping[] byteMapping;
        internal IIoMapping[,] bitMapping;
        internal string desc;
        internal string[] byteDesc;
        internal string[,] bitDesc;
    }

}
