/*
 * Registers the HX6065 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// Of the modules here, only HX6065 uses this second mapping value with the first.
    /// </summary>
    [DeviceBindAttribute("074B HX6065", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x01000002, 0x01000037)]
    [TypeGuidAttribute("{D5A85818-51C5-4D97-998E-50CD288A357C}")]
    public sealed class HX6065MappingBinding : IOMappingAbstract
    {
    }
}
