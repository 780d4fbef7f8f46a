namespace DeviceBinding
{
    /// <summary>
    /// Device Diagnostic Interface (e.g. CIP Module)
    /// </summary>
    public interface IDeviceDiagnostic : IDeviceBinding
    {
        /// <summary>
        /// Name of the variable that receives diagnostic data for this device.
        /// </summary>
        string DiagnosticVariable { get; set; }
    }
}
