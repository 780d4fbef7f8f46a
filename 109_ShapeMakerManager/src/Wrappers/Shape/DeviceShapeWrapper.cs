/*
 * Base wrapper around a DeviceShapeMaker, exposing its shape, name and name updates; subclasses
 * narrow ShapeMaker to their maker types.
 */
using CommunityToolkit.Diagnostics;
using DevicesShapeMakers.ShapeMakers.DevicesBase;

namespace ShapeMakerManager.Wrappers.Shape
{
    internal class DeviceShapeWrapper : IDeviceShapeWrapper
    {
        public DeviceShapeWrapper(DeviceShapeMaker shapeMaker)
        {
            Guard.IsNotNull(shapeMaker, nameof(shapeMaker));
            ShapeMaker = shapeMaker;
            // ShapeWrapped reads shapeMaker.Shape on every access, so replacing the maker's shape
            // later shows through it.
            ShapeWrapped = Wrappers.ShapeWrapped.Wrap(shapeMaker);
        }

        public string Name => Shape.Name;

        public object ShapeMakerObject => ShapeMaker;

        public Nevron.Diagram.NShape Shape => ShapeMaker.Shape;

        public DeviceShapeMaker ShapeMaker { get; }

        public IShapeWrapped ShapeWrapped { get; }
        
        public void UpdateName()
        {
            ShapeMaker.UpdateName();
        }
    }
}
