/*
 * Adds shortcuts over INextoSetService: taking the first CPU for a target, filling in a default
 * feature filter, and merging the features of every target and CPU pair into one flag value. Each
 * method first rejects a null service through Contracts, then delegates to GetAllCpus or
 * GetTargetCpuPairs.
 */
using System.Collections.Generic;
using System.Linq;
using NetExtensions;
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet
{
    public static class NextoServiceExtension
    {
        public static IDeviceIdentification GetFirstCpu(this INextoSetService service,
            IDeviceIdentification targetIdentification, TargetCpuFeatures expectedFeatures)
        {
            Contracts.RequireArgNotNull(service, nameof(service));
            // FirstOrDefault gives null when the service yields no CPU, so callers must check the
            // result.
            return service.GetAllCpus(targetIdentification, expectedFeatures).FirstOrDefault();
        }

        public static IDeviceIdentification GetFirstSingleCpu(this INextoSetService service,
            IDeviceIdentification targetIdentification)
        {
            Contracts.RequireArgNotNull(service, nameof(service));
            // Passes SingleCpu as the filter, so only the first CPU matching that flag is
            // returned.
            return service.GetFirstCpu(targetIdentification, TargetCpuFeatures.SingleCpu);
        }

        public static IEnumerable<IDeviceIdentification> GetAllCpus(this INextoSetService service,
            IDeviceIdentification targetIdentification)
        {
            Contracts.RequireArgNotNull(service, nameof(service));
            return service.GetAllCpus(targetIdentification, TargetCpuFeatures.Any);
        }

        public static TargetCpuFeatures GetAccumulatedCpuFeatures(
            this INextoSetService service, IDeviceIdentification targetIdentification)
        {
            Contracts.RequireArgNotNull(service, nameof(service));
            // Bitwise OR starting from None: pairs with SingleCpu and RedundancyCpu give 3 (binary
            // 011), and a target with no pairs gives None.
            return service.GetTargetCpuPairs(targetIdentification)
                .Aggregate(TargetCpuFeatures.None, (acc, pair) => acc | pair.Features);
        }
    }
}
