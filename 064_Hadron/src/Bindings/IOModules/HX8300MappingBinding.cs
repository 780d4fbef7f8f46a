/*
 * Registers the HX8300 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// HX8320 and HX8325 carry these same mapping values; each has its own GUID.
    /// </summary>
    [DeviceBindAttribute("074B HX8300", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x02000002, 0x00000001)]
    [TypeGuidAttribute("{C03F2F2B-B9D6-4844-9034-08D62C6ECE2F}")]
    public sealed class HX8300MappingBinding : IOMappingAbstract
    {
    }
}
