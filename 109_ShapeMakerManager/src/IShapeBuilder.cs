using DevicesShapeControllers.DevicesBase;

namespace ShapeMakerManager
{
    /// <summary>
    /// Binds a device type to the shape maker type that draws it.
    /// </summary>
    public interface IShapeBuilder
    {
        void Bind<TDeviceBase, TShapeMaker>()
            where TDeviceBase : IDeviceBase, new()
            where TShapeMaker : class;
    }
}
