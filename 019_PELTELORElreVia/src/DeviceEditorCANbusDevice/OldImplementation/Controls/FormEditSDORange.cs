/*
 * Lets the user view, add and delete SDO parameters held in SdoRangeList, shown as read-only rows
 * in a tree table. Add, Delete and the form's Shown event all end in ShowConfig. ShowConfig
 * replaces the tree model with a new SDOParameterSelectModel, renumbers every parameter's uiIndex
 * from its list position, and adds one SDOParameterSelectNode per parameter. It also turns Add off
 * once both index ranges are full, and Delete off while nothing is selected. Add and Delete change
 * SdoRangeList itself at once; OK only sets DialogResult and closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.Controls
{
    public partial class FormEditSDORange : Form
    {
        /// <summary>
        /// Replaced by a new instance on each ShowConfig call.
        /// </summary>
        private SDOParameterSelectModel _model;

        /// <summary>
        /// Constructor
        /// </summary>
        public FormEditSDORange()
        {
            InitializeComponent();
        }

        #region properties

        /// <summary>
        /// get/set the List in which we add the new SDOParameters
        /// </summary>
        public List<SDOParameter> SdoRangeList { get; set; } = new List<SDOParameter>();

        #endregion

        #region event handler

        private void _btAddArea_Click(object sender, EventArgs e)
        {
            FormAddSDORange DlgAdd = new FormAddSDORange();

            // The add dialog receives the same list instance, so it sees the parameters already
            // present.
            DlgAdd.SdoRangeList = SdoRangeList;
            if (DlgAdd.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                SDOParameter newParam;
                // The new parameter's uiIndex is assigned by the ShowConfig call that follows.
                DlgAdd.GetForm(out newParam);
                SdoRangeList.Add(newParam);
                ShowConfig();
            }
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            if (_treeOverview.SelectedNodes.Count == 0)
                return;

            // Deletion happens only after the user answers Yes, which is also the prompt's
            // default.
            if (APEnvironment.Engine.MessageService.Prompt(Strings.DeleteData, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
            {
                foreach (TreeTableViewNode modelNode in _treeOverview.SelectedNodes)
                {
                    // Each selected view node is mapped back to its model node; nodes of another
                    // type, or whose parameter is no longer in the list, are skipped.
                    SDOParameterSelectNode selectNode = _treeOverview.GetModelNode(modelNode) as SDOParameterSelectNode;
                    if ((selectNode != null) && SdoRangeList.Contains(selectNode.ItemData))
                    {
                        SdoRangeList.Remove(selectNode.ItemData);
                    }
                }
                // Rebuilding renumbers the remaining parameters, so later parameters of the same
                // access type move down one index.
                ShowConfig();
            }
        }

        private void _btOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Rebuilds the whole view from SdoRangeList and is the only place in this form that writes
        /// uiIndex.
        /// </summary>
        private void ShowConfig()
        {
            _model = new SDOParameterSelectModel(_treeOverview);
            _treeOverview.Model = _model;

            // Write parameters start at 0x5000, read parameters at 0x5800
            // 255 read and 255 write params are posible
            uint uiWriteAccessIndex = 0x5000;
            uint uiReadAccessIndex = 0x5800;

            foreach (SDOParameter param in SdoRangeList)
            {
                // Only readable parameters take the 0x5800 range. Every other access type falls to the
                // 0x5000 range.
                if (param.AccessType == SdoAccessType.Readable)
                    param.uiIndex = uiReadAccessIndex++;
                else
                    param.uiIndex = uiWriteAccessIndex++;
                // Numbering follows list order. For example, [Readable, other, Readable] gets
                // 0x5800, 0x5000, 0x5801.
                _model.AddSDONode(param);
            }

            // Each counter ends one past its last used index, so 255 readable parameters leave
            // uiReadAccessIndex at 0x5800 + 255 = 0x58FF. Add is disabled only when both ranges
            // hold 255 or more, and stays enabled while either has room.
            if (uiReadAccessIndex >= 0x58FF && uiWriteAccessIndex >= 0x50FF)
                _btAddArea.Enabled = false; //When the Maximum SDO Parameter/s is/are reached, disable the btn add
            else
                _btAddArea.Enabled = true;

            // Optimize the width of the columns.
            for (int i = 0; i < _treeOverview.Columns.Count; i++)
                _treeOverview.AdjustColumnWidth(i, true);

            // Delete stays disabled after a rebuild until the view reports a selected row.
            if (_treeOverview.SelectedNodes.Count == 0) //If no nodes are selected, you are not allowed to delete
                _btDelete.Enabled = false;
            else
                _btDelete.Enabled = true;
        }

        /// <summary>
        /// The list is first shown here, so SdoRangeList must be assigned before the form is shown.
        /// </summary>
        private void FormEditSDORange_Shown(object sender, EventArgs e)
        {
            ShowConfig();
        }

        /// <summary>
        /// Keeps Delete enabled exactly while at least one row is selected.
        /// </summary>
        private void _treeOverview_SelectionChanged(object sender, EventArgs e)
        {
            if (_treeOverview.SelectedNodes.Count == 0) //If no nodes are selected, you are not allowed to delete
                _btDelete.Enabled = false;
            else
                _btDelete.Enabled = true;
        }

        #endregion

    }


    /// <summary>
    /// Tree model with four fixed columns, whose order must match the COLUMN_ constants in
    /// SDOParameterSelectNode.
    /// </summary>
    internal class SDOParameterSelectModel : AbstractTreeTableModel
    {
        public SDOParameterSelectModel(TreeTableView view)
        {
            View = view;
            UnderlyingModel.AddColumn(Strings.TreetableColumnRangeName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnCount, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnDatatype, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnIndex, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public SDOParameterSelectNode AddSDONode(SDOParameter item)
        {
            SDOParameterSelectNode node = null;
            try
            {
                // The finally block keeps the update pair balanced if node creation or AddRootNode
                // throws.
                View.BeginUpdate();
                node = new SDOParameterSelectNode(item);
                UnderlyingModel.AddRootNode(node);
            }
            finally
            {
                View.EndUpdate();
            }
            return node;
        }

        public TreeTableView View { get; }
    }

    /// <summary>
    /// Read-only leaf row for one SDOParameter; it has no parent or children.
    /// </summary>
    internal class SDOParameterSelectNode : ITreeTableNode
    {
        private const int COLUMN_RANGENAME = 0;
        private const int COLUMN_COUNT = 1;
        private const int COLUMN_DATATYPE = 2;
        private const int COLUMN_INDEX = 3;

        public SDOParameter ItemData { get; }

        public SDOParameterSelectNode(SDOParameter item)
        {
            this.ItemData = item;
        }

        #region ITreeTableNode Members

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_RANGENAME:
                    return ItemData.stRangeName;
                case COLUMN_COUNT:
                    return ItemData.nCount;
                case COLUMN_DATATYPE:
                    return ItemData.stDatatype;
                case COLUMN_INDEX:
                    // The index assigned in ShowConfig is formatted in hexadecimal through the
                    // language model's IEC converter.
                    return APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Hexadecimal).GetInteger(ItemData.uiIndex, Core.LanguageModel.TypeClass.UInt);
                default:
                    // Any column number outside 0 to 3 throws.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren => false;

        public int ChildCount => 0;

        public void SetValue(int nColumnIndex, object value)
        {
            throw new InvalidOperationException("This cell is read-only.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            return;
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// No column is editable, and SetValue throws on every call.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent => null;

        #endregion
    }
}
