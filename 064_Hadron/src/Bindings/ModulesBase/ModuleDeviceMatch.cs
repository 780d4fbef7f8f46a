/*
 * Selects the devices and connector for the module data binding: IsMatch passes the identification
 * to the Looks.Module device check, and FindConnector picks a connector through a
 * ConnectorBindAttribute built for the "Nexto.WHSB" connector name.
 */
namespace Hadron.Bindings.ModulesBase
{
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using DeviceBinding;

    internal class ModuleDeviceMatch : IDeviceMatch
    {
        private readonly ConnectorBindAttribute connectorBind;

        public ModuleDeviceMatch()
        {
            this.connectorBind = new ConnectorBindAttribute("Nexto.WHSB");
        }

        public IConnector FindConnector(IConnectorCollection connectorCollection)
        {
            return this.connectorBind.FindConnector(connectorCollection);
        }

        public bool IsMatch(IDeviceIdentification deviceIdentification)
        {
            return Hadron.AP.NextoVickie.Looks.Module.IsDevice(deviceIdentification);
        }
    }
}
