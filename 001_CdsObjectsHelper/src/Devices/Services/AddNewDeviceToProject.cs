/*
 * Adds a device object under a parent object in the project. It accepts five inputs: a device
 * identification, a device description, a type and id, a type, id and semantic version, or a match
 * criteria. The type, id and criteria overloads look up the newest matching description. The
 * description overload fills a blank base name from the device info. The identification overload
 * turns the identification into string arguments and hands them to the generic object adder with
 * the device factory guid. Every overload ends in that one call, so all devices are created the
 * same way.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;

    using CdsObjectsHelper.Objects.Services;

    using CodeBase.Guids;
    using CodeObject;

    using CommunityToolkit.Diagnostics;

    [TypeGuid("{B48EDDE9-2E38-4E52-A67A-044D088DD15C}")]
    internal class AddNewDeviceToProject
        : IAddNewDeviceToProject
    {
        private readonly IAddNewObjectToProject addNewObject;
        private readonly ICreateDeviceArguments createArguments;
        private readonly IGetNewestDeviceDescription getNewestDeviceDescription;
        private readonly IResolveDeviceBaseName resolveDeviceBaseName;

        /// <summary>
        /// Takes its four collaborators from AP.Deps. The second constructor accepts them
        /// explicitly and rejects any null one with ArgumentNullException.
        /// </summary>
        public AddNewDeviceToProject()
            : this(
                CdsObjectsHelper.AP.Deps.AddNewObjectToProject,
                CdsObjectsHelper.AP.Deps.CreateDeviceArguments,
                CdsObjectsHelper.AP.Deps.GetNewestDeviceDescription,
                CdsObjectsHelper.AP.Deps.ResolveDeviceBaseName)
        {
        }

        public AddNewDeviceToProject(
            IAddNewObjectToProject addNewObject,
            ICreateDeviceArguments createArguments,
            IGetNewestDeviceDescription getNewestDeviceDescription,
            IResolveDeviceBaseName resolveDeviceBaseName)
        {
            Guard.IsNotNull(addNewObject, nameof(addNewObject));
            Guard.IsNotNull(createArguments, nameof(createArguments));
            Guard.IsNotNull(getNewestDeviceDescription, nameof(getNewestDeviceDescription));
            Guard.IsNotNull(resolveDeviceBaseName, nameof(resolveDeviceBaseName));
            this.addNewObject = addNewObject;
            this.createArguments = createArguments;
            this.getNewestDeviceDescription = getNewestDeviceDescription;
            this.resolveDeviceBaseName = resolveDeviceBaseName;
        }

        public ObjectRef Execute(ObjectRef parentRef, string baseName, IDeviceIdentification deviceIdentification)
        {
            Guard.IsNotNull(deviceIdentification, nameof(deviceIdentification));

            // A whitespace-only name such as "  " also falls back to "Device".
            if (string.IsNullOrWhiteSpace(baseName))
            {
                baseName = "Device";
            }

            // Throws before anything is added to the project if the identification has a type of
            // zero or less, or a blank id, version or module id.
            string[] addArgs = this.createArguments.Execute(deviceIdentification);
            return this.addNewObject.Execute(parentRef, baseName, ObjectGuids.DeviceObjectFactoryGuid, AddOptions.None, addArgs);
        }

        public ObjectRef Execute(ObjectRef parentRef, string baseName, IDeviceDescription deviceDescription)
        {
            Guard.IsNotNull(deviceDescription, nameof(deviceDescription));

            IDeviceInfo deviceInfo = deviceDescription.DeviceInfo;
            IDeviceIdentification deviceId = deviceDescription.DeviceIdentification;
            string newBaseName = this.resolveDeviceBaseName.Execute(baseName, deviceInfo);
            return this.Execute(parentRef, newBaseName, deviceId);
        }

        public ObjectRef Execute(ObjectRef parentRef, string baseName, int deviceType, string deviceId)
        {
            // The shown lookup returns null when no repository device matches. The description
            // overload's guard then throws ArgumentNullException instead of adding anything.
            IDeviceDescription newestDeviceDescription = this.getNewestDeviceDescription.Execute(deviceType, deviceId);
            return this.Execute(parentRef, baseName, newestDeviceDescription);
        }

        public ObjectRef Execute(ObjectRef parentRef, string baseName, int deviceType, string deviceId, string deviceSemanticVersion)
        {
            IDeviceDescription newestDeviceDescription = this.getNewestDeviceDescription.Execute(deviceType, deviceId, deviceSemanticVersion);
            return this.Execute(parentRef, baseName, newestDeviceDescription);
        }

        public ObjectRef Execute(ObjectRef parentRef, string baseName, MatchDeviceCriteria criteria)
        {
            Guard.IsNotNull(criteria, nameof(criteria));

            IDeviceDescription newestDeviceDescription = this.getNewestDeviceDescription.Execute(criteria);
            return this.Execute(parentRef, baseName, newestDeviceDescription);
        }
    }
}
