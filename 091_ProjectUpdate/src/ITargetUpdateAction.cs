namespace ProjectUpdate
{
    /// <summary>
    /// One action that runs once the target device has been replaced.
    /// </summary>
    public interface ITargetUpdateAction
    {
        void Execute();
    }
}
