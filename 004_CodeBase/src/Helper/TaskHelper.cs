using System;
using CodeBase.Extensions;
using CodeObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace CodeBase.Helper
{
    /// <summary>
    /// Defines helper methods to call POUs from tasks.
    /// </summary>
    public static class TaskHelper
    {
        /// <summary>
        /// Makes the task <paramref name="taskName"/> of the POU's application call the POU, unless
        /// it does already.
        /// </summary>
        /// <exception cref="InvalidOperationException">The application has no task of that name.</exception>
        public static void AddPouToTask(IMetaObjectStub pouStub, string taskName)
        {
            var taskStub = Finder.GetTaskFrom(pouStub, taskName);
            if (taskStub == null)
            {
                throw new InvalidOperationException("No task named " + taskName + " found for the object " + pouStub.Name);
            }

            EditorHelper.ToGenericEditor(taskStub).TryModifyAndSaveObject(editor =>
            {
                var task = (ITaskObject4)editor.GetObjectToModify().Object;
                if (!task.ContainsPou(pouStub.Name))
                {
                    task.POUs.Add(task.CreatePOU(pouStub.Name));
                }
            });
        }
    }
}
