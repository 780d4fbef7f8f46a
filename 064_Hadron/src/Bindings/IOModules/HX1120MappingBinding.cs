/*
 * Registers the HX1120 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// Same mapping values as HX1100; only the device name and type GUID differ.
    /// </summary>
    [DeviceBindAttribute("074B HX1120", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x02000002, 0x00000004)]
    [TypeGuidAttribute("{1CCA78BC-2CCC-4BFF-9E1C-BCD77CCA3E08}")]
    public sealed class HX1120MappingBinding : IOMappingAbstract
    {
    }
}
