using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.UpdateDevice
{
    /// <summary>
    /// One device of the project that a newer device description can update: the device, the
    /// description it has and the one it would get. UpdateDevice starts as true.
    /// </summary>
    public class UpdateInformation
    {
        public UpdateInformation(IMetaObjectStub deviceStub, IDeviceIdentification sourceDevDesc, IDeviceIdentification destinationDevDesc)
        {
            this.DeviceStub = deviceStub;
            this.SourceDevDesc = sourceDevDesc;
            this.DestinationDevDesc = destinationDevDesc;
            this.UpdateDevice = true;
        }

        public IMetaObjectStub DeviceStub { get; private set; }

        public IDeviceIdentification SourceDevDesc { get; private set; }

        public IDeviceIdentification DestinationDevDesc { get; private set; }

        public bool UpdateDevice { get; set; }
    }
}
