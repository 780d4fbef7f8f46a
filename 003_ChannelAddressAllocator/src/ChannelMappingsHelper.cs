/*
 * Collects every IO-mapped parameter of a device, paired with the connector that hosts it.
 * Explicit connectors are read as child objects of the device stub, and non-explicit ones come
 * from the device object's own connector list. Each connector's host parameters are then kept only
 * when their channel is Input or Output.
 */
namespace ChannelAddressAllocator;

using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CodeObject;

/// <summary>
/// Implements helpers methods for retrieving and handling connector/parameter pairs.
/// </summary>
[TypeGuid("{20CFC824-9715-4CF1-8348-D3A1D26D18D1}")]
public sealed class ChannelMappingsHelper : IChannelMappingsHelper
{
    /// <inheritdoc />
    public IEnumerable<(IConnector Connector, IParameter Parameter)>
        GetIoMappingsConnectorParameterPair(
            IMetaObjectStub deviceStub)
    {
        var deviceObject = deviceStub.To<IDeviceObject>();
        var explicitConnectors = this.GetExplicitConnectors(deviceStub);
        var nonExplicitConnectors = this.GetNonExplicitConnectors(deviceObject);

        // ToList runs the query once here, so callers that enumerate the result twice do not
        // re-read the object tree.
        return explicitConnectors.Concat(nonExplicitConnectors)
            .SelectMany(this.GetConnectorParameterPair)
            .ToList();
    }

    private IEnumerable<IConnector> GetExplicitConnectors(IMetaObjectStub deviceStub)
    {
        return deviceStub.GetChildren<IExplicitConnector>()
            .ToObjects<IExplicitConnector>();
    }

    private IEnumerable<IConnector> GetNonExplicitConnectors(IDeviceObject deviceObject)
    {
        return deviceObject.Connectors.Cast<IConnector>().Where(conn => !conn.IsExplicit);
    }

    private IEnumerable<(IConnector, IParameter)> GetConnectorParameterPair(IConnector connector)
    {
        // The tuple keeps the connector alongside each parameter because a Mapping is built from
        // both.
        return connector.HostParameterSet.Cast<IParameter>()
            .Where(this.IsIoMapping)
            .Select(param => (connector, param));
    }

    private bool IsIoMapping(IParameter param)
    {
        return param.ChannelType == ChannelType.Input || param.ChannelType == ChannelType.Output;
    }
}
