namespace CdsObjectsHelper.Devices.Values
{
    /// <summary>
    /// Registers value converters; plug-ins add their own beside the built-in ones.
    /// </summary>
    public interface IValueInitializer
    {
        void Initialize(IValueBuilder valueBuilder);
    }
}
