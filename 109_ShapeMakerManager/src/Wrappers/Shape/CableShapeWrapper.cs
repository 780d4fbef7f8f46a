/*
 * Wraps a CableShapeMaker, narrowing ShapeMaker and forwarding shape formatting to it.
 */
using DevicesShapeMakers.ShapeMakers.DevicesBase;

namespace ShapeMakerManager.Wrappers.Shape
{
    internal class CableShapeWrapper : DeviceShapeWrapper, ICableShapeWrapper
    {
        public CableShapeWrapper(CableShapeMaker shapeMaker) : base(shapeMaker)
        {
        }

        /// <summary>
        /// The cast holds because the constructor accepts only a CableShapeMaker.
        /// </summary>
        public new CableShapeMaker ShapeMaker => (CableShapeMaker) base.ShapeMaker;

        public void ApplyShapeFormatting()
        {
            ShapeMaker.ApplyShapeFormatting();
        }
    }
}
