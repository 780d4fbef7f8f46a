namespace ShapeMakerManager
{
    public interface IRackShapeWrapper : IDeviceShapeWrapper
    {
    }
}
