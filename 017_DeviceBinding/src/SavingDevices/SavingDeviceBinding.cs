/*
 * Counters kept per device binding type; the repository increments Count on each request.
 */
namespace DeviceBinding.SavingDevices
{
    internal class SavingDeviceBinding
    {
        public int MaxIndex { get; set; }

        public int Count { get; set; }
    }
}
