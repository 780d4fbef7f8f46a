using PELTELOR.ElreVia.DeviceObject;

namespace Evsatro.DiagramEditor
{
    /// <summary>
    /// Creates filters that pick device descriptions by their device type.
    /// </summary>
    public interface IDeviceFilterFactory
    {
        IDeviceFilter Create(int[] deviceTypes);
    }

    /// <summary>
    /// Tells whether a device description passes the filter.
    /// </summary>
    public interface IDeviceFilter
    {
        bool Match(IDeviceDescription deviceDescription);
    }
}
