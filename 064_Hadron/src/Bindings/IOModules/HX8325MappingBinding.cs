/*
 * Registers the HX8325 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// HX8300 and HX8320 carry these same mapping values; each has its own GUID.
    /// </summary>
    [DeviceBindAttribute("074B HX8325", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x02000002, 0x00000001)]
    [TypeGuidAttribute("{1869DECA-E299-4696-9BED-4AA379D60B6E}")]
    public sealed class HX8325MappingBinding : IOMappingAbstract
    {
    }
}
