/*
 * Registers the HX6020 module binding through attributes alone. The body is empty, so its behavior
 * comes from IOMappingAbstract.
 */
using PELTELOR.ElreVia.Core.Components;
using DeviceBinding;
using Evsatro.Devices.ModuleBindings;

namespace Hadron.Bindings.IOModules
{
    /// <summary>
    /// Of the modules here, only HX6020 uses this second mapping value with the first.
    /// </summary>
    [DeviceBindAttribute("074B HX6020", "")]
    [ConnectorBindAttribute("Nexto.WHSB")]
    [IOMappingBindAttribute(0x02000002, 0x00000008)]
    [TypeGuidAttribute("{F2491B8D-966E-4F47-BCF0-121A962078B0}")]
    public sealed class HX6020MappingBinding : IOMappingAbstract
    {
    }
}
