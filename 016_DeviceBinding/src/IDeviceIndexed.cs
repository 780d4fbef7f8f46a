/*
 * Marks a device binding that carries a settable integer index.
 */
namespace DeviceBinding
{
    public interface IDeviceIndexed : IDeviceBinding
    {
        int Index { get; set; }
    }
}
