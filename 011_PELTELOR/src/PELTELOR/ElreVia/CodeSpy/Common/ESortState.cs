namespace PELTELOR.ElreVia.CodeSpy.Common
{
    /// <summary>
    /// Enumerates the different sort states Unknown, Ascending and Descending.
    /// </summary>
    internal enum ESortState
    {
        /// <summary>
        /// Determines, that the sort state is not yet determined.
        /// </summary>
        Unknown,

        /// <summary>
        /// Determines ascending sort order.
        /// </summary>
        Ascending,

        /// <summary>
        /// Determines descending sort order.
        /// </summary>
        Descending
    };
}
