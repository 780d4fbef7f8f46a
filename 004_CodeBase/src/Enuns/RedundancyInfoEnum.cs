namespace CodeBase.Enuns
{
    /// <summary>
    /// Invalid comes last, so the other values keep their ordinals 0 to 2.
    /// </summary>
    public enum RedundancyInfoEnum
    {
        NotRedundant,
        ClusterRedundant,
        CpuRedundant,
        Invalid,

        /// <summary>
        /// The project holds the primary CPU of a redundant pair.
        /// </summary>
        Primary,

        /// <summary>
        /// The project holds a redundant pair with crossed connections.
        /// </summary>
        RedundantCrossed
    }
}
