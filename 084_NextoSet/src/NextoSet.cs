/*
 * Combines a list of set definitions into one set that lookups go through. The constructor builds
 * one match-criteria object and shares it between the access helper and Looks, so both fill the
 * same caches. Services and tags come from each definition in list order. Every lookup method
 * first resolves the PLC device from a reference stub and then keeps it only if it is a target of
 * some definition.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using NetExtensions;

namespace NextoSet
{
    internal class NextoSet : INextoSet
    {
        private readonly IList<INextoSetDefinition> definitions;
        private readonly NextoSetAccesses accesses;

        public NextoSet(IEnumerable<INextoSetDefinition> definitions)
        {
            // A null sequence is treated as an empty set, so every lookup later finds no target.
            definitions = definitions ?? Enumerable.Empty<INextoSetDefinition>();

            // The definitions are copied into an array, so later changes to the caller's sequence
            // do not reach this set.
            this.definitions = new ReadOnlyCollection<INextoSetDefinition>(definitions.ToArray());

            NextoSetMatchCriteria criteria = new NextoSetMatchCriteria(this.definitions);

            // The accesses and Looks share this one criteria instance, so a device classified
            // through either is cached for both.
            accesses = new NextoSetAccesses(criteria);
            Looks = new NextoSetLooks(criteria);
            Service = new NextoSetServiceAggregated(this.definitions.Select(d => d.Service));
            Tags = this.definitions.Select(d => d.Tag).ToReadOnlyCollection();
        }

        public IList<INextoTag> Tags { get; }
        public INextoSetLooks Looks { get; }
        public INextoSetService Service { get; }

        /// <summary>
        /// Returns null when the PLC device found for the stub is not a target of any definition.
        /// </summary>
        public IMetaObjectStub GetTargetDeviceFrom(IMetaObjectStub referenceStub)
        {
            var target = Finder.GetPlcDeviceFrom(referenceStub);
            if (!Looks.Target.IsDevice(target))
                return null;
            return target;
        }
        public IMetaObjectStub GetBusDeviceFrom(IMetaObjectStub referenceStub)
        {
            // A null target from GetTargetDeviceFrom is passed on to the access helper unchanged.
            var targetDeviceStub = GetTargetDeviceFrom(referenceStub);
            return accesses.GetBusDevice(targetDeviceStub);
        }
        public IMetaObjectStub GetCpuDeviceFrom(IMetaObjectStub referenceStub)
        {
            var targetDeviceStub = GetTargetDeviceFrom(referenceStub);
            return accesses.GetCpuDevice(targetDeviceStub);
        }
        public IEnumerable<IMetaObjectStub> GetModulesFrom(IMetaObjectStub referenceStub)
        {
            IMetaObjectStub targetDeviceStub = GetTargetDeviceFrom(referenceStub);
            return accesses.GetModuleDevices(targetDeviceStub);
        }
    }
}
