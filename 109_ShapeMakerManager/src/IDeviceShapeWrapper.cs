namespace ShapeMakerManager
{
    /// <summary>
    /// The shape maker of a device and the shape it draws.
    /// </summary>
    public interface IDeviceShapeWrapper
    {
        string Name { get; }

        object ShapeMakerObject { get; }

        IShapeWrapped ShapeWrapped { get; }

        void UpdateName();
    }
}
