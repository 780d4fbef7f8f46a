/*
 * Resolves a module description in two steps. It finds the newest parent device for a type and id,
 * optionally narrowed by a semantic version. It then asks the repository for the module with the
 * given module id under that exact parent type, id and version. The module is therefore tied to
 * the version the parent lookup selected; it is not searched across versions.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;

    using CommunityToolkit.Diagnostics;

    [TypeGuid("{641F83F9-975D-49BE-B329-7700FB1232AE}")]
    internal class GetNewestModuleDescription
        : IGetNewestModuleDescription
    {
        private readonly IDeviceRepository deviceRepository;
        private readonly IGetNewestDeviceDescription getNewestDeviceDescription;

        public GetNewestModuleDescription()
            : this(
                AP.Deps.DeviceRepository,
                AP.Deps.GetNewestDeviceDescription)
        {
        }

        public GetNewestModuleDescription(
            IDeviceRepository deviceRepository,
            IGetNewestDeviceDescription getNewestDeviceDescription)
        {
            Guard.IsNotNull(deviceRepository, nameof(deviceRepository));
            Guard.IsNotNull(getNewestDeviceDescription, nameof(getNewestDeviceDescription));
            this.deviceRepository = deviceRepository;
            this.getNewestDeviceDescription = getNewestDeviceDescription;
        }

        public IDeviceDescription Execute(int deviceType, string deviceId, string moduleId)
        {
            IDeviceDescription newest = this.getNewestDeviceDescription.Execute(deviceType, deviceId);
            return this.Execute(newest, moduleId);
        }

        public IDeviceDescription Execute(int deviceType, string deviceId, string deviceSemanticVersion, string moduleId)
        {
            IDeviceDescription newest = this.getNewestDeviceDescription.Execute(deviceType, deviceId, deviceSemanticVersion);
            return this.Execute(newest, moduleId);
        }

        /// <summary>
        /// Requires a non-null description. When the parent lookup matched nothing, the first line
        /// throws NullReferenceException.
        /// </summary>
        private IDeviceDescription Execute(IDeviceDescription deviceDescription, string moduleId)
        {
            IDeviceIdentification deviceId = deviceDescription.DeviceIdentification;
            int type = deviceId.Type;
            string id = deviceId.Id;
            string version = deviceId.Version;
            IModuleIdentification moduleIdentification = this.deviceRepository.CreateModuleIdentification(
                type,
                id,
                version,
                moduleId);

            return this.deviceRepository.GetDevice(moduleIdentification);
        }
    }
}
