/*
 * Gives one device look for each role: target, bus, CPU, module.
 */
using CodeObject;

namespace NextoSet
{
    public interface INextoSetLooks
    {
        IDeviceLook Target { get; }

        IDeviceLook Bus { get; }

        IDeviceLook Cpu { get; }

        IDeviceLook Module { get; }
    }
}
