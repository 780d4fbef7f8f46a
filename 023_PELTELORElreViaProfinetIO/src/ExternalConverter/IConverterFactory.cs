using System.Collections.Generic;

namespace PELTELOR.ElreVia.ProfinetIO.ExternalConverter
{
    /// <summary>
    /// Creates converters that add the data of other plug-ins to imported PROFINET devices.
    /// </summary>
    public interface IConverterFactory
    {
        ISubmoduleConverter GetSubmoduleConverter();

        ISafeSubmoduleConverter GetSafeSubmoduleConverter();
    }

    /// <summary>
    /// Builds the description of a logical device for one submodule of an imported GSDML file;
    /// gives back the order id and the files it wrote, by file key.
    /// </summary>
    public interface ISubmoduleConverter
    {
        IIoData IoData { get; }

        string GenerateDevice(string fileName, string label, string submoduleId, out Dictionary<string, string> fileRefs);
    }

    /// <summary>
    /// A converter for a PROFIsafe submodule, which also gets the F-parameters.
    /// </summary>
    public interface ISafeSubmoduleConverter : ISubmoduleConverter
    {
        IFParameterRecordData FParamRecordData { get; }
    }

    public interface ISafeSubmoduleConverter2 : ISafeSubmoduleConverter
    {
        bool WdTime2Supported { get; }
    }

    public interface ISafeSubmoduleConverter3 : ISafeSubmoduleConverter2
    {
        bool CalcV26FParCRC { get; set; }
    }

    /// <summary>
    /// The I/O data of a submodule: its data items by direction and the CRC and version of its
    /// safety I/O structure.
    /// </summary>
    public interface IIoData
    {
        uint IoStructureDescCRC { get; set; }

        byte IoStructureDescVersion { get; set; }

        List<IoDataItem> Inputs { get; }

        List<IoDataItem> Outputs { get; }
    }

    /// <summary>
    /// One data item of a submodule's I/O data: its name and data type.
    /// </summary>
    public class IoDataItem
    {
        public string Name { get; set; }

        public string DataType { get; set; }
    }

    /// <summary>
    /// The F-parameter record of a PROFIsafe submodule: its CRC, whether it has an iPar CRC and
    /// the default values of its F-parameters by name.
    /// </summary>
    public interface IFParameterRecordData
    {
        uint ParamDescCRC { get; set; }

        bool iParCRCSpecified { get; set; }

        Dictionary<string, string> Values { get; }
    }

    public interface IFParameterRecordData2 : IFParameterRecordData
    {
        ICollection<string> SupportedParameters { get; }
    }
}
