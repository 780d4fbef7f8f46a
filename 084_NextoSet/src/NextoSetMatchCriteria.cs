/*
 * Answers whether a device identification plays the target, bus, CPU or module role in any of a
 * set's definitions. Each role keeps its own dictionary from identification to result, so each
 * definition list is scanned once per identification and role. It also maps a target
 * identification to the first definition that claims it. The caches are never cleared, so results
 * are fixed for the life of the object.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using CodeObject;
using NetExtensions;

namespace NextoSet
{
    internal class NextoSetMatchCriteria : INextoSetMatchCriteria
    {
        private readonly IList<INextoSetDefinition> definitions;
        /// <summary>
        /// Holds the definition chosen for each target identification, filled on first request by
        /// GetDefinition.
        /// </summary>
        private readonly IDictionary<IDeviceIdentification, INextoSetDefinition> definitionsByTarget;
        /// <summary>
        /// Per-role result caches; one dictionary per role, so a device's answer for one role never
        /// serves as the answer for another.
        /// </summary>
        private readonly IDictionary<IDeviceIdentification, bool> targetCache;
        private readonly IDictionary<IDeviceIdentification, bool> busCache;
        private readonly IDictionary<IDeviceIdentification, bool> cpuCache;
        private readonly IDictionary<IDeviceIdentification, bool> moduleCache;

        public NextoSetMatchCriteria(IList<INextoSetDefinition> definitions)
        {
            Contracts.RequireArgNotNull(definitions, nameof(definitions));

            this.definitions = definitions;
            definitionsByTarget = new Dictionary<IDeviceIdentification, INextoSetDefinition>();
            targetCache = new Dictionary<IDeviceIdentification, bool>();
            busCache = new Dictionary<IDeviceIdentification, bool>();
            cpuCache = new Dictionary<IDeviceIdentification, bool>();
            moduleCache = new Dictionary<IDeviceIdentification, bool>();
        }

        /// <summary>
        /// Each public check passes its role's cache and the matching static adapter, so one
        /// IsDevice body serves all four roles.
        /// </summary>
        public bool IsTargetDevice(IDeviceIdentification deviceIdentification) =>
            IsDevice(deviceIdentification, targetCache, IsTargetDevice);
        public bool IsBusDevice(IDeviceIdentification deviceIdentification) =>
            IsDevice(deviceIdentification, busCache, IsBusDevice);
        public bool IsCpuDevice(IDeviceIdentification deviceIdentification) =>
            IsDevice(deviceIdentification, cpuCache, IsCpuDevice);
        public bool IsModuleDevice(IDeviceIdentification deviceIdentification) =>
            IsDevice(deviceIdentification, moduleCache, IsModuleDevice);

        /// <summary>
        /// Returns null when the stub yields no identification; otherwise GetDefinition supplies
        /// the value when the dictionary has none for this identification.
        /// </summary>
        public INextoSetDefinition GetDefinitonForTargetDevice(IMetaObjectStub targetStub)
        {
            IDeviceIdentification identification = Devicer.GetDeviceIdentification(targetStub);
            if (identification is null)
                return null;

            return definitionsByTarget.GetValueOrCreate(identification, GetDefinition);
        }

        /// <summary>
        /// These adapters let IsDevice ask each definition's own criteria the same role question
        /// that was asked of this combined object.
        /// </summary>
        private static bool IsTargetDevice(INextoSetMatchCriteria criteria, IDeviceIdentification deviceIdentification) =>
            criteria.IsTargetDevice(deviceIdentification);
        private static bool IsBusDevice(INextoSetMatchCriteria criteria, IDeviceIdentification deviceIdentification) =>
            criteria.IsBusDevice(deviceIdentification);
        private static bool IsCpuDevice(INextoSetMatchCriteria criteria, IDeviceIdentification deviceIdentification) =>
            criteria.IsCpuDevice(deviceIdentification);
        private static bool IsModuleDevice(INextoSetMatchCriteria criteria, IDeviceIdentification deviceIdentification) =>
            criteria.IsModuleDevice(deviceIdentification);

        /// <summary>
        /// The first definition in list order wins. If definitions A and B both accept the target,
        /// A is returned. Null means no definition claims the target.
        /// </summary>
        private INextoSetDefinition GetDefinition(IDeviceIdentification targetIdentification)
        {
            foreach (INextoSetDefinition definition in definitions)
            {
                if (definition.Criteria.IsTargetDevice(targetIdentification))
                    return definition;
            }
            return null;
        }

        /// <summary>
        /// A null identification returns false and is not cached. After a cache miss the
        /// definitions are scanned, and Any stops at the first definition that accepts the device.
        /// The result, true or false, is then stored under that identification.
        /// </summary>
        private bool IsDevice(IDeviceIdentification deviceIdentification, IDictionary<IDeviceIdentification, bool> cache, System.Func<INextoSetMatchCriteria, IDeviceIdentification, bool> criteria)
        {
            if (deviceIdentification is null)
                return false;

            bool result;
            if (cache.TryGetValue(deviceIdentification, out result))
                return result;

            result = definitions
                .Where(def => criteria(def.Criteria, deviceIdentification))
                .Any();
            // Add is used only after TryGetValue missed, so the key is not yet present.
            cache.Add(deviceIdentification, result);

            return result;
        }
    }
}
