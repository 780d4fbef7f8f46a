namespace ShapeMakerManager
{
    public interface ICableShapeWrapper : IDeviceShapeWrapper
    {
        void ApplyShapeFormatting();
    }
}
