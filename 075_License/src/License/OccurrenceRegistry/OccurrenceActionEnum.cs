namespace License.OccurrenceRegistry
{
    /// <summary>
    /// What brought an entry into the project's licensing history.
    /// </summary>
    public enum OccurrenceActionEnum
    {
        /// <summary>
        /// Read from the legacy entry of an older project.
        /// </summary>
        Import,

        /// <summary>
        /// The user updated the project's target by hand.
        /// </summary>
        GO_MANUAL_REQUEST_LICENSE_USAGE
    }
}
