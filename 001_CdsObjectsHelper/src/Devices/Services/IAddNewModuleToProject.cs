using CodeObject;

namespace CdsObjectsHelper.Devices.Services
{
    /// <summary>
    /// Adds a new module of the newest matching device under a parent.
    /// </summary>
    public interface IAddNewModuleToProject
    {
        ObjectRef Execute(ObjectRef parentRef, string baseName, int deviceType, string deviceId, string moduleId);

        ObjectRef Execute(ObjectRef parentRef, string baseName, int deviceType, string deviceId, string moduleId, string deviceSemanticVersion);
    }
}
