using System.Drawing;
using ShapeMakerManager;

namespace DevicesShapeControllers.DevicesBase
{
    /// <summary>
    /// Creates the shapes of the devices and answers what the diagram needs to know about them.
    /// </summary>
    public interface IShapeHandler
    {
        Size DefaultIconImageSize { get; }

        IDeviceShapeWrapper WrapShape(IDeviceBase device);

        IDeviceShapeWrapper WrapShape(IDeviceBase device, IShapeWrapped shapeWrapped);

        IShapeWrapped WrapShape(object shapeObject);

        void ProtectFromDelete(IDeviceBase device);
    }
}
