/*
 * Tracks whether the PLC application that drives a device's I/O is logged in and running, and
 * raises StartMonitoring or StopMonitoring when that changes. The constructor finds the device's
 * root host object by walking up its parents, and GetAppGuid reads the IO application GUID from
 * that host's driver info. Start subscribes to manager-wide application-login and device-logout
 * events and attaches to the application if it is already logged in. The monitoring flag guards
 * FireStart and FireStop, so each event fires once per transition even when several paths call
 * them.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util
{
    /// <summary>
    /// Monitors the login status of a PLC device, so that status values can only be read when there is a online connection to the PLC.
    /// </summary>
    internal class WatchpointMonitor : IDisposable
    {
        public delegate void MonitoringEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised only when the monitoring flag changes from false to true.
        /// </summary>
        public event MonitoringEventHandler StartMonitoring;
        public event MonitoringEventHandler StopMonitoring;

        /// <summary>
        /// Indicates whether online read monitoring should take place on objectGuid.
        /// </summary>
        public bool IsMonitoring
        {
            get { return monitoring; }
            private set
            {
                monitoring = value;
            }
        }

        private bool monitoring = false;

        /// <summary>
        /// Handle of the project.
        /// </summary>
        private readonly int projectHandle;
        /// <summary>
        /// GUID of the monitored device object.
        /// </summary>
        private Guid objectGuid = Guid.Empty;

        /// <summary>
        /// GUID of the PLCConfig object.
        /// </summary>
        private Guid plcGuid = Guid.Empty;
        /// <summary>
        /// PLC program GUID.
        /// </summary>
        private Guid appGuid = Guid.Empty;

        /// <summary>
        /// Online application of the PLC. This object is available after logging in to the related PLC application.
        /// </summary>
        private PELTELOR.ElreVia.Core.Online.IOnlineApplication13 onlineApp;

        /// <summary>
        /// Set when the application logs in while not Running. OnOperatingStateChanged then fires
        /// the start once the Running bit appears.
        /// </summary>
        private bool pending;

        private PELTELOR.ElreVia.Core.Online.OperatingState operatingState;


        internal WatchpointMonitor(int projectHandle, Guid objectGuid)
        {
            this.projectHandle = projectHandle;
            this.objectGuid = objectGuid;
            // The host GUID is resolved only once. If the object does not exist, it stays
            // Guid.Empty, and GetAppGuid then always returns Guid.Empty.
            plcGuid = GetPLCGuid(projectHandle, objectGuid);
        }

        /// <summary>
        /// Re-read on every call and not cached. Guid.Empty is returned when any link is missing:
        /// no host, a host that is not IDeviceObject2, or driver info that is not IDriverInfo2.
        /// </summary>
        private Guid GetAppGuid()
        {
            if (plcGuid != Guid.Empty)
            {
                IMetaObject plcObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, plcGuid);
                if (plcObj != null)
                {
                    IDeviceObject2 devObj = plcObj.Object as IDeviceObject2;
                    if (devObj != null)
                    {
                        IDriverInfo2 di = devObj.DriverInfo as IDriverInfo2;
                        if (di != null)
                            return di.IoApplication;
                    }
                }
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Gets the globally unique identifier of a given objects host.
        /// </summary>
        /// <param name="projectHandle">The handle of the project which is to be used.</param>
        /// <param name="objectGuid">The given objects GUID.</param>
        /// <returns>The host objects GUID or Guid.Empty if there is no object for the given GUID.</returns>
        internal static Guid GetPLCGuid(int projectHandle, Guid objectGuid)
        {
            // If the object has no parent, GetHostStub returns the object's own stub, so its own
            // GUID comes back.
            IMetaObjectStub metaObjectStub = GetHostStub(projectHandle, objectGuid);
            if (metaObjectStub != null)
            {
                return metaObjectStub.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Gets an objects host object from the repository.
        /// </summary>
        /// <param name="nProjectHandle">The project to be used.</param>
        /// <param name="ObjectGuid">The objects globally unique identifier to be checked for.</param>
        /// <returns>Null if nothing was found, otherwise the stub of the stations main object</returns>
        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                // Climbs parent links until it reaches a stub with no parent; for example, a
                // module under a slave under a PLC yields the PLC's stub.
                for (; objStub.ParentObjectGuid != Guid.Empty; objStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objStub.ParentObjectGuid)) {}
                return objStub;
            }
            return null;
        }


        public void Dispose()
        {
            // FireStop runs first. The FireStop inside Stop's UnregisterOnlineApp is then a no-op
            // because the flag is already cleared.
            FireStop();
            Stop();
        }

        private void FireStart()
        {
            if (!monitoring)
            {
                monitoring = true;
                if (StartMonitoring != null)
                    StartMonitoring(this, EventArgs.Empty);
            }
        }

        private void FireStop()
        {
            if (monitoring)
            {
                monitoring = false;
                if (StopMonitoring != null)
                    StopMonitoring(this, EventArgs.Empty);
            }
        }

        public void Start()
        {
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager)APEnvironment.OnlineMgr).AfterApplicationLogin += OnlineManager_AfterApplicationLogin;
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager)APEnvironment.OnlineMgr).AfterDeviceLogout += OnlineManager_AfterDeviceLogout;
            // Only an already logged-in application whose GUID matches the host's IO application
            // is attached.
            Guid gAppGuid = GetAppGuid();
            // foreach logged-in app link events AfterApplicationLogout, AfterLogin 
            foreach (PELTELOR.ElreVia.Core.Online.IOnlineApplication app in ((PELTELOR.ElreVia.Core.Online.IOnlineManager3)APEnvironment.OnlineMgr).GetLoggedInApplications(false))
            {
                if (app.ApplicationGuid == gAppGuid)
                    RegisterOnlineApp(app as PELTELOR.ElreVia.Core.Online.IOnlineApplication13);
            }
        }

        /// <summary>
        /// A null argument, for example from a failed cast to IOnlineApplication13, only clears the
        /// held application. Start fires on IsLoggedIn alone, without checking the operating state;
        /// OnOperatingStateChanged can stop it later if Running is clear.
        /// </summary>
        private void RegisterOnlineApp(PELTELOR.ElreVia.Core.Online.IOnlineApplication13 onlineApp)
        {
            this.onlineApp = onlineApp;
            if (onlineApp != null)
            {
                appGuid = onlineApp.ApplicationGuid;
                onlineApp.OperatingStateChanged += OnOperatingStateChanged;
                onlineApp.AfterApplicationLogin += OnAfterApplicationLogin;
                onlineApp.AfterApplicationLogout += OnAfterApplicationLogout;

                if (onlineApp.IsLoggedIn)
                    FireStart();
            }
        }

        /// <summary>
        /// Handlers are detached before FireStop, so this object gets no further events for the old
        /// application. If none is held, only the fields are reset.
        /// </summary>
        private void UnregisterOnlineApp()
        {
            if (onlineApp != null)
            {
                onlineApp.OperatingStateChanged -= OnOperatingStateChanged;
                onlineApp.AfterApplicationLogin -= OnAfterApplicationLogin;
                onlineApp.AfterApplicationLogout -= OnAfterApplicationLogout;
                FireStop();
            }

            onlineApp = null;
            appGuid = Guid.Empty;
        }

        public void Stop()
        {
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager)APEnvironment.OnlineMgr).AfterApplicationLogin -= OnlineManager_AfterApplicationLogin;
            ((PELTELOR.ElreVia.Core.Online.IOnlineManager)APEnvironment.OnlineMgr).AfterDeviceLogout -= OnlineManager_AfterDeviceLogout;
            UnregisterOnlineApp();
            appGuid = Guid.Empty;
        }

        private void OnAfterApplicationLogout(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
        {
            if (e.GuidObject == appGuid)
            {
                UnregisterOnlineApp();
            }
        }

        private void OnAfterApplicationLogin(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
        {
            if (e.GuidObject == appGuid)
            {
                // Tests the Running flag bit. If it is clear, the start is postponed by setting
                // pending.
                if ((onlineApp.OperatingState & PELTELOR.ElreVia.Core.Online.OperatingState.Running) > 0)
                {
                    pending = false;
                    FireStart();
                }
                else
                    pending = true;
            }
        }

        private void OnBeforeApplicationLogout(object sender, PELTELOR.ElreVia.Core.Online.OnlineCancelEventArgs e)
        {
            if (e.ObjectGuid == appGuid)
            {
                UnregisterOnlineApp();
            }
        }

        /// <summary>
        /// Compares against the host GUID, not the application GUID, so logging out of the whole
        /// PLC also ends monitoring.
        /// </summary>
        private void OnlineManager_AfterDeviceLogout(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
        {
            if (e.GuidObject == plcGuid)
            {
                UnregisterOnlineApp();
            }
        }

        private void OnlineManager_AfterApplicationLogin(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
        {
            // Resolved again at every login, so the host's current driver settings decide which
            // application counts.
            Guid gAppGuid = GetAppGuid();
            if (e.GuidObject == gAppGuid)
            {
                PELTELOR.ElreVia.Core.Online.IOnlineApplication13 app = ((PELTELOR.ElreVia.Core.Online.IOnlineManager)APEnvironment.OnlineMgr).GetApplication(gAppGuid) as PELTELOR.ElreVia.Core.Online.IOnlineApplication13;
                RegisterOnlineApp(app);
            }
        }

        private void OnOperatingStateChanged(object sender, PELTELOR.ElreVia.Core.Online.OnlineEventArgs e)
        {
            if (e.GuidObject == appGuid)
            {
                if (onlineApp != null)
                {
                    operatingState = onlineApp.OperatingState;
                    // Example: after a login while stopped, pending is true, and the change to
                    // Running fires the start. A later change that clears Running fires the stop.
                    // pending is false by then, so a return to Running does not restart monitoring
                    // through this path.
                    if (pending && ((operatingState & PELTELOR.ElreVia.Core.Online.OperatingState.Running) > 0))
                    {
                        pending = false;
                        FireStart();
                    }
                    if (monitoring && ((operatingState & PELTELOR.ElreVia.Core.Online.OperatingState.Running) == 0))
                        FireStop();
                }
            }
        }
    }
}
