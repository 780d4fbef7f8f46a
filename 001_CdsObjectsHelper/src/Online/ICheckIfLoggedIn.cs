using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Online
{
    /// <summary>
    /// Tells whether the application of an object is logged in.
    /// </summary>
    public interface ICheckIfLoggedIn
    {
        bool Execute(IMetaObjectStub referenceStub);
    }
}
