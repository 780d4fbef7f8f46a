using PELTELOR.ElreVia.DeviceObject;

namespace ProjectUpdate
{
    /// <summary>
    /// The state of the target update that runs now.
    /// </summary>
    public interface ITargetUpdateInformationProvider
    {
        bool IsExecuting { get; set; }

        bool IsNoUiExecuting { get; set; }

        IDeviceDescription NewPlcDescription { get; set; }

        string NewProfileName { get; set; }
    }
}
