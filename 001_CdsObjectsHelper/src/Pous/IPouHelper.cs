using PELTELOR.ElreVia.Core.Objects;
using CodeObject;

namespace CdsObjectsHelper.Pous
{
    /// <summary>
    /// Replaces the structured text of a POU's declaration and implementation.
    /// </summary>
    public interface IPouHelper
    {
        bool UpdateST(ObjectRef pouRef, string interfaceContent, string implementationContent);

        bool UpdateST(IMetaObjectStub pouStub, string interfaceContent, string implementationContent);

        bool UpdateST(IEditor pouEditor, string interfaceContent, string implementationContent);
    }
}
