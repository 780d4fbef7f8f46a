using System;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineStatus
{
    /// <summary>
    /// Follows the online state of a PROFINET master and whether its diagnosis is monitored.
    /// </summary>
    internal class DiagManager
    {
        internal int ProjectHandle { get; private set; }
        internal Guid ObjectGuid { get; private set; }
        internal bool Online { get; set; }
        internal bool Monitoring { get; private set; }
        internal bool Registered { get; private set; }

        internal DiagManager(int projectHandle, Guid objectGuid)
        {
            this.ProjectHandle = projectHandle;
            this.ObjectGuid = objectGuid;
            this.Registered = true;
        }

        internal void StartMonitoring(object sender, EventArgs e)
        {
            Monitoring = Registered && Online;
        }

        internal void StopMonitoring(object sender, EventArgs e)
        {
            Monitoring = false;
            Online = false;
        }

        internal void Unregister()
        {
            Monitoring = false;
            Registered = false;
        }
    }

    /// <summary>
    /// The diagnosis manager of a controller that works as a PROFINET device.
    /// </summary>
    internal class DiagManagerDevice : DiagManager
    {
        internal DiagManagerDevice(int projectHandle, Guid objectGuid)
            : base(projectHandle, objectGuid)
        {
        }
    }
}
