/*
 * Base wrapper that lets shape makers query a DeviceBase: name, data, bitmap, background image and
 * connection checks. Each connection check ends in DeviceBase.CanConnectTo. Derived wrappers add
 * members for cables, modules, racks and compact CPUs.
 */
using PELTELOR.ElreVia.Core.ComponentModel;
using CommunityToolkit.Diagnostics;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using System.Drawing;
using Evsatro.Devices;
using Evsatro.Devices.DeviceData.DevicesBase;
using Evsatro.Devices.ShapeControllers.DevicesBase;

namespace ShapeMakerManager.Wrappers.Base
{
    internal class DeviceBaseWrapper : IDeviceBaseWrapper
    {
        public DeviceBaseWrapper(DeviceBase deviceBase)
        {
            Guard.IsNotNull(deviceBase, nameof(deviceBase));
            
            DeviceBase = deviceBase;
        }

        public string Name => DeviceBase.Name;

        public DeviceBase DeviceBase { get; }

        public DeviceDataBase Data => DeviceBase.Data;

        public object DeviceBaseObject => DeviceBase;

        public Bitmap DeviceBitmap => DeviceBase.DeviceBitmap;

        public DeviceShapeMaker DeviceShapeMaker => (DeviceShapeMaker) DeviceBase.ShapeWrapper.ShapeMakerObject;

        public bool CanConnectTo(IDeviceBaseWrapper deviceWrapper)
        {
            // A null wrapper means no connection rather than an error; a wrapper of another
            // IDeviceBaseWrapper class fails the cast below.
            if (deviceWrapper == null) return false;
            var deviceBase = ((DeviceBaseWrapper) deviceWrapper).DeviceBase;
            return CanConnectTo(deviceBase);
        }

        public bool CanConnectTo(System.Guid deviceGuid, IDeviceBaseWrapper alternativeDeviceWrapper)
        {
            // A device found by guid in the configuration is rebuilt from its data and checked; if
            // none is found, the alternative wrapper is checked instead, and a null one gives
            // false.
            var deviceData = DeviceBase.Data.Configuration.GetDevice(deviceGuid);

            if(deviceData != null)
            {
                var device = DeviceBuilder.CreateDeviceFromData(deviceData);
                return CanConnectTo(device);
            }

            return CanConnectTo(alternativeDeviceWrapper);
        }

        public bool CanConnectTo(DeviceBase deviceBase)
        {
            return DeviceBase.CanConnectTo(deviceBase);
        }

        public Bitmap GetBackgroundImage()
        {
            return DeviceBase.GetBackgroundImage();
        }

        public IDeviceBaseWrapper GetDeviceByShape(object shapeObject)
        {
            var shape = (Nevron.Diagram.NShape) shapeObject;
            var configuration = Data.Configuration;

            // Resolves the shape to its device within this device's configuration, then returns
            // the wrapper held by that device's shape maker.
            return ((DeviceShapeMaker)DeviceBuilder.GetDevice(shape, configuration).ShapeWrapper.ShapeMakerObject).DeviceBaseWrapper;
        }

        public override string ToString()
        {
            return DeviceBase.ToString();
        }
    }
}
