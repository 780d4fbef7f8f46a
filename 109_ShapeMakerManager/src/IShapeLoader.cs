namespace ShapeMakerManager
{
    /// <summary>
    /// Implemented by the plug-ins that bring device types and their shape makers; the repository
    /// lets each loader bind its types once all system instances exist.
    /// </summary>
    public interface IShapeLoader
    {
        void Load(IShapeBuilder builder);
    }
}
