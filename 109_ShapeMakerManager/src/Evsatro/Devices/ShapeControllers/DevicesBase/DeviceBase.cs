namespace Evsatro.Devices.ShapeControllers.DevicesBase
{
    using System;
    using System.Drawing;
    using DevicesShapeControllers.DevicesBase;
    using Evsatro.Devices.DeviceData.DevicesBase;
    using ShapeMakerManager;

    /// <summary>
    /// A device type of the configuration diagram (its shape controller); its data holds what is
    /// kept of one device of that type.
    /// </summary>
    public class DeviceBase : IDeviceBase
    {
        /// <summary>
        /// The shape of the device, made on first use.
        /// </summary>
        private IDeviceShapeWrapper shapeWrapper;

        /// <summary>
        /// Gets the device type name.
        /// </summary>
        public virtual string Name
        {
            get { return this.GetType().Name; }
        }

        /// <summary>
        /// Gets the identification id of the device in the device repository.
        /// </summary>
        public virtual string DeviceId
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Gets the library category (band) of the device.
        /// </summary>
        public virtual int Category
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the family of the device (see DeviceCategories); 0 for none.
        /// </summary>
        public virtual int Family
        {
            get { return 0; }
        }

        /// <summary>
        /// Gets the type of this device's data.
        /// </summary>
        public virtual Type DataType
        {
            get { return typeof(DeviceDataBase); }
        }

        /// <summary>
        /// Gets or sets the data of the device.
        /// </summary>
        public DeviceDataBase Data { get; set; }

        /// <summary>
        /// Gets the image of the device shown in trees and lists.
        /// </summary>
        public virtual Bitmap DeviceBitmap
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets the shape of the device; unless the diagram sets it, the host's shape
        /// handler makes it on first use.
        /// </summary>
        public IDeviceShapeWrapper ShapeWrapper
        {
            get { return this.shapeWrapper ?? (this.shapeWrapper = DeviceBuilder.ShapeHandler.WrapShape(this)); }
            set { this.shapeWrapper = value; }
        }

        /// <summary>
        /// Tells whether the device can be connected to another one; none can unless a device type says so.
        /// </summary>
        /// <param name="deviceBase">The other device.</param>
        /// <returns>True when the two can be connected.</returns>
        public virtual bool CanConnectTo(DeviceBase deviceBase)
        {
            return false;
        }

        /// <summary>
        /// Gets the background image of the device's shape.
        /// </summary>
        /// <returns>The image, or null.</returns>
        public virtual Bitmap GetBackgroundImage()
        {
            return this.DeviceBitmap;
        }

        /// <summary>
        /// Gives the device type name.
        /// </summary>
        /// <returns>The name.</returns>
        public override string ToString()
        {
            return this.Name;
        }
    }
}
