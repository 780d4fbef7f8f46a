/*
 * Contract finding a TreeNode by its full path, scoped to a reference stub.
 */
namespace MMS.Client.Types
{
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Objects;

    public interface ITypeProvider
    {
        TreeNode FindNodeByFullPath(IMetaObjectStub referenceStub, string fullPath);
    }
}
