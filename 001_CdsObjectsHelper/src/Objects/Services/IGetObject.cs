using PELTELOR.ElreVia.Core.Objects;

namespace CdsObjectsHelper.Objects.Services
{
    /// <summary>
    /// Reads a project object through the scope's editors.
    /// </summary>
    public interface IGetObject
    {
        TObject Execute<TObject>(CodeObject.ObjectRef objectRef) where TObject : class;

        TObject Execute<TObject>(IMetaObjectStub stub) where TObject : class;
    }
}
