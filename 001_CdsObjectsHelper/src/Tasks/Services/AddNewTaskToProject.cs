/*
 * Adds a task under the project's existing task configuration. It looks the configuration up
 * through the injected finder, converts the stub to an ObjectRef, and passes that as the parent to
 * the project-adding service with the task factory GUID.
 */
using System;

using CodeObject;
using CdsObjectsHelper.Objects;
using CdsObjectsHelper.Objects.Services;
using CdsObjectsHelper.Tasks.Service;

using CommunityToolkit.Diagnostics;
using CodeBase.Guids;

namespace CdsObjectsHelper.Tasks.Services
{
    class AddNewTaskToProject : IAddNewTaskToProject
    {
        private readonly IAddNewObjectToProject addNewObject;
        private readonly IFinder finder;

        public AddNewTaskToProject(IAddNewObjectToProject addNewObject, IFinder finder)
        {
            Guard.IsNotNull(addNewObject, nameof(addNewObject));
            Guard.IsNotNull(finder, nameof(finder));

            this.addNewObject = addNewObject;
            this.finder = finder;
        }

        public ObjectRef Execute(string taskName)
        {
            var metaObjectStub = finder.GetTaskConfig();

            // A task configuration must already exist; without one this throws
            // InvalidOperationException and creates no task.
            if (metaObjectStub is null)
            {
                throw new InvalidOperationException("The TaskConfiguration object could not be found.");
            }

            var reference = ObjectRef.ToObjectRef(metaObjectStub);

            return addNewObject.Execute(reference, taskName, ObjectGuids.TaskObjectFactoryGuid, AddOptions.None, addArguments: null);
        }
    }
}
