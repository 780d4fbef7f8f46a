namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Moves an object under another parent of the same project.
    /// </summary>
    public interface IMoveObjectInProject
    {
        void Execute(CodeObject.ObjectRef objectRef, CodeObject.ObjectRef newParentRef);
    }
}
