namespace HartWizard
{
    /// <summary>
    /// Where the HART devices are wired: modules on the controller's local bus, or modules behind
    /// a PROFIBUS remote.
    /// </summary>
    public enum IoType
    {
        Local,
        PROFIBUS
    }
}
