/*
 * Yields a programs builder for a target's device identification.
 */
using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.Programs.Services
{
    public interface IResolveProgramsBuilder
    {
        IProgramsBuilder Execute(IDeviceIdentification targetIdentification);
    }
}
