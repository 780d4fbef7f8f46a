/*
 * Lets the user pick PDOs of one type (TPDO or RPDO) from a device description list, leaving out
 * those already in the configuration. SetFormData must run first: it builds a PDONodeModel in
 * which each PDO is a root PDONode, with one PDOMappingNode child per mapping entry. The view then
 * draws PDO rows in bold and greys out mapping rows of PDOs whose mapping is read-only. Each
 * selection change rebuilds the chosen list and enables OK only for an allowed selection.
 * GetFormData hands back clones, so the caller can change them without touching the PDOs shown in
 * the tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    /// <summary>
    /// define a form containing a tree view with node PDO
    /// </summary>
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_device_pdos.htm")]
    public partial class AddPDOForm : Form
    {
        /// <summary>
        /// Tree model rebuilt by each SetFormData call; NumberOfItems reads through it.
        /// </summary>
        private PDONodeModel _model;
        /// <summary>
        /// PDOs behind the current selection, replaced on every selection change and emptied when
        /// the selection is not allowed.
        /// </summary>
        private List<PDO> _lPdos;
        /// <summary>
        /// Upper bound on the number of selected tree nodes, mapping rows included.
        /// </summary>
        private int _maxSelectionCount;

        public AddPDOForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cloned chosen PDOs
        /// </summary>
        public List<PDO> GetFormData()
        {
            // Each PDO is cloned, so edits made by the caller never reach the objects held by the
            // tree nodes.
            List<PDO> lIEDSPdos = new List<PDO>();
            foreach (PDO pdo in _lPdos)
            {
                lIEDSPdos.Add(pdo.Clone() as PDO);
            }
            return lIEDSPdos;
        }

        /// <summary>
        /// Display the form : setup EDS list (TPDOs/RPDOs) but not the config existing ones
        /// </summary>
        public void SetFormData(PDOType eType, SortedList<uint, PDO> lEDSPDOs, SortedList<uint, PDO> lConfigPDOs, int maxSelectionCount)
        {
            _maxSelectionCount = maxSelectionCount;

            // Define a new model for use with the _pdoView
            _model = new PDONodeModel(_PDOView);

            // Filter by type, then by index. For example, with eType TPDO and config keys
            // {0x1800}, an EDS TPDO at 0x1800 is skipped, while 0x1801 is added as a root row.
            foreach (PDO pdo in lEDSPDOs.Values)
            {
                if (pdo.Type == eType && !lConfigPDOs.TryGetValue(pdo.uiPDOIndex, out _))
                    _model.AddPDONode(pdo);
            }
            
            // The model is attached only after all rows are added, and Refresh then redraws the
            // view with them.
            _PDOView.Model = _model;
            _PDOView.Refresh();
        }

        public uint NumberOfItems {
            get => _model.NumberOfItems;
        }

        /// <summary>
        /// A selection is allowed when 1 to _maxSelectionCount nodes are selected and at least one
        /// of them is a PDO row. Mapping rows count toward the limit but add nothing. With max 2,
        /// one PDO row plus one of its mapping rows gives a list of one PDO and enables OK. Three
        /// selected rows of any kind disable OK and leave the list empty.
        /// </summary>
        private void _PDOView_SelectionChanged(object sender, EventArgs e)
        {
            // add the PDO associated to each of the selected nodes into the _lPdos list
            bool bValid = false;
            _lPdos = new List<PDO>();
            if (_PDOView.SelectedNodes.Count > 0 && _PDOView.SelectedNodes.Count <= _maxSelectionCount)
            {
                foreach (TreeTableViewNode node in _PDOView.SelectedNodes)
                {
                    if (_PDOView.GetModelNode(node) is PDONode pdoNode)
                    {
                        _lPdos.Add(pdoNode.ItemData);
                        bValid = true;
                    }
                }
            }

            if (bValid)
                this._btOK.Enabled = true;
            else
            {
                this._btOK.Enabled = false;
                this._lPdos.Clear();
            }
        }

        /// <summary>
        /// Double-clicking a single PDO row closes the dialog with OK. The chosen PDO comes from
        /// the list the selection handler built.
        /// </summary>
        private void _PDOView_DoubleClick(object sender, EventArgs e)
        {
            if (_PDOView.SelectedNodes.Count == 1 && _PDOView.GetModelNode(_PDOView.SelectedNodes[0]) is PDONode)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }

    /// <summary>
    /// Label renderer shared by all three columns. It changes only the font and the text colour.
    /// </summary>
    internal class MyPDOLabelTreeTableViewRenderer : LabelTreeTableViewRenderer
    {
        /// <summary>
        /// One shared instance, created with path ellipses off.
        /// </summary>
        public static ITreeTableViewRenderer NormalString { get; } = new MyPDOLabelTreeTableViewRenderer(false);

        public MyPDOLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }

        protected override FontStyle GetFontStyle(TreeTableViewNode node, int nColumnIndex)
        {
            if (node.View.GetModelNode(node) is PDONode)
            {
                return FontStyle.Bold;
            }
            else
            {
                return base.GetFontStyle(node, nColumnIndex);
            }
        }

        protected override Brush GetForeColorBrush(TreeTableViewNode node, int nColumnIndex)
        {
            // Mapping rows are checked against their parent's read-only flag. Every other row
            // keeps the base colour.
            PDOMappingNode mapNode = node.View.GetModelNode(node) as PDOMappingNode;
            if (mapNode != null && (mapNode.Parent as PDONode).ItemData.IsPDOMappingReadonly)
            {
                return new SolidBrush(SystemColors.GrayText);
            }
            return base.GetForeColorBrush(node, nColumnIndex);
        }
    }

    /// <summary>
    /// Tree model with three read-only columns.
    /// </summary>
    internal class PDONodeModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Column indices must match the order of the AddColumn calls in the constructor; the node
        /// GetValue methods switch on these values.
        /// </summary>
        public const int COLUMN_NAME = 0;
        public const int COLUMN_OBJECT = 1;
        public const int COLUMN_BITLENGTH = 2;

        public PDONodeModel(TreeTableView view)
        {
            View = view;

            UnderlyingModel.AddColumn(Strings.PDO_ColumnName, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.PDO_ColumnObject, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.PDO_ColumnBitLength, HorizontalAlignment.Left, MyPDOLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public TreeTableView View { get; }

        /// <summary>
        /// Adds a PDO as a new root row, whose children come from the PDONode constructor.
        /// </summary>
        public PDONode AddPDONode(PDO item)
        {
            PDONode result = new PDONode(item);
            UnderlyingModel.AddRootNode(result);

            NumberOfItems++;

            return result;
        }

        /// <summary>
        /// Counts root rows added so far. It only grows, since the model offers no way to remove
        /// rows.
        /// </summary>
        public uint NumberOfItems
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Leaf row for one mapping entry of a PDO. It has no children and cannot be edited.
    /// </summary>
    internal class PDOMappingNode : ITreeTableNode
    {
        private readonly PDONode _parent;

        public PDOMappingNode(PDONode parent, PDOMapping mapping)
        {
            _parent = parent;
            MappingItem = mapping;
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public PDOMapping MappingItem
        {
            get;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return _parent;
            }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public int GetIndex(ITreeTableNode node)
        {
            return -1;
        }

        /// <summary>
        /// Builds a fresh PDOMappingViewItem on each call and reads sub-items 0 to 2, so the cells
        /// match that item's text for the same mapping. Unknown columns give an empty string.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            PDOMappingViewItem item = new PDOMappingViewItem(new PDOViewItem(_parent.ItemData), MappingItem);
            switch (nColumnIndex)
            {
                case PDONodeModel.COLUMN_NAME:
                    return item.SubItems[0].Text;
                case PDONodeModel.COLUMN_OBJECT:
                    return item.SubItems[1].Text;
                case PDONodeModel.COLUMN_BITLENGTH:
                    return item.SubItems[2].Text;
                default:
                    return String.Empty;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new NotSupportedException();
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Root row for one PDO (Parent is null). Its mapping children are made once, in the
    /// constructor.
    /// </summary>
    internal class PDONode : ITreeTableNode
    {
        private readonly List<PDOMappingNode> _children = new List<PDOMappingNode>();

        public PDONode(PDO item)
        {
            ItemData = item;

            // Children are taken from pdomapping at construction, so later changes to that list do
            // not show up in the tree.
            foreach (PDOMapping mapping in item.pdomapping)
            {
                _children.Add(new PDOMappingNode(this, mapping));
            }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public bool HasChildren
        {
            get { return ChildCount > 0; }
        }

        public PDO ItemData
        {
            get;
        }

        public ITreeTableNode Parent
        {
            get { return null; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        /// <summary>
        /// A node that is not a PDOMappingNode turns into null through the as cast, and IndexOf
        /// then returns -1.
        /// </summary>
        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node as PDOMappingNode);
        }

        /// <summary>
        /// Only the name column has text for a PDO row; its mapping children fill the object and
        /// bit-length columns.
        /// </summary>
        public object GetValue(int nColumnIndex)
        {
            PDOViewItem item = new PDOViewItem(ItemData);
            switch (nColumnIndex)
            {
                case PDONodeModel.COLUMN_NAME:
                    return item.Text;
                case PDONodeModel.COLUMN_OBJECT:
                    return string.Empty;
                case PDONodeModel.COLUMN_BITLENGTH:
                    return string.Empty;
                default:
                    return string.Empty;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This cell is read-only.");
        }

        /// <summary>
        /// The order of children stays fixed, and swap requests are ignored.
        /// </summary>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
            // nothing to do here
        }
    }

}
