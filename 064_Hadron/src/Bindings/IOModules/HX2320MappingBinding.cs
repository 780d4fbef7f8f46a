/*
 * Registers the HX2320 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// HX2200 and HX2300 carry these same mapping values; each has its own GUID.
    /// </summary>
    [DeviceBindAttribute("074B HX2320", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x01000002, 0x00000002)]
    [TypeGuidAttribute("{04637555-7ADE-46A7-989E-0296A555C32E}")]
    public sealed class HX2320MappingBinding : IOMappingAbstract
    {
    }
}
