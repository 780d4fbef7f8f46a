using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects
{
    /// <summary>
    /// Creates finders bound to a reference object, the primary project or its active application.
    /// </summary>
    public interface IFinderFactory
    {
        IProject PrimaryProject { get; }
        int PrimaryProjectHandle { get; }
        IMetaObjectStub GetActiveApplication();
        IFinder CreateWithoutReference();
        IFinder CreateFromPrimaryProject(System.Guid objectGuid);
        IFinder CreateFrom(CodeObject.ObjectRef? reference);
        IFinder CreateFrom(IMetaObjectStub reference);
        IFinder CreateFromActiveApplication();
    }
}
