/*
 * Registers the HX2200 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// HX2300 and HX2320 carry these same mapping values; each has its own GUID.
    /// </summary>
    [DeviceBindAttribute("074B HX2200", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x01000002, 0x00000002)]
    [TypeGuidAttribute("{B278E75F-880F-4546-8F2B-964B1A786523}")]
    public sealed class HX2200MappingBinding : IOMappingAbstract
    {
    }
}
