/*
 * Wraps a CompactCpuShapeMaker and narrows ShapeMaker to that type; the cast cannot fail because
 * the constructor accepts nothing else.
 */
using DevicesShapeMakers.ShapeMakers.CompactPlcs;

namespace ShapeMakerManager.Wrappers.Shape
{
    internal class CompactCpuShapeWrapper : DeviceShapeWrapper, ICompactCpuShapeWrapper
    {
        public CompactCpuShapeWrapper(CompactCpuShapeMaker shapeMaker) : base(shapeMaker)
        {
        }

        public new CompactCpuShapeMaker ShapeMaker => (CompactCpuShapeMaker) base.ShapeMaker;
    }
}
