/*
 * Adds a task configuration object with the given name to the application. It calls the
 * application-adding service with the task configuration factory GUID, the Rename option and no
 * extra arguments.
 */
using CodeObject;
using CdsObjectsHelper.Objects.Services;
using CdsObjectsHelper.Tasks.Service;

using CommunityToolkit.Diagnostics;
using CodeBase.Guids;

namespace CdsObjectsHelper.Tasks.Services
{
    class AddNewTaskConfigToProject : IAddNewTaskConfigToProject
    {
        private readonly IAddNewObjectToApplication addNewObjectToApplication;

        public AddNewTaskConfigToProject(IAddNewObjectToApplication addNewObjectToApplication)
        {
            Guard.IsNotNull(addNewObjectToApplication, nameof(addNewObjectToApplication));

            this.addNewObjectToApplication = addNewObjectToApplication;
        }

        public ObjectRef Execute(string taskConfigName) =>
            addNewObjectToApplication.Execute(
                taskConfigName, ObjectGuids.TaskConfigurationFactoryGuid, AddOptions.Rename, addArguments: null
            );
    }
}
