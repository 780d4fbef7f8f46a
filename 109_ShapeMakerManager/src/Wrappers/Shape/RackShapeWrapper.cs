/*
 * Wraps a RackShapeMaker and narrows ShapeMaker to it; the cast holds since the constructor
 * accepts only that type.
 */
using DevicesShapeMakers.ShapeMakers.DevicesBase;

namespace ShapeMakerManager.Wrappers.Shape
{
    internal class RackShapeWrapper : DeviceShapeWrapper, IRackShapeWrapper
    {
        public RackShapeWrapper(RackShapeMaker shapeMaker) : base(shapeMaker)
        {
        }

        public new RackShapeMaker ShapeMaker => (RackShapeMaker) base.ShapeMaker;
    }
}
