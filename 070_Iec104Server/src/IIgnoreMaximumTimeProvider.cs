namespace Iec104.Server
{
    using DeviceBinding;

    /// <summary>
    /// Decides whether a client's maximum time to complete a command execution is ignored; the
    /// target parts implement it.
    /// </summary>
    public interface IIgnoreMaximumTimeProvider : IIgnorePropertyProvider
    {
    }
}
