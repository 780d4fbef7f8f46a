namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    /// <summary>
    /// Defines the different notations how to compare compile information.
    /// </summary>
    public enum ECompareType
    {
        /// <summary>
        /// Default value; the name is spelled "Unkown" here, and code using it must match that
        /// spelling.
        /// </summary>
        Unkown = 0,

        /// <summary>
        /// Determines comparison of two files.
        /// </summary>
        CompareTwoFiles,

        /// <summary>
        /// Determines comparison of the current context with an old file.
        /// </summary>
        CompareCurrentContextWithOldFile
    }
}
