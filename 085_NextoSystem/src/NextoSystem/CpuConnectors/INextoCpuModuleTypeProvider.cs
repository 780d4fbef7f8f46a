using PELTELOR.ElreVia.Core.Device;

namespace NextoSystem.CpuConnectors
{
    /// <summary>
    /// Gives the module type of the parent connector of a family's CPU, or -1 for a CPU of another
    /// family.
    /// </summary>
    public interface INextoCpuModuleTypeProvider
    {
        int GetModuleType(IDeviceIdentification cpuIdentification);
    }
}
