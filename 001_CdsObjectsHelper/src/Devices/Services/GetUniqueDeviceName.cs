/*
 * Delegates device naming to the generic unique-name service, passing the parent, the Namespace of
 * the device object factory and the base name.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    using CdsObjectsHelper.Objects;
    using CdsObjectsHelper.Objects.Services;

    using CommunityToolkit.Diagnostics;

    using CodeObject;

    [TypeGuid("{67850DAD-DEB9-4B4C-A7D1-2A490B72E7CF}")]
    internal class GetUniqueDeviceName
        : IGetUniqueDeviceName
    {
        /// <summary>
        /// Only its Namespace is read; this class never asks the factory to create anything.
        /// </summary>
        private readonly IObjectFactory deviceObjectFactory;
        private readonly IGetUniqueObjectName getUniqueObjectName;

        /// <summary>
        /// Defaults come from AP.Deps. The explicit constructor throws ArgumentNullException for a
        /// null collaborator.
        /// </summary>
        public GetUniqueDeviceName()
            : this(
                CdsObjectsHelper.AP.Deps.DeviceObjectFactory,
                CdsObjectsHelper.AP.Deps.GetUniqueObjectName)
        {
        }

        public GetUniqueDeviceName(
            IObjectFactory deviceObjectFactory,
            IGetUniqueObjectName getUniqueObjectName)
        {
            Guard.IsNotNull(deviceObjectFactory, nameof(deviceObjectFactory));
            Guard.IsNotNull(getUniqueObjectName, nameof(getUniqueObjectName));
            this.deviceObjectFactory = deviceObjectFactory;
            this.getUniqueObjectName = getUniqueObjectName;
        }

        /// <summary>
        /// No fallback for a blank base name is applied here, unlike the device adder's "Device"
        /// default.
        /// </summary>
        public string Execute(ObjectRef parentRef, string baseName)
        {
            return this.getUniqueObjectName.Execute(parentRef, this.deviceObjectFactory.Namespace, baseName);
        }
    }
}
