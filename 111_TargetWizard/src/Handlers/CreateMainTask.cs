/*
 * Sets up the main task. The task configuration is added first, then a task named MainTask. The
 * reference returned for that task is used to give it fixed cyclic settings and attach the main
 * program.
 */
using CodeObject;
using CdsObjectsHelper.Editors;
using CdsObjectsHelper.Tasks.Service;

using CommunityToolkit.Diagnostics;

using PELTELOR.ElreVia.TaskConfig;

namespace TargetWizard.Handlers
{
    internal class CreateMainTask : ITargetWizardHandler
    {
        private readonly IGroupEditors editors;
        private readonly IAddNewTaskConfigToProject addNewTaskConfigToProject;
        private readonly IAddNewTaskToProject addNewTaskToProject;
        private readonly Programs.IResolvedPrograms resolvedPrograms;

        public CreateMainTask(IGroupEditors editors, IAddNewTaskConfigToProject addNewTaskConfigToProject, IAddNewTaskToProject addNewTaskToProject, Programs.IResolvedPrograms resolvedPrograms)
        {
            Guard.IsNotNull(editors, nameof(editors));
            Guard.IsNotNull(addNewTaskConfigToProject, nameof(addNewTaskConfigToProject));
            Guard.IsNotNull(addNewTaskToProject, nameof(addNewTaskToProject));
            Guard.IsNotNull(resolvedPrograms, nameof(resolvedPrograms));

            this.editors = editors;
            this.addNewTaskConfigToProject = addNewTaskConfigToProject;
            this.addNewTaskToProject = addNewTaskToProject;
            this.resolvedPrograms = resolvedPrograms;
        }

        public void Execute()
        {
            addNewTaskConfigToProject.Execute("Task Configuration");
            ObjectRef taskRef = addNewTaskToProject.Execute("MainTask");
            UpdateTaskWithDefaultValues(taskRef);
        }

        private void UpdateTaskWithDefaultValues(ObjectRef taskRef)
        {
            // With ResolvedPrograms this is the first resolved program, which falls back to
            // PLC_PRG when nothing resolves, so a name is always available.
            string pouName = resolvedPrograms.MainProgramName;
            ITaskObject4 taskObject = editors.GetEditorObject<ITaskObject4>(taskRef).GetObject(true);

            // The task runs cyclically at priority 1 every 20 ms; priority and interval are set as
            // strings, with the unit set separately.
            taskObject.KindOf = KindOfTask.Cyclic;
            taskObject.Priority = "1";
            taskObject.Interval = "20";
            taskObject.IntervalUnit = "ms";
            // Only the main program is attached to MainTask here.
            taskObject.POUs.Add(taskObject.CreatePOU(pouName));
        }
    }
}
