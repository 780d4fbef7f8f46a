using DeviceBinding;

namespace InternalPoints
{
    /// <summary>
    /// A device match that another plug-in supplies to have the internal points editor and binding
    /// cover its device.
    /// </summary>
    public interface IInternalPointsDeviceMatch : IDeviceMatch
    {
    }
}
