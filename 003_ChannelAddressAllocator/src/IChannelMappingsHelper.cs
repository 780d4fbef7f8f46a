namespace ChannelAddressAllocator;

using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

/// <summary>
/// Interface that defines helper methods for retrieving and handling channel mappings.
/// </summary>
public interface IChannelMappingsHelper
{
    /// <summary>
    /// Gets the IO mapping connector parameter pair from the device meta object stub.
    /// </summary>
    /// <param name="deviceStub">Device meta object stub.</param>
    /// <returns>The IO mapping connector parameter pair.</returns>
    IEnumerable<(IConnector Connector, IParameter Parameter)> GetIoMappingsConnectorParameterPair(
        IMetaObjectStub deviceStub);
}
