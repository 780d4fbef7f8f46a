/*
 * Registered system instance that owns the shared J1939 services: a notification handler, the
 * language model provider, a clipboard manager and two device buffers that pick out manager and
 * ECU devices. Except for the clipboard manager, these are created in
 * OnAllSystemInstancesAvailable rather than in a constructor, and their properties return null
 * until that call has run. They are kept in static fields, so every instance exposes the same
 * objects.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorJ1939.Util;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    [TypeGuid("{C38A68D6-6F4B-438D-886A-C01D4FFF0C4E}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorJ1939.IJ1939Singleton")]
	public class J1939Singleton : IJ1939Singleton, ISystemInstanceRequiresInitialization
	{
        #region private fields
        private static J1939Notification s_NotificationHandler;
        private static J1939LanguageModelProvider s_LanguageModelProvider;
        /// <summary>
        /// Both buffers are created by passing CreateDeviceBuffer a predicate over device infos;
        /// see IsJ1939Manager and IsJ1939ECU.
        /// </summary>
        private static IDeviceManagerBuffer s_J1939ManagerDeviceBuffer;
        private static IDeviceManagerBuffer s_J1939ECUDeviceBuffer;
        #endregion

        #region ISystemInstanceRequiresInitialization implementation

        // Further initialization has to be done after all sysInstances are available, 
        // because some of them try to get this singleton in their constructor.

        public void OnAllSystemInstancesAvailable()
        {
            s_NotificationHandler = new J1939Notification();

            s_J1939ManagerDeviceBuffer =
                APEnvironment.DeviceMgr.CreateDeviceBuffer(IsJ1939Manager);
            s_J1939ECUDeviceBuffer =
                APEnvironment.DeviceMgr.CreateDeviceBuffer(IsJ1939ECU);

            s_LanguageModelProvider = new J1939LanguageModelProvider();
        }

        #endregion

        #region IJ1939Singleton implementation

        /// <summary>
        /// Unlike the other services this is an instance property, created with each instance
        /// rather than in OnAllSystemInstancesAvailable.
        /// </summary>
        public ClipboardManager ClipboardManager { get; } = new ClipboardManager();

        public J1939Notification NotificationHandler { get { return s_NotificationHandler; } }

        public J1939LanguageModelProvider LanguageModelProvider { get { return s_LanguageModelProvider; } }

        public IDeviceManagerBuffer J1939ManagerDeviceBuffer { get { return s_J1939ManagerDeviceBuffer; } }

        public IDeviceManagerBuffer J1939ECUDeviceBuffer { get { return s_J1939ECUDeviceBuffer; } }

        /// <summary>
        /// A manager is any device that offers at least one connector of the J1939 manager type in
        /// the parent role.
        /// </summary>
        private bool IsJ1939Manager(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(J1939Constants.MANAGER_TYPE, ConnectorRole.Parent).Count > 0;
        }

        /// <summary>
        /// An ECU is any device that offers at least one connector of the J1939 device type in the
        /// child role.
        /// </summary>
        private bool IsJ1939ECU(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(J1939Constants.DEVICE_TYPE, ConnectorRole.Child).Count > 0;
        }
        #endregion
    }
}
