/*
 * Gathers the allocator's collaborators behind one internal interface: device, editor, event,
 * project and target-settings services, mapping and range helpers, redundancy providers and
 * manual-mapping blockers. It declares only read-only properties and holds no behaviour, so code
 * written against it can receive any implementation of each part.
 */
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Objects;
using CodeBase.CommonInterfaces;
using NextoSet;
using Nexto.CodeObjectExtended;
using System.Collections.Generic;

namespace ChannelAddressAllocator
{
  /// <summary>
  /// Intended to be used when some dependendency should be replaced in unit tests.
  /// </summary>
  internal interface IDependencies
  {
    IAffectedDeviceHelper AffectedDeviceHelper { get; }
    IChannelMappingsHelper ChannelMappingsHelper { get; }
    IDeviceManager DeviceMgr { get; }
    IEditorHelper EditorHelper { get; }
    IEventManager EventMgr { get; }
    IFinderFactory FinderFactory { get; }
    IFreeRangesHelper FreeRangesHelper { get; }
    IMappingRegistriesHelper MappingRegistriesHelper { get; }
    INextoSetRepository NextoSetRepo { get; }
    IRangeFilterHelper RangeFilterHelper { get; }
    IRedundantAreaAddressProvider RedundantAreaAddressProvider { get; }
    IRedundantDeviceConstraints RedundantDeviceConstraints { get; }
    IProjectInformationProvider ProjectInformationProvider { get; }
    IStubber Stubber { get; }
    ITargetSettingsHelper TargetSettingsHelper { get; }
    ITargetSettingsManager TargetSettingsMgr { get; }
    ITargetSettingsProvider TargetSettingsProvider { get; }
    /// <summary>
    /// Unlike the single services above, blockers come as a sequence, so code consulting them must
    /// handle several or none.
    /// </summary>
    IEnumerable<IManualMappingBlocker> ManualMappingBlockers { get; }
  }
}
