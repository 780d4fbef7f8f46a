/*
 * One SDO entry: index, sub-index, data type and value text, plus abort and jump-to-line settings.
 * Every property is settable.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public interface ISDO
    {
        bool AbortIfError { get; set; }
        string Comment { get; set; }
        TypeClass DataType { get; set; }
        uint Index { get; set; }
        uint JumpToLine { get; set; }
        bool JumpToLineIfError { get; set; }
        string Name { get; set; }
        ushort SubIndex { get; set; }
        SDOType Type { get; set; }
        string Value { get; set; }
    }
}
