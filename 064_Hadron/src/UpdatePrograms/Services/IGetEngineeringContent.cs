using Hadron.Bindings;

namespace Hadron.UpdatePrograms.Services
{
    /// <summary>
    /// Builds the content of EngineeringPrg from the CPU's engineering bindings.
    /// </summary>
    public interface IGetEngineeringContent : IGetPouContent<ICpuEngineeringBinding>
    {
    }
}
