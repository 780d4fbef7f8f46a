/*
 * Presents several set services as one by concatenating each service's results in the order the
 * services were given. The list of services is fixed when the object is built.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using CommunityToolkit.Diagnostics;
using NetExtensions;

namespace NextoSet
{
    internal class NextoSetServiceAggregated : INextoSetService
    {
        private readonly IList<INextoSetService> services;

        public NextoSetServiceAggregated(IEnumerable<INextoSetService> services)
        {
            Guard.IsNotNull(services, nameof(services));

            this.services = services.ToReadOnlyCollection();
        }

        public IEnumerable<IDeviceIdentification> GetAllCpus(IDeviceIdentification targetIdentification, TargetCpuFeatures cpuFeatures)
        {
            // A null target returns an empty result here without calling any service.
            if (targetIdentification is null)
                return Enumerable.Empty<IDeviceIdentification>();

            return services.SelectMany(service => service.GetAllCpus(targetIdentification, cpuFeatures),
                                       (service, cpuIdent) => cpuIdent);
        }
        /// <summary>
        /// Unlike GetAllCpus, this method passes the identification to each service as is,
        /// including null.
        /// </summary>
        public IEnumerable<TargetCpuPair> GetTargetCpuPairs(IDeviceIdentification targetIdentification) =>
            services.SelectMany(service => service.GetTargetCpuPairs(targetIdentification),
                                (service, pair) => pair);
    }
}
