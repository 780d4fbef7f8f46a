namespace Evsatro.Devices.ShapeControllers.DevicesBase
{
    using System;
    using Evsatro.Devices.DeviceData.DevicesBase;

    /// <summary>
    /// A cable type: it joins a port of one device to a port of another.
    /// </summary>
    public class CableBase : DeviceBase
    {
        /// <summary>
        /// Gets the type of this device's data.
        /// </summary>
        public override Type DataType
        {
            get { return typeof(CableDataBase); }
        }

        /// <summary>
        /// Gets the cable data.
        /// </summary>
        public new CableDataBase Data
        {
            get { return base.Data as CableDataBase; }
        }

        /// <summary>
        /// Joins one end of the cable to a port of the device.
        /// </summary>
        /// <param name="isConnectTo">True for the end, false for the start of the cable.</param>
        /// <param name="device">The device.</param>
        /// <param name="modulePortNum">The port of the device.</param>
        public void Connect(bool isConnectTo, DeviceBase device, byte modulePortNum)
        {
            Guid deviceGuid = device.Data != null ? device.Data.UniqueId : Guid.Empty;

            if (isConnectTo)
            {
                this.Data.ToDeviceGuid = deviceGuid;
                this.Data.ToDevicePort = modulePortNum;
            }
            else
            {
                this.Data.FromDeviceGuid = deviceGuid;
                this.Data.FromDevicePort = modulePortNum;
            }
        }

        /// <summary>
        /// Frees one end of the cable.
        /// </summary>
        /// <param name="isDisconnectTo">True for the end, false for the start of the cable.</param>
        public void Disconnect(bool isDisconnectTo)
        {
            if (isDisconnectTo)
            {
                this.Data.ToDeviceGuid = Guid.Empty;
                this.Data.ToDevicePort = 0;
            }
            else
            {
                this.Data.FromDeviceGuid = Guid.Empty;
                this.Data.FromDevicePort = 0;
            }
        }
    }
}
