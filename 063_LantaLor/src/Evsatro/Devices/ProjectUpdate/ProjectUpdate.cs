namespace Evsatro.Devices.ProjectUpdate
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Holds the actions that run before a device of a given type and id is updated.
    /// </summary>
    public static class ProjectUpdate
    {
        private static readonly List<Tuple<int, string, Action<int, Guid>>> BeforeUpdateDeviceActions = new List<Tuple<int, string, Action<int, Guid>>>();

        private static bool isDeviceUpdatingHandled;

        /// <summary>
        /// Registers an action to run before each update of a device with this type and id. The
        /// device manager's updating event runs the actions for the device's identification
        /// before the update.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceId">The device id.</param>
        /// <param name="action">The action: it gets the project handle and the device object guid.</param>
        public static void AddBeforeUpdateDeviceAction(int deviceType, string deviceId, Action<int, Guid> action)
        {
            lock (BeforeUpdateDeviceActions)
            {
                BeforeUpdateDeviceActions.Add(Tuple.Create(deviceType, deviceId, action));
                if (!isDeviceUpdatingHandled)
                {
                    isDeviceUpdatingHandled = true;
                    PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceManager>().DeviceUpdating +=
                        (sender, e) => RunBeforeUpdateDeviceActions(e.DeviceIdentification.Type, e.DeviceIdentification.Id, e.ProjectHandle, e.ObjectGuid);
                }
            }
        }

        /// <summary>
        /// Runs the actions registered for the device's type and id, in the order registered.
        /// </summary>
        /// <param name="deviceType">The device type.</param>
        /// <param name="deviceId">The device id.</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The device object guid.</param>
        public static void RunBeforeUpdateDeviceActions(int deviceType, string deviceId, int projectHandle, Guid objectGuid)
        {
            Tuple<int, string, Action<int, Guid>>[] actions;
            lock (BeforeUpdateDeviceActions)
            {
                actions = BeforeUpdateDeviceActions.ToArray();
            }

            foreach (var entry in actions)
            {
                if (entry.Item1 == deviceType && string.Equals(entry.Item2, deviceId, StringComparison.Ordinal))
                {
                    entry.Item3(projectHandle, objectGuid);
                }
            }
        }
    }
}
