/*
 * Creates Nexto set definitions and their services for definition providers. The devicer passed to
 * every service comes either from the caller or from the assembly's injected dependencies.
 */
using System.Collections.Generic;

using CommunityToolkit.Diagnostics;
using NetExtensions;
using CdsObjectsHelper.Devices;

using PELTELOR.ElreVia.Core.Components;

namespace NextoSet
{
    /// <summary>
    /// Factory class used to create Nexto PLC definitons.
    /// </summary>
    [TypeGuid("{8af0d3a5-cac6-418b-9b53-ba834f1ad462}")]
    public class NextoSetFactory : INextoSetFactory
    {
        private readonly IDevicer devicer;

        /// <summary>
        /// Reading AP.Deps.Devicer here triggers the dependency bag's injection the first time this
        /// constructor is used.
        /// </summary>
        public NextoSetFactory() : this(AP.Deps.Devicer)
        { }

        public NextoSetFactory(IDevicer devicer)
        {
            Guard.IsNotNull(devicer, nameof(devicer));
            this.devicer = devicer;
        }

        public INextoSetDefinition CreateDefinition(INextoTag tag, INextoSetMatchCriteria criteria, INextoSetAccesses accesses, INextoSetService service)
        {
            return new NextoSetDefinition(tag, criteria, accesses, service);
        }

        public INextoSetService CreateService(IEnumerable<TargetCpuPair> targetCpuPairs)
        {
            return new NextoSetService(devicer, targetCpuPairs);
        }
    }
}
