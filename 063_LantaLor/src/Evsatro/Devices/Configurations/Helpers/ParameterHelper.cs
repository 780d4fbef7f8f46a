namespace Evsatro.Devices.Configurations.Helpers
{
    using System.Linq;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase.Objects;

    /// <summary>
    /// Reads and writes the parameters of the devices' connectors.
    /// </summary>
    public static class ParameterHelper
    {
        /// <summary>
        /// Gets a parameter of the connector's host parameter set.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="connector">The connector, or null.</param>
        /// <returns>The parameter, or null.</returns>
        public static IParameter8 GetConnectorParameter(long parameterId, IConnector connector)
        {
            return CodeBase.Helper.ParameterHelper.GetConnectorParameter(parameterId, connector);
        }

        /// <summary>
        /// Gets a parameter of the device's connector of the given module type.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="device">The device, or null.</param>
        /// <param name="connectorModuleType">The module type of the connector.</param>
        /// <returns>The parameter, or null.</returns>
        public static IParameter8 GetParameter(long parameterId, IDeviceObject device, int connectorModuleType)
        {
            IConnector connector = device?.Connectors?.OfType<IConnector>().FirstOrDefault(c => c.ModuleType == connectorModuleType);
            return GetConnectorParameter(parameterId, connector);
        }

        /// <summary>
        /// Tells whether a data element is hidden, that is, it grants no offline access.
        /// </summary>
        /// <param name="dataElement">The data element, or null.</param>
        /// <returns>true if the element is hidden; otherwise false.</returns>
        public static bool IsHidden(IDataElement dataElement)
        {
            return dataElement is IDataElement6 element && element.GetAccessRight(false) == AccessRight.None;
        }

        /// <summary>
        /// Gets the device's own connector: its first connector that is not an explicit one (an
        /// explicit connector is a port of its own).
        /// </summary>
        /// <param name="device">The device, or null.</param>
        /// <returns>The connector, or null.</returns>
        public static IConnector GetMasterToolConnector(IDeviceObject device)
        {
            return device?.Connectors?.OfType<IConnector>().FirstOrDefault(connector => !connector.IsExplicit);
        }

        /// <summary>
        /// Writes a value to the parameter (or to its sub-element) of the device the editor holds.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="editor">The editor of the device.</param>
        /// <param name="parameter">The parameter, as read from the device.</param>
        /// <param name="subElementName">The sub-element, or null for the parameter itself.</param>
        public static void SetParameter(string value, DeviceEditor editor, IParameter8 parameter, string subElementName)
        {
            IConnector connector = editor.GetDeviceToModify().Connectors.OfType<IConnector>().FirstOrDefault(candidate => candidate.HostParameterSet != null && candidate.HostParameterSet.GetParameter(parameter.Id) != null);

            if (connector != null)
            {
                editor[connector.ConnectorId, parameter.Id, subElementName] = value;
            }
        }
    }
}
