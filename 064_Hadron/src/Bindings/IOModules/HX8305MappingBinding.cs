namespace Hadron.Bindings.IOModules
{
    using PELTELOR.ElreVia.Core.Components;
    using DeviceBinding;
    using Evsatro.Devices.ModuleBindings;

    /// <summary>
    /// Class with the Binding of device IOModule (1E3EE2DD-506D-42A3-888A-F9557AE17A6B}).
    /// </summary>
    [TypeGuid("{1E3EE2DD-506D-42A3-888A-F9557AE17A6B}")]
    [DeviceBind("074B HX8305", "")]
    [ConnectorBind("Nexto.WHSB")]
    [IOMappingBind(0x02000002, 1)]
    public sealed class HX8305MappingBinding : IOMappingAbstract
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HX8305MappingBinding"/> class.
        /// </summary>
        public HX8305MappingBinding()
        {
        }
    }
}
