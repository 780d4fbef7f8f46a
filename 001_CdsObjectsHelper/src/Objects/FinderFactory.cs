/*
 * Creates finders anchored at a given reference, at an object of the primary project, or at the
 * primary project's active application. The primary project is read from the project list on each
 * access. When there is no primary project, the handle is -1, the active application stub is null
 * and the active-application finder has no reference.
 */
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects
{
    [TypeGuid("{E1754E2E-1ACB-4425-9AE5-5EEAB56284BF}")]
    internal class FinderFactory : IFinderFactory
    {
        private readonly IProjects projects;
        private readonly IStubber stubber;

        public FinderFactory()
            : this(AP.Deps.Engine.Projects, AP.Deps.Stubber)
        {
        }

        public FinderFactory(IProjects projects, IStubber stubber)
        {
            Guard.IsNotNull(projects, nameof(projects));
            Guard.IsNotNull(stubber, nameof(stubber));

            this.projects = projects;
            this.stubber = stubber;
        }

        public IProject PrimaryProject => projects.PrimaryProject;
        /// <summary>
        /// For example, with no primary project CreateFromPrimaryProject builds a reference with
        /// handle -1, so the resulting finder reports HasProject false and IsEmpty true.
        /// </summary>
        public int PrimaryProjectHandle => PrimaryProject?.Handle ?? -1;

        public IMetaObjectStub GetActiveApplication()
        {
            return PrimaryProject != null
                ? stubber.ToStub(PrimaryProject.Handle, PrimaryProject.ActiveApplication)
                : null;
        }

        public IFinder CreateWithoutReference()
        {
            return new Finder();
        }

        public IFinder CreateFromPrimaryProject(System.Guid objectGuid)
        {
            var reference = new CodeObject.ObjectRef(PrimaryProjectHandle, objectGuid);
            return CreateFrom(reference);
        }

        public IFinder CreateFrom(CodeObject.ObjectRef? reference)
        {
            return new Finder(reference);
        }

        public IFinder CreateFrom(IMetaObjectStub reference)
        {
            return new Finder(reference);
        }

        public IFinder CreateFromActiveApplication()
        {
            // Without a primary project there is no active application, so an empty finder is
            // returned instead of a reference with handle -1.
            if (PrimaryProject == null)
            {
                return CreateWithoutReference();
            }

            var activeRef = new CodeObject.ObjectRef(
                PrimaryProject.Handle,
                PrimaryProject.ActiveApplication);

            return CreateFrom(activeRef);
        }
    }
}
