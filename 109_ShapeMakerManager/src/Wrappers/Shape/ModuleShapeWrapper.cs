/*
 * Wraps a ModuleShapeMaker, narrowing ShapeMaker and passing requests to draw or remove the
 * disconnected signal straight to the maker.
 */
using DevicesShapeMakers.ShapeMakers.DevicesBase;

namespace ShapeMakerManager.Wrappers.Shape
{
    internal class ModuleShapeWrapper : DeviceShapeWrapper, IModuleShapeWrapper
    {
        public ModuleShapeWrapper(ModuleShapeMaker shapeMaker) : base(shapeMaker)
        {
        }

        /// <summary>
        /// This cast cannot fail, since the constructor takes only a ModuleShapeMaker.
        /// </summary>
        public new ModuleShapeMaker ShapeMaker => (ModuleShapeMaker) base.ShapeMaker;

        public void DrawDisconnectedSignal()
        {
            ShapeMaker.DrawDisconnectedSignal();
        }

        public void RemoveDisconnectedSignal()
        {
            ShapeMaker.RemoveDisconnectedSignal();
        }
    }
}
