namespace Evsatro.Devices.DeviceData.DevicesBase
{
    /// <summary>
    /// A power supply that can back another one up in its rack.
    /// </summary>
    public interface IRedundantPowerSupply
    {
        /// <summary>
        /// Gets a value indicating whether the power supply is the redundant one.
        /// </summary>
        bool IsRedundantPowerSupply { get; }

        /// <summary>
        /// Verifies the power supply position.
        /// </summary>
        /// <returns>True when the power supply is in the right position.</returns>
        bool VerifyPowerSupplyPosition();
    }
}
