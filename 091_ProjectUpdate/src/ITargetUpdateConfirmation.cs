namespace ProjectUpdate
{
    /// <summary>
    /// Asks the user to confirm the target update; false cancels the whole run.
    /// </summary>
    public interface ITargetUpdateConfirmation
    {
        bool Execute();
    }
}
