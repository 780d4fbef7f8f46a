/*
 * Creates a task for a named program, returning a boolean result.
 */
namespace TargetWizard.Tasks
{
    public interface ITasksCreator
    {
        bool CreateTask(string programName);
    }
}
