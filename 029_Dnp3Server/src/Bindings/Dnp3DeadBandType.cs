namespace Dnp3.Server.Bindings
{
    using CodeBaseUI.Grid;

    /// <summary>
    /// Provides the dead band types.
    /// </summary>
    public enum Dnp3DeadBandType
    {
        /// <summary>
        /// Dead band disabled.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Dnp3DeadBandType_Disabled))]
        Disabled = 0,

        /// <summary>
        /// Absolute dead band.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Dnp3DeadBandType_Absolute))]
        Absolute = 1,

        /// <summary>
        /// Dead band that is integrated into the event engine.
        /// </summary>
        [DescriptionLocalized(typeof(Strings), nameof(Strings.Dnp3DeadBandType_Integrated))]
        Integrated = 2
    }
}
