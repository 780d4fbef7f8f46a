namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// Finds the editors of a scope's objects.
    /// </summary>
    public interface IEditorFinder
    {
    }
}
