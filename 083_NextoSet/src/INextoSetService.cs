/*
 * For a target identification, lists the CPU identifications that match requested features, and
 * the target and CPU pairs known for it.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;

namespace NextoSet
{
    public interface INextoSetService
    {
        IEnumerable<IDeviceIdentification> GetAllCpus(
            IDeviceIdentification targetIdentification, TargetCpuFeatures expectedFeatures);

        IEnumerable<TargetCpuPair> GetTargetCpuPairs(IDeviceIdentification targetIdentification);
    }
}
