namespace MMS.Client.Types
{
    using System.Windows.Forms;
    using _3S.ElreVia.Core.Objects;

    /// <summary>
    /// Finds a type tree node by its full path.
    /// </summary>
    public interface ITypeProvider
    {
        TreeNode FindNodeByFullPath(IMetaObjectStub referenceStub, string fullPath);
    }
}
