namespace ShapeMakerManager
{
    public interface ICompactCpuShapeWrapper : IDeviceShapeWrapper
    {
    }
}
