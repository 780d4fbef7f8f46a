/*
 * Defines the contract between the Profibus device editor and a pluggable external converter. The
 * editor passes GenerateDevice one module's identity and an IGSDData, and gets its generated files
 * back through fileMap. IGSDData gives the module's I/O channel description and two parameter
 * descriptions. Each parameter description splits into constant byte blocks and referenced, named
 * values, and the referenced values can carry a bit field, an integer type, a range or enumerated
 * values.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.GSDData;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter
{
    /// <summary>
    /// A converter that builds further device description files for a module of an imported GSD
    /// file (e.g. a fail-safe description); it is handed the module's data and gives back the
    /// files it wrote, by file key.
    /// </summary>
    public interface IExternalConverter
    {
        /// <summary>
        /// fileMap is an out parameter, so every implementation must assign it before returning
        /// normally; if the call throws, the caller gets no map.
        /// </summary>
        void GenerateDevice(string fileName, string moduleName, string moduleId, IGSDData data, out Dictionary<string, string> fileMap);

        void CleanUp();
    }

    /// <summary>What an external converter gets of one module.</summary>
    public interface IGSDData
    {
        IIOChannelInfo GetIOChannnelInfo();

        IParameterInfo GetUParameterInfo();

        IParameterInfo GetFParameterInfo();
    }

    public interface IIOChannelInfo
    {
        ushort GetIOStructureDescCRC();

        uint GetVersion();

        uint GetInputLength();

        uint GetOutputLength();

        List<IChannelData> GetInChannels();

        List<IChannelData> GetOutChannels();
    }

    /// <summary>
    /// Because this interface only extends IIOChannelInfo, a caller holding the base interface has
    /// to test for it before asking for the separate 16-bit and 32-bit CRCs.
    /// </summary>
    public interface IIOChannelInfo2 : IIOChannelInfo
    {
        ushort GetIOStructureDescCRC16();

        uint GetIOStructureDescCRC32();
    }

    public interface IParameterInfo
    {
        ushort GetParameterDescCRC();

        uint GetParameterLength();

        List<IConstData> GetConstParameters();

        List<IRefData> GetRefParameters();
    }

    public interface IChannelData
    {
        ChannelType GetChannelType();

        /// <summary>
        /// For channels built by IOConfig, offset and length are in bits and each direction is
        /// numbered on its own: the configuration bytes 0x10, 0x21 give an input channel at 0 of
        /// length 8 and an output channel at 0 of length 16.
        /// </summary>
        uint GetOffset();

        uint GetLength();

        List<IChannelData> GetSubChannels();
    }

    public interface IConstData
    {
        uint GetOffset();

        byte[] GetData();
    }

    public interface IRefData
    {
        uint GetOffset();

        string GetName();

        bool IsEditable();

        bool IsVisible();

        IBitField GetBitField();

        IInteger GetInteger();

        IRange GetRange();

        long GetDefault();

        long[] GetValues();

        IEnumValue[] GetEnumValues();

        string GetRangeText();
    }

    public interface IBitField
    {
        uint GetFirst();

        uint GetLast();
    }

    public interface IInteger
    {
        bool IsSigned();

        uint GetSize();
    }

    public interface IRange
    {
        long GetMin();

        long GetMax();
    }

    public interface IEnumValue
    {
        string GetSymbol();

        long GetValue();
    }
}
