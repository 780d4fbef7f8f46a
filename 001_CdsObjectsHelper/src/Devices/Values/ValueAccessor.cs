/*
 * Gives id-based access to connector parameters and their data elements. Each call first gets a
 * connector from the provider, then hands it to the parameter helper to look up, navigate, read or
 * write. Reads ask for a read-only connector and writes for a modifiable one. A missing connector
 * flows on as null, and the helper treats it as not found.
 */
namespace CdsObjectsHelper.Devices.Values
{
    using PELTELOR.ElreVia.DeviceObject;
    using CdsObjectsHelper.Devices;
    using CommunityToolkit.Diagnostics;

    internal class ValueAccessor : IValueAccessor
    {
        private readonly IConnectorProvider connectorProvider;
        private readonly IParameterHelper parameterHelper;

        public ValueAccessor(IConnectorProvider connectorProvider, IParameterHelper parameterHelper)
        {
            Guard.IsNotNull(connectorProvider, nameof(connectorProvider));
            Guard.IsNotNull(parameterHelper, nameof(parameterHelper));

            this.connectorProvider = connectorProvider;
            this.parameterHelper = parameterHelper;
        }

        public IConnector GetConnector(int connectorId, bool modifiable = false)
        {
            // Negative ids return null without calling the provider. GetParameter and
            // GetDataElement then give null, and GetValue gives null.
            if (connectorId < 0)
            {
                return null;
            }

            return this.connectorProvider.GetConnector(connectorId, modifiable);
        }

        public IParameter GetParameter(int connectorId, long parameterId, bool modifiable = false)
        {
            var connector = this.GetConnector(connectorId, modifiable);
            return this.parameterHelper.GetParameter(connector, parameterId);
        }

        public IDataElement GetDataElement(int connectorId, long parameterId, string subElementPath, bool modifiable = false)
        {
            var connector = this.GetConnector(connectorId, modifiable);
            // subElementPath uses / between names. An empty path returns the parameter itself.
            return this.parameterHelper.GetDataElement(connector, parameterId, subElementPath);
        }

        public string GetValue(int connectorId, long parameterId, string subElementPath)
        {
            var connector = this.GetConnector(connectorId, false);
            // The null default means a missing connector, parameter or element comes back as null.
            // ValueHandler relies on this to tell not found apart from a stored value.
            return this.parameterHelper.GetValue(connector, parameterId, subElementPath, null);
        }

        public bool TrySetValue(string newValue, int connectorId, long parameterId, string subElementPath)
        {
            // Writes always ask for a modifiable connector; a device description cannot give one,
            // which is reported as a failed write.
            IConnector connector;
            try
            {
                connector = this.GetConnector(connectorId, true);
            }
            catch (System.InvalidOperationException)
            {
                return false;
            }

            return this.parameterHelper.TrySetValue(newValue, connector, parameterId, subElementPath);
        }
    }
}
