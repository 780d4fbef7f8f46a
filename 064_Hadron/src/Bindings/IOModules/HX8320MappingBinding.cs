/*
 * Registers the HX8320 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// HX8300 and HX8325 carry these same mapping values; each has its own GUID.
    /// </summary>
    [DeviceBindAttribute("074B HX8320", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x02000002, 0x00000001)]
    [TypeGuidAttribute("{5B621D5A-F9CA-46D4-BCA6-9554EBC8708C}")]
    public sealed class HX8320MappingBinding : IOMappingAbstract
    {
    }
}
