/*
 * Builds a GSDData from a parsed GSD file and one of its modules. CreateData takes the I/O channel
 * layout and the I/O structure CRC and version from the module, then adds U parameter info only
 * when userData is given and F parameter info only when userDataF is given; the byte arrays
 * themselves are used only for their lengths. Both parameter sets are built by the same two
 * helpers: constant blocks are wrapped one to one, and referenced parameters are resolved against
 * the GSD's ExtUserPrmData table, which supplies name, type, range, default and enumeration texts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.Config;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.GSDData
{
    static class GSDDataFactory
    {
        internal static GSDData CreateData(GsdFile gsdFile, Module module, byte[] userData, byte[] userDataF)
        {
            GSDData result = new GSDData();

            // The second argument is true exactly when F parameter data was supplied.
            result.ioChannelInfo = IOConfig.GetIOChannels(module.Config, userDataF != null);
            uint crc = module.F_IO_StructureDescCRC;
            result.ioChannelInfo.ioStructureDescCRC = crc;
            result.ioChannelInfo.version = module.F_IO_StructureDescVersion;

            if (userData != null)
            {
                result.AddUParameterInfo();
                result.UParameterInfo.constParameters = CreateConstParameters(module.ExtUserPrmDataConst);
                result.UParameterInfo.refParameters = CreateRefParameters(gsdFile, module.ExtUserPrmDataRef);
                // U parameters get no description CRC; only the F set takes one from the module.
                result.UParameterInfo.parameterDescCRC = 0;
                result.UParameterInfo.parameterLength = (uint)userData.Length;
            }

            if (userDataF != null)
            {
                result.AddFParameterInfo();
                result.FParameterInfo.constParameters = CreateConstParameters(module.F_ExtUserPrmDataConst);
                result.FParameterInfo.refParameters = CreateRefParameters(gsdFile, module.F_ExtUserPrmDataRef);
                // The module's F parameter CRC is cut to its low 16 bits to fit parameterDescCRC.
                result.FParameterInfo.parameterDescCRC = (ushort)module.F_ParamDescCrc;
                result.FParameterInfo.parameterLength = (uint)userDataF.Length;
            }

            return result;
        }

        /// <summary>
        /// Returns one RefData per reference whose number is found in the GSD's ExtUserPrmData;
        /// references without a match are skipped, so the result can be shorter than the input
        /// list.
        /// </summary>
        private static System.Collections.Generic.List<IRefData> CreateRefParameters(GsdFile gsdFile, System.Collections.Generic.List<ExtUserPrmDataRef> list)
        {
            System.Collections.Generic.List<IRefData> result = new System.Collections.Generic.List<IRefData>();

            foreach (ExtUserPrmDataRef refData in list)
            {
                RefData data = new RefData();
                data.byteOffset = (uint)refData.lOffset;

                ExtUserPrmData userData;
                // The lookup key is lRefNumber cast to ushort, i.e. its low 16 bits.
                if (gsdFile.ExtUserPrmData.TryGetValue((ushort)refData.lRefNumber, out userData))
                {
                    data.name = userData.Name;
                    data.isEditable = userData.Changeable;
                    data.isVisible = userData.Visible;

                    // A bit-field type records FirstBit and LastBit; every other type is described
                    // as an integer of DataType.Size bytes with its signedness.
                    if (userData.DataType.IsBitfield)
                    {
                        BitFieldData bitfield = new BitFieldData();
                        bitfield.first = (uint)userData.DataType.FirstBit;
                        bitfield.last = (uint)userData.DataType.LastBit;
                        data.bitField = bitfield;
                    }
                    else
                    {
                        IntegerData integer = new IntegerData();
                        integer.isSigned = userData.DataType.IsSigned;
                        integer.byteSize = (uint)userData.DataType.Size;
                        data.integer = integer;
                    }

                    // A defined Range takes priority over a value list; if both Range and Values
                    // are null, range, values and rangeText all stay null.
                    if (userData.Range != null)
                    {
                        RangeData rangeData = new RangeData();
                        rangeData.min = userData.Range.Min;
                        rangeData.max = userData.Range.Max;
                        data.rangeText = userData.ValueRange;
                        data.range = rangeData;
                    }
                    else
                    {
                        List<long> enums = new List<long>();
                        if (userData.Values != null)
                        {
                            data.rangeText = userData.ValueRange;
                            foreach (long val in userData.Values)
                            {
                                enums.Add(val);
                            }
                            // The value list is copied in order, e.g. Values {0, 1, 4} gives
                            // values [0, 1, 4].
                            data.values = enums.ToArray();
                        }
                    }
                    // The default is copied whichever kind of range the parameter has.
                    data.defaultValue = userData.Default;

                    // add enumeration values
                    PrmText prmText = gsdFile.GetPrmText((ushort)userData.TextRef);
                    // Without a text table enumValues stays null; with one, entries whose text is
                    // null or empty are left out, so the array may be shorter than prmText.Values
                    // or empty.
                    if (prmText != null)
                    {
                        List<EnumValue> enumValues = new List<EnumValue>();
                        foreach (KeyValuePair<long, string> text in prmText.Values)
                        {
                            string symbol = text.Value;
                            if (!String.IsNullOrEmpty(symbol))
                            {
                                EnumValue enumValue = new EnumValue(symbol, text.Key);
                                enumValues.Add(enumValue);
                            }
                        }
                        data.enumValues = enumValues.ToArray();
                    }

                    result.Add(data);
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps each constant block with its byte offset in input order; the data array is shared
        /// with the module entry, not copied.
        /// </summary>
        private static List<IConstData> CreateConstParameters(System.Collections.Generic.List<ExtUserPrmDataConst> constDatas)
        {
            List<IConstData> result = new List<IConstData>();
            foreach (ExtUserPrmDataConst constData in constDatas)
            {
                ConstData data = new ConstData();
                data.byteOffset = (uint)constData.lOffset;
                data.data = constData.data;
                result.Add(data);
            }
            return result;
        }
    }
}
