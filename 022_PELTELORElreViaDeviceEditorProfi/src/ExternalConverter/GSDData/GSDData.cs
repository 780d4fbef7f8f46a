/*
 * Read-only containers that expose converted GSD module data through getter interfaces;
 * GSDDataFactory fills them by writing their internal fields directly. GSDData is the root and
 * starts with an empty IOChannelInfo, while the U and F ParameterInfo objects stay null until
 * AddUParameterInfo or AddFParameterInfo creates them, so their getters can return null.
 * ParameterInfo groups constant byte blocks and referenced parameters, and each RefData describes
 * one referenced parameter through a bit field or an integer plus range, value list and
 * enumeration texts. Getters hand back the stored lists and arrays themselves, so a caller that
 * changes them changes this object.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.Config;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.GSDData
{
    class GSDData : IGSDData
    {
        /// <summary>
        /// Replaced by GSDDataFactory with the result of IOConfig.GetIOChannels, so the default
        /// instance only matters for objects built some other way.
        /// </summary>
        internal IOChannelInfo ioChannelInfo = new IOChannelInfo();

        internal ParameterInfo UParameterInfo;
        internal ParameterInfo FParameterInfo;

        public IIOChannelInfo GetIOChannnelInfo()
        {
            return ioChannelInfo;
        }

        public IParameterInfo GetUParameterInfo()
        {
            return UParameterInfo;
        }

        public IParameterInfo GetFParameterInfo()
        {
            return FParameterInfo;
        }

        /// <summary>
        /// Creates the object only once; a second call keeps the existing instance and everything
        /// already stored in it.
        /// </summary>
        public void AddUParameterInfo()
        {
            if (UParameterInfo == null)
            {
                UParameterInfo = new ParameterInfo();
            }
        }

        public void AddFParameterInfo()
        {
            if (FParameterInfo == null)
            {
                FParameterInfo = new ParameterInfo();
            }
        }
    }

    /// <summary>
    /// Serves both channel interfaces from one set of fields; the CRC is stored as 32 bits and is
    /// narrowed only by the 16-bit getters.
    /// </summary>
    class IOChannelInfo : IIOChannelInfo2, IIOChannelInfo
    {
        internal uint ioStructureDescCRC;
        internal uint version;
        internal uint inputBitLength;
        internal uint outputBitLength;
        internal List<IChannelData> inChannels = new List<IChannelData>();
        internal List<IChannelData> outChannels = new List<IChannelData>();

        /// <summary>
        /// Keeps only the low 16 bits, e.g. a stored 0x0001ABCD is returned as 0xABCD.
        /// </summary>
        public ushort GetIOStructureDescCRC()
        {
            return (ushort)ioStructureDescCRC;
        }

        public uint GetVersion()
        {
            return version;
        }

        public uint GetInputLength()
        {
            return inputBitLength;
        }

        public uint GetOutputLength()
        {
            return outputBitLength;
        }

        public List<IChannelData> GetInChannels()
        {
            return inChannels;
        }

        public List<IChannelData> GetOutChannels()
        {
            return outChannels;
        }

        public ushort GetIOStructureDescCRC16()
        {
            return GetIOStructureDescCRC();
        }

        public uint GetIOStructureDescCRC32()
        {
            return ioStructureDescCRC;
        }
    }

    class ParameterInfo : IParameterInfo
    {
        /// <summary>
        /// Stays 0 for U parameters; only the F parameter info gets a CRC, narrowed to 16 bits from
        /// the module's value.
        /// </summary>
        internal ushort parameterDescCRC;
        /// <summary>
        /// Set from the length in bytes of the raw parameter array the info was built for.
        /// </summary>
        internal uint parameterLength;
        internal List<IConstData> constParameters = new List<IConstData>();
        internal List<IRefData> refParameters = new List<IRefData>();

        public ushort GetParameterDescCRC()
        {
            return parameterDescCRC;
        }

        public uint GetParameterLength()
        {
            return parameterLength;
        }

        public List<IConstData> GetConstParameters()
        {
            return constParameters;
        }

        public List<IRefData> GetRefParameters()
        {
            return refParameters;
        }
    }

    /// <summary>
    /// One channel given by a bit offset and bit length, with any nested channels in subChannels.
    /// </summary>
    class ChannelData : IChannelData
    {
        internal ChannelType channelType;
        internal uint bitOffset;
        internal uint bitLength;
        internal List<IChannelData> subChannels = new List<IChannelData>();

        public ChannelType GetChannelType()
        {
            return channelType;
        }

        public uint GetOffset()
        {
            return bitOffset;
        }

        public uint GetLength()
        {
            return bitLength;
        }

        public List<IChannelData> GetSubChannels()
        {
            return subChannels;
        }
    }

    class ConstData : IConstData
    {
        internal uint byteOffset;
        /// <summary>
        /// The array is the one held by the GSD module, not a copy.
        /// </summary>
        internal byte[] data;

        public uint GetOffset()
        {
            return byteOffset;
        }

        public byte[] GetData()
        {
            return data;
        }
    }

    /// <summary>
    /// One referenced parameter at byteOffset. The factory sets exactly one of bitField or integer
    /// and at most one of range or values, and rangeText is set together with whichever of those
    /// two is present.
    /// </summary>
    class RefData : IRefData
    {
        internal uint byteOffset;
        internal string name;
        internal bool isEditable;
        internal bool isVisible;
        internal IBitField bitField;
        internal IInteger integer;
        internal IRange range;
        internal long defaultValue;
        internal long[] values;
        /// <summary>
        /// Null when the parameter has no matching text table; otherwise holds only the entries
        /// with a non-empty symbol.
        /// </summary>
        internal IEnumValue[] enumValues;
        internal string rangeText;
        
        public uint GetOffset()
        {
            return byteOffset;
        }

        public string GetName()
        {
            return name;
        }

        public bool IsEditable()
        {
            return isEditable;
        }

        public bool IsVisible()
        {
            return isVisible;
        }

        public IBitField GetBitField()
        {
            return bitField;
        }

        public IInteger GetInteger()
        {
            return integer;
        }

        public IRange GetRange()
        {
            return range;
        }

        public long GetDefault()
        {
            return defaultValue;
        }

        public long[] GetValues()
        {
            return values;
        }

        public IEnumValue[] GetEnumValues()
        {
            return enumValues;
        }

        public string GetRangeText()
        {
            return rangeText;
        }
    }

    class BitFieldData : IBitField
    {
        /// <summary>
        /// First and last bit of the field, copied from FirstBit and LastBit of the GSD data type.
        /// </summary>
        internal uint first;
        internal uint last;

        public uint GetFirst()
        {
            return first;
        }

        public uint GetLast()
        {
            return last;
        }
    }

    class IntegerData : IInteger
    {
        internal bool isSigned;
        /// <summary>
        /// Width of the integer in bytes, from the GSD data type's Size.
        /// </summary>
        internal uint byteSize;

        public bool IsSigned()
        {
            return isSigned;
        }

        public uint GetSize()
        {
            return byteSize;
        }
    }

    class RangeData : IRange
    {
        internal long min;
        internal long max;
        
        public long GetMin()
        {
            return min;
        }

        public long GetMax()
        {
            return max;
        }
    }

    class EnumValue : IEnumValue
    {
        internal string symbol;
        internal long value;

        /// <summary>
        /// Both parts are fixed here and only read afterwards through the getters.
        /// </summary>
        internal EnumValue(string symbol, long value)
        {
            this.symbol = symbol;
            this.value = value;
        }
        
        public string GetSymbol()
        {
            return symbol;
        }

        public long GetValue()
        {
            return value;
        }
    }
}
