using CodeObject;
using CodeBase.Guids;
using CdsObjectsHelper.Objects.Services;
using CommunityToolkit.Diagnostics;

namespace CdsObjectsHelper.Gvls.Services
{
    /// <summary>
    /// Adds a global variable list through its object factory in a folder path.
    /// </summary>
    internal class AddNewGvlToProject : IAddNewGvlToProject
    {
        private readonly IAddNewObjectToFolder addObjectToFolder;

        public AddNewGvlToProject(IAddNewObjectToFolder addObjectToFolder)
        {
            Guard.IsNotNull(addObjectToFolder, nameof(addObjectToFolder));
            this.addObjectToFolder = addObjectToFolder;
        }

        public ObjectRef Execute(string path, string gvlName) =>
            addObjectToFolder.Execute(path, gvlName, ObjectGuids.GVLObjectFactoryGuid);
    }
}
