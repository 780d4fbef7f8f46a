/*
 * Turns devices into diagram shape wrappers and marks devices as protected from deletion. Shape
 * creation goes through the repository from AP.Deps for the shape maker and through WrapperFactory
 * for the wrapper. The NShape casts mean every shape object passed in must be a Nevron diagram
 * shape.
 */
using PELTELOR.ElreVia.Core.Components;
using CommunityToolkit.Diagnostics;
using DevicesShapeControllers.DevicesBase;
using ShapeMakerManager.Wrappers.Shape;
using Evsatro.Devices.ShapeControllers.DevicesBase;
using Nevron.Diagram;
using System.Drawing;
using ShapeMakerManager.Wrappers;

namespace ShapeMakerManager
{
    [TypeGuid("{44B7618B-CCEB-4F19-9EEA-6823F5B6AEEF}")]
    internal class ShapeHandler : IShapeHandler
    {
        public Size DefaultIconImageSize { get; } = NMaster.DefaultIconImageSize.ToSize();

        public IDeviceShapeWrapper WrapShape(IDeviceBase device, IShapeWrapped shapeWrapped)
        {
            Guard.IsNotNull(device, nameof(device));
            Guard.IsNotNull(shapeWrapped, nameof(shapeWrapped));

            // The new shape maker's own shape is replaced by the given one; the wrapper's
            // ShapeWrapped reads ShapeMaker.Shape on each access, so it then reports the replaced
            // shape.
            var deviceShapeWrapper = (DeviceShapeWrapper) WrapShape(device);
            deviceShapeWrapper.ShapeMaker.Shape = ((ShapeWrapped) shapeWrapped).Shape;
            return deviceShapeWrapper;
        }

        public IDeviceShapeWrapper WrapShape(IDeviceBase device)
        {
            Guard.IsNotNull(device, nameof(device));
            // CreateShapeMaker is internal to ShapeMakerRepository, hence the cast from the
            // interface.
            var deviceShapeMaker = (AP.Deps.ShapeMakerRepository as ShapeMakerRepository).CreateShapeMaker(device);
            return WrapperFactory.CreateShapeWrapper(deviceShapeMaker);
        }

        public void ProtectFromDelete(IDeviceBase device)
        {
            ProtectFromDelete((DeviceBase)device);
        }

        public void ProtectFromDelete(DeviceBase device)
        {
            var nShape = (NShape) device.ShapeWrapper.ShapeWrapped.ShapeObject;
            var data = device.Data;

            // The Delete bit is ORed into the existing mask, so protections already set stay in
            // place.
            nShape.Protection = new NAbilities(nShape.Protection.Mask | AbilitiesMask.Delete);
            data.Attributes |= Evsatro.Devices.DeviceData.DeviceAttributes.IsProtected;
        }
        
        public IShapeWrapped WrapShape(object shapeObject)
        {
            return ShapeWrapped.Wrap((NShape) shapeObject);
        }
    }
}
