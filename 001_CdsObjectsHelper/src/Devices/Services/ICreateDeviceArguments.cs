using PELTELOR.ElreVia.Core.Device;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Builds the arguments the device object factory takes.
    /// </summary>
    public interface ICreateDeviceArguments
    {
        string[] Execute(IDeviceIdentification deviceIdentification);

        string[] Execute(int type, string id, string version);

        string[] Execute(int type, string id, string version, string moduleId);
    }
}
