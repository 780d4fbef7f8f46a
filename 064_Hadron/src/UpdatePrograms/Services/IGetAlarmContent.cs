using Hadron.Bindings;

namespace Hadron.UpdatePrograms.Services
{
    /// <summary>
    /// Builds the content of AlarmPrg from the CPU's alarm bindings.
    /// </summary>
    public interface IGetAlarmContent : IGetPouContent<ICpuAlarmsBinding>
    {
    }
}
