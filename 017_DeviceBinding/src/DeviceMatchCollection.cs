/*
 * Combines several device matches into one IDeviceMatch2, answering each query with the first
 * inner match that succeeds, in the order given. The empty constructor yields a collection where
 * FindConnector returns null and IsMatch and IsValidConnector return false.
 */
namespace DeviceBinding
{
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using NetExtensions;
    using System.Collections.Generic;
    using System.Linq;

    internal class DeviceMatchCollection : IDeviceMatch2
    {
        private readonly IList<IDeviceMatch> deviceMatches;

        public DeviceMatchCollection()
        {
            this.deviceMatches = System.Array.Empty<IDeviceMatch>();
        }

        public DeviceMatchCollection(IEnumerable<IDeviceMatch> deviceMatches)
        {
            Contracts.RequireArgNotNull(deviceMatches, nameof(deviceMatches));

            this.deviceMatches = deviceMatches.ToReadOnlyCollection();
        }

        /// <summary>
        /// Returns the first non-null connector; later matches are not asked once one succeeds.
        /// </summary>
        public IConnector FindConnector(IConnectorCollection connectorCollection)
        {
            foreach (IDeviceMatch dm in this.deviceMatches)
            {
                IConnector connector = dm.FindConnector(connectorCollection);

                if (connector != null)
                {
                    return connector;
                }
            }

            return null;
        }

        public bool IsMatch(IDeviceIdentification deviceIdentification)
        {
            return this.GetDeviceMatchOrNull(deviceIdentification) != null;
        }

        public bool IsValidConnector(IConnector connector)
        {
            // Only inner matches that implement IDeviceMatch2 are consulted; a plain IDeviceMatch
            // never validates a connector. For [plain, m2 accepting the connector] the result is
            // true, for [plain] it is false.
            IList<IDeviceMatch2> deviceMatches2 =
                this.deviceMatches
                .OfType<IDeviceMatch2>()
                .ToList();

            foreach (IDeviceMatch2 dm in deviceMatches2)
            {
                if (dm.IsValidConnector(connector))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first match in list order, so earlier entries take precedence when several
        /// accept the same identification.
        /// </summary>
        private IDeviceMatch GetDeviceMatchOrNull(IDeviceIdentification deviceIdentification)
        {
            foreach (IDeviceMatch dm in this.deviceMatches)
            {
                if (dm.IsMatch(deviceIdentification))
                {
                    return dm;
                }
            }

            return null;
        }
    }
}
