using System;
using System.IO;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.IDeviceEditorCANBusDevice
{
    /// <summary>
    /// Writes the EDS file of a CANopen local device (slave) of a project into a stream.
    /// </summary>
    public interface ISlaveEDSFileBuilder
    {
        bool GetEDSFileStream(int nProjectHandle, Guid slaveGuid, Stream stream, string stFileName);
    }
}
