namespace ChannelAddressAllocator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CdsObjectsHelper.Objects;
    using CodeObject;
    using Nexto.CodeObjectExtended;

    /// <summary>
    /// Helper class for building a list of affected devices.
    /// </summary>
    [TypeGuid("{D33D7C1F-9C55-428A-A374-72C6E5C985E5}")]
    public sealed class AffectedDeviceHelper : IAffectedDeviceHelper
    {
        private readonly IStubber stubber;
        private readonly IFinderFactory finderFactory;
        private readonly IManualMappingBlocker[] manualMappingBlockers;

        /// <summary>
        /// Initializes a new instance of the <see cref="AffectedDeviceHelper"/> class.
        /// </summary>
        public AffectedDeviceHelper()
            : this(AP.Deps.Stubber, AP.Deps.FinderFactory, AP.Deps.ManualMappingBlockers)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AffectedDeviceHelper"/> class.
        /// </summary>
        /// <param name="stubber">Object storage stub provider.</param>
        /// <param name="finderFactory">IFinder factory.</param>
        /// <param name="manualMappingBlockers">Manual mapping blockers.</param>
        public AffectedDeviceHelper(
            IStubber stubber,
            IFinderFactory finderFactory,
            IEnumerable<IManualMappingBlocker> manualMappingBlockers)
        {
            this.stubber = stubber;
            this.finderFactory = finderFactory;
            this.manualMappingBlockers = manualMappingBlockers.ToArray();
        }

        /// <summary>
        /// Gets the affected devices based on the provided changes.
        /// </summary>
        /// <param name="changes">The list of changes.</param>
        /// <returns>A list of affected devices.</returns>
        public List<AffectedDevice> GetAffectedDevices(IPSChange[] changes)
        {
            var affectedDevices = changes.SelectMany(
                change => this.GetAffectedDevices(change));
            return this.AggregateAffectedDevices(affectedDevices);
        }

        /// <summary>
        /// Yields lazily, so the stub lookup and the blocker checks run only when the aggregation
        /// below enumerates the result.
        /// </summary>
        private IEnumerable<AffectedDevice> GetAffectedDevices(IPSChange change)
        {
            IMetaObjectStub affectedNodeStub = this.stubber.ToStub(change.AffectedNode);

            // Only device nodes take part in channel mapping; changes on any other kind of object
            // contribute no affected devices.
            if (!affectedNodeStub.IsType<IDeviceObject>())
            {
                yield break;
            }

            // A single blocker returning true is enough to drop the whole change, including every
            // descendant device it would have produced.
            if (this.manualMappingBlockers
                .Where(m => m.ShouldBlockManualMapping(affectedNodeStub))
                .Any())
            {
                yield break;
            }

            IEnumerable<IMetaObjectStub> affectedDeviceStubs =
                this.GetAffectedDevicesByAction(change, affectedNodeStub);

            foreach (IMetaObjectStub affectedDeviceStub in affectedDeviceStubs)
            {
                yield return new AffectedDevice(change, change.Action, affectedDeviceStub);
            }
        }

        private IEnumerable<IMetaObjectStub> GetAffectedDevicesByAction(
            IPSChange change,
            IMetaObjectStub affectedNodeStub)
        {
            switch (change.Action)
            {
                // An added or moved subtree can contain nested devices, so every device below the
                // node is collected, not just the node itself.
                case PSChangeAction.Added:
                case PSChangeAction.Moved:
                    return affectedNodeStub.GetDescendants(
                        stub => stub.IsType<IDeviceObject>(),
                        ParentOptions.BeforeOnly | ParentOptions.CurrentOnly);
                // A rename concerns only the renamed node, so its descendants are not reported.
                case PSChangeAction.Renamed:
                    return new[] { affectedNodeStub };
                // Any other action, such as a removal, yields no affected devices.
                default:
                    return Enumerable.Empty<IMetaObjectStub>();
            }
        }

        private List<AffectedDevice> AggregateAffectedDevices(IEnumerable<AffectedDevice> affectedDevices)
        {
            var aggregationDict = new Dictionary<Guid, AffectedDevice>();
            foreach (var affectedDevice in affectedDevices)
            {
                // The move is rewritten before the dictionary check below, so a cross-PLC move
                // takes part in aggregation as an add.
                if (affectedDevice.ChangeAction == PSChangeAction.Moved &&
                    this.IsMovedFromDifferentPlc(affectedDevice))
                {
                    // Transform moved to added in the case that configuration node
                    // (model) is moved between different PLCs.
                    affectedDevice.ChangeAction = PSChangeAction.Added;
                }

                // The first change seen for a device guid is kept, except that a later add always
                // overwrites it. For example, rename then add keeps the add, while add then rename
                // keeps the add as well.
                if (!aggregationDict.ContainsKey(affectedDevice.Stub.ObjectGuid) ||
                    affectedDevice.ChangeAction == PSChangeAction.Added)
                {
                    // In case when there are multiple changes on the same affected device
                    // (i.e. add + rename, or rename + move), we will only save the first
                    // event for change action, as the other event is not essential for mapping update,
                    // unless it is add, in which we need to map that device so it needs to be saved.
                    aggregationDict[affectedDevice.Stub.ObjectGuid] = affectedDevice;
                }
            }

            // Dictionary value order is not guaranteed to follow the order of the changes, so
            // callers should not rely on it.
            return aggregationDict.Values.ToList();
        }

        private bool IsMovedFromDifferentPlc(AffectedDevice affectedDevice)
        {
            if (affectedDevice.Change is IPSMove move)
            {
                var oldParentStub = this.stubber.ToStub(move.OldParentNode);
                var newParentStub = this.stubber.ToStub(move.NewParentNode);

                // Each parent is resolved to its owning PLC, so a move between two folders under
                // the same PLC still counts as a plain move.
                var oldParentPlcStub = this.finderFactory.CreateFrom(oldParentStub).PlcDeviceStub;
                var newParentPlcStub = this.finderFactory.CreateFrom(newParentStub).PlcDeviceStub;

                return oldParentPlcStub.ObjectGuid != newParentPlcStub.ObjectGuid;
            }

            return false;
        }
    }
}
