namespace Iec104.Server.Bindings
{
    using CodeBaseUI.Grid;

    /// <summary>
    /// DeadBand types 
    /// </summary>
    public enum Iec104DeadBandType
    {
        /// <summary>
        /// No Measured values above or below the dead band give events
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Iec104DeadBandType_Disabled))]
        Disabled,

        /// <summary>
        /// Given only when the Measured value is above or below the defined dead band values
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Iec104DeadBandType_Absolute))]
        Absolute,

        /// <summary>
        /// Events are given when the integrated value is above or below a Dead Band variable
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Iec104DeadBandType_Integrated))]
        Integrated,
    }
}
