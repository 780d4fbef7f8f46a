namespace CodeBase.Extensions
{
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>Finds the Ethernet connectors of a device tree.</summary>
    public static class EthConnectorExtension
    {
        /// <summary>Device type of an Ethernet connector.</summary>
        public const int EthConnectorDeviceType = 60000;

        /// <summary>
        /// Returns the Ethernet connectors below the stub, searched depth first; the children of a
        /// connector are not searched.
        /// </summary>
        /// <param name="referenceStub">The device stub to search under.</param>
        /// <returns>The Ethernet connector stubs.</returns>
        public static IEnumerable<IMetaObjectStub> GetEthConnectorsFrom(this IMetaObjectStub referenceStub)
        {
            foreach (var child in referenceStub.GetChildren().Where(child => child != null))
            {
                if (DeviceHelper.GetDeviceIdentification(child)?.Type == EthConnectorDeviceType)
                {
                    yield return child;
                }
                else
                {
                    foreach (var connector in child.GetEthConnectorsFrom())
                    {
                        yield return connector;
                    }
                }
            }
        }
    }
}
