/*
 * Adds a module object in two steps: it resolves the module's description from the newest matching
 * parent device, then passes that description to the device adder. Naming, argument building and
 * creation therefore follow the same path as for a plain device. The two overloads differ only in
 * whether a semantic version narrows the parent device lookup.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.DeviceObject;

    using CodeObject;

    using CommunityToolkit.Diagnostics;

    [TypeGuid("{2BBA46B9-2111-482B-B79D-F768E4831377}")]
    internal class AddNewModuleToProject
        : IAddNewModuleToProject
    {
        private readonly IAddNewDeviceToProject addNewDevice;
        private readonly IGetNewestModuleDescription getNewestModuleDescription;

        /// <summary>
        /// Defaults come from AP.Deps. The explicit constructor rejects null collaborators with
        /// ArgumentNullException.
        /// </summary>
        public AddNewModuleToProject()
            : this(
                CdsObjectsHelper.AP.Deps.AddNewDeviceToProject,
                CdsObjectsHelper.AP.Deps.GetNewestModuleDescription)
        {
        }

        public AddNewModuleToProject(
            IAddNewDeviceToProject addNewDevice,
            IGetNewestModuleDescription getNewestModuleDescription)
        {
            Guard.IsNotNull(addNewDevice, nameof(addNewDevice));
            Guard.IsNotNull(getNewestModuleDescription, nameof(getNewestModuleDescription));
            this.addNewDevice = addNewDevice;
            this.getNewestModuleDescription = getNewestModuleDescription;
        }

        public ObjectRef Execute(ObjectRef parentRef, string baseName, int deviceType, string deviceId, string moduleId)
        {
            // If the base name is blank, the device adder later replaces it with a name derived
            // from the module description's device info, not the parent's.
            IDeviceDescription newestModuleDescription =
                this.getNewestModuleDescription.Execute(deviceType, deviceId, moduleId);
            return this.addNewDevice.Execute(parentRef, baseName, newestModuleDescription);
        }

        public ObjectRef Execute(ObjectRef parentRef, string baseName, int deviceType, string deviceId, string moduleId, string deviceSemanticVersion)
        {
            IDeviceDescription newestModuleDescription =
                this.getNewestModuleDescription.Execute(deviceType, deviceId, moduleId, deviceSemanticVersion);
            return this.addNewDevice.Execute(parentRef, baseName, newestModuleDescription);
        }
    }
}
