/*
 * Raises StartMonitoring and StopMonitoring as the IO application of the PLC that owns a given
 * object logs in, enters or leaves Run, and logs out. The constructor resolves the PLC as the root
 * of the object's parent chain. Start subscribes to online manager events and registers a matching
 * application that is already logged in; Stop and Dispose remove those subscriptions. Once an
 * application is registered, its own events drive StartWhenRunning and OnOperatingStateChanged,
 * and pending carries a login that happened before Run.
 */
using System;
using System.ComponentModel.Design;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.OnlineStatus
{
    internal class WatchpointMonitor : IDisposable
    {
        public delegate void MonitoringEventHandler(object sender, EventArgs e);
        public event MonitoringEventHandler StartMonitoring;
        public event MonitoringEventHandler StopMonitoring;

        private bool monitoring;
        public bool IsMonitoring
        {
            get { return monitoring; }
            private set { monitoring = value; }
        }

        private readonly int projectHandle;
        private Guid objectGuid = Guid.Empty;
        private Guid plcGuid = Guid.Empty;
        private Guid appGuid = Guid.Empty;
        private IOnlineManager5 onlineManager;
        private IOnlineApplication13 onlineApp;
        /// <summary>
        /// pending is true from a login seen outside Run until the first state change that reports
        /// Run.
        /// </summary>
        private bool pending;
        private OperatingState operatingState;

        internal WatchpointMonitor(int projectHandle, Guid objectGuid)
        {
            this.projectHandle= projectHandle;
            this.objectGuid = objectGuid;
            // plcGuid is fixed at construction. It is Guid.Empty when the object guid is empty or
            // the object does not exist.
            plcGuid = GetPLCGuid(projectHandle, objectGuid);
        }

        /// <summary>
        /// Walks from the PLC object through its device object and driver info to the IO
        /// application guid, and returns Guid.Empty if any step is missing. The guid is looked up
        /// on each call rather than cached.
        /// </summary>
        private Guid GetAppGuid()
        {
            if (plcGuid != Guid.Empty)
            {
                IMetaObject plcObject = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, plcGuid);
                if (plcObject != null)
                {
                    IDeviceObject2 devObject = plcObject.Object as IDeviceObject2;
                    if (devObject != null)
                    {
                        IDriverInfo2 plcInfo = devObject.DriverInfo as IDriverInfo2;
                        if (plcInfo != null)
                        {
                            return plcInfo.IoApplication;
                        }
                    }
                }
            }
            return Guid.Empty;
        }

        internal static Guid GetPLCGuid(int projectHandle, Guid objectGuid)
        {
            IMetaObjectStub stub = GetHostStub(projectHandle, objectGuid); 
            if (stub != null)
            {
                return stub.ObjectGuid;
            }
            return Guid.Empty;
        }

        internal static IMetaObjectStub GetHostStub(int nProjectHandle, Guid ObjectGuid)
        {
            if (ObjectGuid != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, ObjectGuid))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, ObjectGuid);
                // Follows ParentObjectGuid links until it reaches a stub with no parent, so the
                // returned stub is the top of the object's tree. An object that is already
                // top-level is returned as it is.
                while (stub.ParentObjectGuid != Guid.Empty)
                {
                    stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, stub.ParentObjectGuid); 
                } 
                return stub;
            }
            return null;
        }

        #region start/stop monitoring

        /// <summary>
        /// StopMonitoring is raised before the subscriptions are removed, and only if monitoring
        /// was on.
        /// </summary>
        public void Dispose()
        {
            FireStop();
            Stop();
        }

        private void FireStart()
        {
            // Because of the flag, a second FireStart without a FireStop in between raises
            // nothing, and FireStop works the same way.
            if (!monitoring)
            {
                monitoring = true;
                if (StartMonitoring != null)
                {
                    StartMonitoring(this, EventArgs.Empty);
                }
            }
        }

        private void FireStop()
        {
            if (monitoring)
            {
                monitoring = false;
                if (StopMonitoring != null)
                {
                    StopMonitoring(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        /// <summary>
        /// Takes the online manager from the environment and does nothing further if it is null.
        /// Any logged-in application whose guid equals the PLC's IO application guid is registered.
        /// </summary>
        public void Start()
        {
            onlineManager = APEnvironment.OnlineMgr;
            if (onlineManager != null)
            {
                onlineManager.AfterApplicationLogin += OnlineManager_AfterApplicationLogin;
                onlineManager.AfterDeviceLogout += OnlineManager_AfterDeviceLogout;

                Guid appGuid2 = GetAppGuid();
                foreach (IOnlineApplication onlineApp in onlineManager.GetLoggedInApplications(false))
                {
                    if (onlineApp.ApplicationGuid == appGuid2)
                    {
                        RegisterOnlineApp(onlineApp as IOnlineApplication13);
                    }
                }
            }
        }

        /// <summary>
        /// A null argument, for example when the cast to IOnlineApplication13 fails, leaves
        /// onlineApp null and subscribes nothing.
        /// </summary>
        private void RegisterOnlineApp(IOnlineApplication13 onlineApp)
        {
            this.onlineApp = onlineApp;
            if (onlineApp != null)
            {
                appGuid = onlineApp.ApplicationGuid;
                onlineApp.OperatingStateChanged += OnOperatingStateChanged;
                onlineApp.AfterApplicationLogin += OnAfterApplicationLogin;
                onlineApp.AfterApplicationLogout += OnAfterApplicationLogout;
                // An application already logged in is started as in OnAfterApplicationLogin.
                if (onlineApp.IsLoggedIn)
                {
                    StartWhenRunning();
                }
            }
        }

        private void UnregisterOnlineApp()
        {
            if (onlineApp != null)
            {
                onlineApp.OperatingStateChanged -= OnOperatingStateChanged;
                onlineApp.AfterApplicationLogin -= OnAfterApplicationLogin;
                onlineApp.AfterApplicationLogout -= OnAfterApplicationLogout;
                // Listeners are told about the stop before the application reference is dropped.
                FireStop();
            }
            onlineApp = null;
            appGuid = Guid.Empty;
        }

        /// <summary>
        /// Detaches from the online manager first and then from the application. Calling it again
        /// does nothing harmful, because both steps check for null.
        /// </summary>
        public void Stop()
        {
            if (onlineManager != null)
            {
                onlineManager.AfterApplicationLogin -= OnlineManager_AfterApplicationLogin;
                onlineManager.AfterDeviceLogout -= OnlineManager_AfterDeviceLogout;
                onlineManager = null; 
            }
            UnregisterOnlineApp();
            appGuid = Guid.Empty;
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == appGuid)
            {
                UnregisterOnlineApp();
            }
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == appGuid)
            {
                StartWhenRunning();
            }
        }

        private void StartWhenRunning()
        {
            // If the application is not yet in Run, pending defers the start until
            // OnOperatingStateChanged reports Run.
            // operatingState is not up to date when AfterApplicationLogin is called
            if ((onlineApp.OperatingState & OperatingState.Run) != 0)
            {
                pending = false;
                FireStart();
            }
            else
            {
                pending = true;
            }
        }
        
        private void OnBeforeApplicationLogout(object sender, OnlineCancelEventArgs e)
        {
            if (e.ObjectGuid == appGuid)
            {
                UnregisterOnlineApp();
            }
        }

        private void OnlineManager_AfterDeviceLogout(object sender, OnlineEventArgs e)
        {
            // A logout of the PLC device itself, matched on plcGuid, also drops the registered
            // application.
            if (e.GuidObject == plcGuid)
            {
                UnregisterOnlineApp();
            }
        }

        private void OnlineManager_AfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // The IO application guid is resolved again on every login, and only a login of that
            // application registers it.
            Guid appGuid2 = GetAppGuid();
            if (e.GuidObject == appGuid2)
            {
                IOnlineApplication13 onlineApp = APEnvironment.OnlineMgr.GetApplication(appGuid2) as IOnlineApplication13;
                RegisterOnlineApp(onlineApp);
            }
        }

        private void OnOperatingStateChanged(object sender, OnlineEventArgs e)
        {
            if (e.GuidObject == appGuid && onlineApp != null)
            {
                // Entering Run completes a pending start, and leaving Run while monitoring raises
                // StopMonitoring. For example, a login during Stop sets pending, and the next
                // change to Run raises StartMonitoring.
                operatingState = onlineApp.OperatingState;
                if (pending && (operatingState & OperatingState.Run) != 0)
                {
                    pending = false;
                    FireStart();
                }
                if (monitoring && (operatingState & OperatingState.Run) == 0)
                {
                    FireStop();
                }
            }
        }

    }
}
