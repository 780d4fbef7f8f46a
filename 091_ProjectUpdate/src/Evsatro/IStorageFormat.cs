namespace Evsatro.DiagramEditor
{
    /// <summary>
    /// The storage format of the project file, handed to the project update through its
    /// dependencies.
    /// </summary>
    public interface IStorageFormat
    {
    }
}
