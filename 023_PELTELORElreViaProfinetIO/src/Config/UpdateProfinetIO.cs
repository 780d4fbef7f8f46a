using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Notes which devices have their description updated, from DeviceUpdating to DeviceUpdated.
    /// </summary>
    internal class UpdateProfinetIO
    {
        private readonly HashSet<Guid> updating = new HashSet<Guid>();

        internal void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            updating.Add(e.ObjectGuid);
        }

        internal void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            updating.Remove(e.ObjectGuid);
        }
    }
}
