/*
 * Fills a programs builder with groups for a given target identification.
 */
using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.Programs
{
    public interface IProgramsInitializer
    {
        void Initialize(IDeviceIdentification targetIdentification, IProgramsBuilder builder);
    }
}
