/*
 * Contract for a binding that names one input and one output variable.
 */
using DeviceBinding;

namespace Hadron.Bindings
{
    public interface ICpuEventsRoutingBinding : IDeviceBinding, IDeviceIndexed
    {
        string InputVariableName { get; set; }
        string OutputVariableName { get; set; }
    }
}
