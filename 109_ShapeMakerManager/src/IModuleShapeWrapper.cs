namespace ShapeMakerManager
{
    public interface IModuleShapeWrapper : IDeviceShapeWrapper
    {
        void DrawDisconnectedSignal();

        void RemoveDisconnectedSignal();
    }
}
