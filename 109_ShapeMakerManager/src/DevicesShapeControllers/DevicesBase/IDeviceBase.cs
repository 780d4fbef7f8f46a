namespace DevicesShapeControllers.DevicesBase
{
    /// <summary>
    /// A device of the configuration diagram (a shape controller), seen by the shape makers and
    /// the library filters without the device types.
    /// </summary>
    public interface IDeviceBase
    {
        string Name { get; }
    }
}
