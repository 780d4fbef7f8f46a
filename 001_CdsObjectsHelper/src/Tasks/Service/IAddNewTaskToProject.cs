using CodeObject;

namespace CdsObjectsHelper.Tasks.Service
{
    /// <summary>
    /// Adds a task to the task configuration of the scope's application.
    /// </summary>
    public interface IAddNewTaskToProject
    {
        ObjectRef Execute(string taskName);
    }
}
