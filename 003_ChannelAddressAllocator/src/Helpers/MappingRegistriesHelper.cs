/*
 * Builds one mapping registry per matching PLC, holding the manual IEC addresses already in use.
 * The first affected device serves only as a way in to enumerate all PLCs. Each PLC that passes
 * the target predicate gets a finder of its own and its devices are scanned, with affected devices
 * skipped so their current addresses are not counted as occupied.
 */
namespace ChannelAddressAllocator.Helpers;

using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Objects;

/// <summary>
/// Helper class that fills <see cref="MappingRegistries"/> with information.
/// </summary>
[TypeGuid("{4E2910BC-756F-4928-9788-D35CC52E0387}")]
public sealed class MappingRegistriesHelper : IMappingRegistriesHelper
{
    private readonly IFinderFactory finderFactory;
    private readonly IChannelMappingsHelper channelMappingsHelper;
    /// <summary>
    /// Predicate that decides which PLC devices get a registry; the parameterless constructor
    /// checks them against the target device test.
    /// </summary>
    private readonly Func<IMetaObjectStub, bool> targetMatch;

    /// <summary>
    /// Initializes a new instance of the <see cref="MappingRegistriesHelper"/> class, whose targets
    /// are the controllers of the Nexto set.
    /// </summary>
    public MappingRegistriesHelper()
        : this(AP.Deps.FinderFactory, AP.Deps.ChannelMappingsHelper, stub => AP.NextoSystem.Looks.Target.IsDevice(stub))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MappingRegistriesHelper"/> class.
    /// </summary>
    /// <param name="finderFactory">IFinder factory.</param>
    /// <param name="channelMappingsHelper">Allocator object information.</param>
    /// <param name="targetMatch">Expression to match targets.</param>
    public MappingRegistriesHelper(
        IFinderFactory finderFactory,
        IChannelMappingsHelper channelMappingsHelper,
        Func<IMetaObjectStub, bool> targetMatch)
    {
        this.finderFactory = finderFactory;
        this.channelMappingsHelper = channelMappingsHelper;
        this.targetMatch = targetMatch;
    }

    /// <inheritdoc />
    public MappingRegistries CreateRegistries(List<AffectedDevice> affectedDevices)
    {
        // First throws on an empty list, so callers must pass at least one affected device.
        var affectedDeviceFinder = this.finderFactory.CreateFrom(affectedDevices.First().Stub);
        // A hash set keeps the per-device exclusion test constant time across every PLC.
        var affectedDeviceGuids = affectedDevices.Select(dev => dev.Stub.ObjectGuid).ToHashSet();

        var plcDeviceStubs = affectedDeviceFinder.GetAllPlcsDevices().Where(this.targetMatch);
        var mappingRegistries = new MappingRegistries(this.finderFactory);

        foreach (var plcDeviceStub in plcDeviceStubs)
        {
            // The variable is reused so the scan below sees only the devices of this PLC.
            affectedDeviceFinder = this.finderFactory.CreateFrom(plcDeviceStub);
            var mappings = this.GetMappingsForPlc(affectedDeviceFinder, affectedDeviceGuids);
            mappingRegistries.AddNewPlcRegistry(plcDeviceStub, mappings);
        }

        return mappingRegistries;
    }

    private List<Mapping> GetMappingsForPlc(
        IFinder finder,
        HashSet<Guid> affectedDeviceGuids)
    {
        var mappings = new List<Mapping>();

        foreach (var device in finder.GetAllDevices())
        {
            if (affectedDeviceGuids.Contains(device.ObjectGuid))
            {
                continue;
            }

            var allMappingParameterPairs =
                this.channelMappingsHelper.GetIoMappingsConnectorParameterPair(device);

            mappings.AddRange(
                allMappingParameterPairs
                .Where(pair => !pair.Parameter.IoMapping.AutomaticIecAddress)
                .Select(pair => new Mapping(device, pair.Connector, pair.Parameter)));
        }
        return mappings;
    }
}
