namespace Iec104.Client.ModulePages
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.DeviceRegistry;

    /// <summary>
    /// Represents a factory for create the device editors for <see cref="ControlledStationDeviceEditor"/>.
    /// </summary>
    [TypeGuid("{6c6b4a87-4711-4935-aacd-e619e073d813}")]
    public class ControlledStationDeviceEditorFactory : AbstractDeviceEditorFactory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlledStationDeviceEditorFactory"/> class.
        /// </summary>
        public ControlledStationDeviceEditorFactory()
            : base("0", typeof(ControlledStationDeviceEditor))
        {
        }
    }
}
