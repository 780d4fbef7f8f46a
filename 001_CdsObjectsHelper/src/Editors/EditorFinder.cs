namespace CdsObjectsHelper.Editors
{
    /// <summary>
    /// Finds the editors of a scope's objects.
    /// </summary>
    internal class EditorFinder : IEditorFinder
    {
    }
}
