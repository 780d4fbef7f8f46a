namespace ProjectUpdate
{
    /// <summary>
    /// Interface that takes care of delegating the target update actions logic.
    /// </summary>
    public interface ITargetUpdateHandler
    {
        /// <summary>
        /// Entry point, central logic to delegate to the corresponding <see cref="ITargetUpdateAction"/>.
        /// </summary>
        void Execute();
    }
}
