/*
 * Matches a device identification and finds its connector in a collection. IDeviceMatch2 adds a
 * check on a single connector, and providers expose a list of matches.
 */
namespace DeviceBinding
{
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;

    public interface IDeviceMatch
    {
        bool IsMatch(IDeviceIdentification deviceIdentification);

        IConnector FindConnector(IConnectorCollection connectorCollection);
    }

    public interface IDeviceMatch2 : IDeviceMatch
    {
        bool IsValidConnector(IConnector connector);
    }

    public interface IDeviceMatchProvider
    {
        System.Collections.Generic.IList<IDeviceMatch> DeviceMatches { get; }
    }
}
