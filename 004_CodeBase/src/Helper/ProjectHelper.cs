using System;
using CodeObject;
using PELTELOR.ElreVia.Core;

namespace CodeBase.Helper
{
    /// <summary>
    /// Defines helper methods to manipulate project structure.
    /// </summary>
    public static class ProjectHelper
    {
        #region I Project

        /// <summary>
        /// Gets the application name of a project.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>Returns the application name. Returns <c>null</c> when there is no application in a project.</returns>
        [Obsolete("MULTI-TARGET. Use CodeObject.Finder.GetApplicationFrom().")]
        public static string GetApplicationName(int projectHandle)
        {
            IProject project = AP.Deps.Engine.Projects.GetProjectByHandle(projectHandle);
            // This returns null both for an unknown handle and for a project whose active
            // application is missing.
            return project != null && AP.Deps.ObjectMgr.ExistsObject(projectHandle, project.ActiveApplication)
                ? AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, project.ActiveApplication).Name
                : null;
        }

        #endregion
    }
}
