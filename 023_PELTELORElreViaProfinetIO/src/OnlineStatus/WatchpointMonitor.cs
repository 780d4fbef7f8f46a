/*
 * Relays the online manager's application login and logout events as StartMonitoring and
 * StopMonitoring. Events are only relayed between Start and Stop.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// Raises StartMonitoring when an application logs in and StopMonitoring when it logs out,
    /// while started.
    /// </summary>
    internal class WatchpointMonitor
    {
        public delegate void MonitoringEventHandler(object sender, EventArgs e);
        public event MonitoringEventHandler StartMonitoring;
        public event MonitoringEventHandler StopMonitoring;

        private readonly IProject project;

        internal WatchpointMonitor(IProject project)
        {
            this.project = project;
        }

        internal void Start()
        {
            // Each call adds another subscription, so calling Start twice raises every event
            // twice. Each Start needs its own Stop.
            APEnvironment.OnlineMgr.AfterApplicationLogin += OnAfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout += OnAfterApplicationLogout;
        }

        internal void Stop()
        {
            APEnvironment.OnlineMgr.AfterApplicationLogin -= OnAfterApplicationLogin;
            APEnvironment.OnlineMgr.AfterApplicationLogout -= OnAfterApplicationLogout;
        }

        private void OnAfterApplicationLogin(object sender, OnlineEventArgs e)
        {
            // The online event arguments are passed on as plain EventArgs. With no subscribers the
            // null-conditional call does nothing.
            StartMonitoring?.Invoke(this, e);
        }

        private void OnAfterApplicationLogout(object sender, OnlineEventArgs e)
        {
            StopMonitoring?.Invoke(this, e);
        }
    }
}
