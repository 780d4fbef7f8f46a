/*
 * Registers the HX2300 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// HX2200 and HX2320 carry these same mapping values; each has its own GUID.
    /// </summary>
    [DeviceBindAttribute("074B HX2300", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x01000002, 0x00000002)]
    [TypeGuidAttribute("{C7EF8EB3-8779-4E46-A5D4-C508727500ED}")]
    public sealed class HX2300MappingBinding : IOMappingAbstract
    {
    }
}
