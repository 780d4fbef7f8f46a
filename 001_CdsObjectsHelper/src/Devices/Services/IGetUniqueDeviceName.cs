using CodeObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Gives a device name that is unique under a parent.
    /// </summary>
    public interface IGetUniqueDeviceName
    {
        string Execute(ObjectRef parentRef, string baseName);
    }
}
