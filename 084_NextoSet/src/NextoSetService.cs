/*
 * Looks up the CPU devices allowed with a target device from a fixed list of target–CPU pairs. The
 * pairs are grouped once by target id into a read-only dictionary. A target must pass the
 * devicer's PLC check before its pairs are returned. GetAllCpus then filters those pairs by
 * feature flags and builds CPU identifications that carry the target's version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using CdsObjectsHelper.Devices;
using CommunityToolkit.Diagnostics;
using NetExtensions;

namespace NextoSet
{
    public class NextoSetService : INextoSetService
    {
        private readonly IDevicer devicer;
        private readonly IDictionary<string, IList<TargetCpuPair>> pairsByTargetId;

        public NextoSetService(IDevicer devicer, IEnumerable<TargetCpuPair> targetCpuPairs)
        {
            Guard.IsNotNull(devicer, nameof(devicer));
            Guard.IsNotNull(targetCpuPairs, nameof(targetCpuPairs));

            this.devicer = devicer;

            // Pairs for the same target keep their input order within the group. A target id with
            // no pairs has no key and gets an empty result.
            pairsByTargetId = targetCpuPairs
                .GroupBy(p => p.TargetDeviceId)
                .ToDictionary(g => g.Key, g => (IList<TargetCpuPair>)g.ToReadOnlyCollection())
                .ToReadOnlyDictionary();
        }

        public IEnumerable<IDeviceIdentification> GetAllCpus(IDeviceIdentification targetIdentification, TargetCpuFeatures expectedFeatures)
        {
            // Asking for no features yields no CPUs at all, not every CPU.
            if (expectedFeatures == TargetCpuFeatures.None)
                return Enumerable.Empty<IDeviceIdentification>();

            return GetTargetCpuPairs(targetIdentification)
                .Where(pair =>
                {
                    // All accepts every pair whatever flags it carries.
                    if (expectedFeatures == TargetCpuFeatures.All)
                        return true;
                    // A pair is kept only when it has every expected flag. If A|B is expected, a
                    // pair with A|B|C gives intersection A|B and is kept, while a pair with only A
                    // gives intersection A and is dropped.
                    TargetCpuFeatures intersection = expectedFeatures & pair.Features;
                    return expectedFeatures == intersection;
                })
                .Select(pair => AP.Deps.DeviceRepository.CreateDeviceIdentification(pair.CpuDeviceType, pair.CpuDeviceId, targetIdentification.Version));
        }
        public IEnumerable<TargetCpuPair> GetTargetCpuPairs(IDeviceIdentification targetIdentification)
        {
            // Identifications the devicer does not accept as a PLC device get no pairs, even when
            // their id is in the dictionary.
            if (!devicer.IsPlcDevice(targetIdentification))
                return Array.Empty<TargetCpuPair>();

            string id = targetIdentification.Id;
            if (!pairsByTargetId.TryGetValue(id, out var result))
                return Array.Empty<TargetCpuPair>();

            return result;
        }
    }
}
