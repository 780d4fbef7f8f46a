using CodeObject;

namespace CdsObjectsHelper.Tasks.Service
{
    /// <summary>
    /// Adds the task configuration to the scope's application.
    /// </summary>
    public interface IAddNewTaskConfigToProject
    {
        ObjectRef Execute(string taskConfigName);
    }
}
