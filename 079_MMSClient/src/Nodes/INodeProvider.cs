namespace MMS.Client.Nodes
{
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBaseUI.Grid;

    /// <summary>
    /// Contract building WinForms tree views from an IED stub, separately for LN and LN0. It also
    /// adds a node, using an AddNodeWindow, a data grid, the clicked cell and a column name.
    /// </summary>
    public interface INodeProvider
    {
        TreeView CreateLNTreeView(IMetaObjectStub iedStub);

        TreeView CreateLN0TreeView(IMetaObjectStub iedStub);

        void AddNode(AddNodeWindow addNodeWindow, DeviceDataGrid dataGrid, DataGridViewCell dataGridViewCellclicked, string columnName);
    }
}
