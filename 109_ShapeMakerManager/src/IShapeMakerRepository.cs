namespace ShapeMakerManager
{
    /// <summary>
    /// System instance that knows which shape maker draws each device type.
    /// </summary>
    public interface IShapeMakerRepository
    {
    }
}
