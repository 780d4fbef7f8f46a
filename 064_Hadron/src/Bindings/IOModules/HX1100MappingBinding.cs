/*
 * Registers the HX1100 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// Same mapping values as HX1120; only the device name and type GUID differ.
    /// </summary>
    [DeviceBindAttribute("074B HX1100", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x02000002, 0x00000004)]
    [TypeGuidAttribute("{A8B4C6F6-999C-4CB3-971A-1C81DB7438C3}")]
    public sealed class HX1100MappingBinding : IOMappingAbstract
    {
    }
}
