/*
 * Registers the HX6000 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// Of the modules here, only HX6000 uses this second mapping value with the first.
    /// </summary>
    [DeviceBindAttribute("074B HX6000", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x02000002, 0x00000020)]
    [TypeGuidAttribute("{429F239E-407D-4410-8E42-DC1000295E8C}")]
    public sealed class HX6000MappingBinding : IOMappingAbstract
    {
    }
}
