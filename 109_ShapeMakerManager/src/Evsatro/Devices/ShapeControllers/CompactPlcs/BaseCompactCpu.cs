namespace Evsatro.Devices.ShapeControllers.CompactPlcs
{
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// A compact PLC: a CPU that needs no rack.
    /// </summary>
    public class BaseCompactCpu : DeviceBase
    {
    }
}
