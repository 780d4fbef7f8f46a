namespace Evsatro.DiagramEditor
{
    /// <summary>
    /// Maps an old device version to the software version it stands for (empty when unknown).
    /// </summary>
    public interface IMappingDeviceVersions
    {
        string GetOldSoftwareVersion(string deviceId, string deviceVersion);
    }
}
