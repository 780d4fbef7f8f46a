namespace Evsatro.Devices
{
    using System;
    using System.Collections.Generic;
    using CodeBase.Extensions;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Finds device objects of a project.
    /// </summary>
    public static class ElreViaDeviceHelper
    {
        /// <summary>
        /// Gets the CPU (the PLC device) of the project's active application.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The device, or null.</returns>
        public static IDeviceObject GetCpuDevice(int projectHandle)
        {
            return GetNextoPlcDevice(projectHandle, false);
        }

        /// <summary>
        /// Gets the PLC device of the project's active application.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="isToModify">True when the device is read to be modified.</param>
        /// <returns>The device, or null.</returns>
        public static IDeviceObject GetNextoPlcDevice(int projectHandle, bool isToModify)
        {
#pragma warning disable 618
            return CodeBase.DeviceHelper.GetPlcDevice(projectHandle, isToModify);
#pragma warning restore 618
        }

        /// <summary>
        /// Gets the device objects of the project that belong to the category.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="category">The device category.</param>
        /// <returns>The devices.</returns>
        public static IEnumerable<IDeviceObject> GetDevicesByCategory(int projectHandle, int category)
        {
#pragma warning disable 618
            return ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetAllDevices(projectHandle, category);
#pragma warning restore 618
        }

        /// <summary>
        /// Gets a device object of the project.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object guid.</param>
        /// <returns>The device, or null when the object is none or not a device.</returns>
        public static IDeviceObject GetDevice(int projectHandle, Guid objectGuid)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

            return objectManager.ExistsObject(projectHandle, objectGuid) ? objectManager.GetObjectToRead(projectHandle, objectGuid).Object as IDeviceObject : null;
        }
    }
}
