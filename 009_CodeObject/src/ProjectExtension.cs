namespace CodeObject
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;

    /// <summary>
    /// Extends methods for <see cref="IProject"/>.
    /// </summary>
    public static class ProjectExtension
    {
        /// <summary>
        /// Gets the active application object stub.
        /// </summary>
        /// <param name="project">The project object.</param>
        /// <returns>The active application object stub.</returns>
        public static IMetaObjectStub GetActiveApplication(this IProject project)
        {
            if (project == null)
            {
                return null;
            }

            // A null project gives a null stub rather than an exception.
            return Stubber.ToStub(project.Handle, project.ActiveApplication);
        }
    }
}
