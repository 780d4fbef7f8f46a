namespace CodeBase.ThreeS.Utilities
{
    /// <summary>
    /// Position Helper interface.
    /// </summary>
    public interface IPositionHelper
    {
        /// <summary>
        /// Combine position.
        /// </summary>
        /// <remarks>
        /// This function is also available in the custom editor library.
        /// For this reason an implicit copy must be kept in sync.
        /// </remarks>
        /// <param name="positionId">Position ID.</param>
        /// <param name="positionOffset">Position Offset.</param>
        /// <returns>Combined position.</returns>
        long CombinePosition(long positionId, short positionOffset);

        /// <summary>
        /// Split position.
        /// </summary>
        /// <remarks>
        /// This function is also available in the custom editor library.
        /// For this reason an implicit copy must be kept in sync.
        /// </remarks>
        /// <param name="position">Combined Position.</param>
        /// <param name="positionId">Position ID by reference.</param>
        /// <param name="positionOffset">Position Offset by reference.</param>
        void SplitPosition(long position, out long positionId, out short positionOffset);
    }
}
