/*
 * Lets the user view, add and delete PDO I/O ranges held in IoRangeList, shown as read-only rows
 * in a tree table. Add, Delete and the form's Shown event all end in ShowConfig. ShowConfig throws
 * away the tree model, renumbers every range's uiIndex from its position in the list, and rebuilds
 * one leaf row per range through IoRangeSelectModel and IoRangeSelectNode. It also totals the Tx
 * and Rx PDO bytes used, shows them as counts of 8-byte PDOs out of 16, and enables or disables
 * the Add and Delete buttons. Add and Delete change IoRangeList itself at once; OK only sets
 * DialogResult and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using static PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.SimpleSlaveODCreator;


namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation.Controls
{
    /// <summary>
    /// Editor for PDO Ranges
    /// </summary>
    public partial class FormEditIORange : Form
    {
        /// <summary>
        /// Rebuilt on every ShowConfig call; the old model is replaced, not updated.
        /// </summary>
        private IoRangeSelectModel _model;

        /// <summary>
        /// Constructor
        /// </summary>
        public FormEditIORange()
        {
            InitializeComponent();
        }

        #region properties

        /// <summary>
        /// get/set the List in which we add the new IoRange
        /// </summary>
        public List<IoRange> IoRangeList { get; set; } = new List<IoRange>();

        #endregion

        #region event handler

        private void _btAddArea_Click(object sender, EventArgs e)
        {
            FormAddIORange DlgAdd = new FormAddIORange();

            // The add dialog gets the same list instance, not a copy, so it sees the ranges
            // already present.
            DlgAdd.IoRangeList = IoRangeList;
            if (DlgAdd.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                IoRange newIORange;
                // The new range gets its uiIndex only in the ShowConfig call that follows, from
                // its place in the list.
                DlgAdd.GetForm(out newIORange);
                IoRangeList.Add(newIORange);
                ShowConfig();
            }
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            if (_treeOverview.SelectedNodes.Count == 0)
                return;

            // Nothing is removed unless the user answers Yes, which is also the prompt's default
            // answer.
            if (APEnvironment.Engine.MessageService.Prompt(Strings.DeleteData, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
            {
                foreach (TreeTableViewNode modelNode in _treeOverview.SelectedNodes)
                {
                    // Each selected view node is mapped back to its model node; a node of another
                    // type, or whose range is no longer in the list, is skipped.
                    IoRangeSelectNode selectNode = _treeOverview.GetModelNode(modelNode) as IoRangeSelectNode;
                    if ((selectNode != null) && IoRangeList.Contains(selectNode.ItemData))
                    {
                        IoRangeList.Remove(selectNode.ItemData);
                    }
                }
                // Rebuilding renumbers the remaining ranges, so deleting one moves every later
                // range of the same direction down one index.
                ShowConfig();
            }
        }

        /// <summary>
        /// Only this handler sets DialogResult.OK; Cancel gets DialogResult.Cancel from the
        /// designer settings.
        /// </summary>
        private void _btOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The tree is first filled here, so IoRangeList must be assigned before the form is shown.
        /// </summary>
        private void FormEditIORange_Shown(object sender, EventArgs e)
        {
            ShowConfig();
        }

        /// <summary>
        /// Rebuilds the whole view from IoRangeList and is the only place in this form that writes
        /// uiIndex.
        /// </summary>
        private void ShowConfig()
        {
            _model = new IoRangeSelectModel(_treeOverview);
            _treeOverview.Model = _model;

            // Tpdo mapping parameter start at 0x3000
            // Rpdo mapping parameter start at 0x3800
            uint uiTpdoMapIndex = 0x3000;
            uint uiRpdoMapIndex = 0x3800;

            foreach (IoRange range in IoRangeList)
            {
                // Output ranges are numbered from 0x3800 and all others from 0x3000, each in list
                // order. For example, [Input, Output, Input] gets 0x3000, 0x3800, 0x3001.
                if (range.IOType == IoRangeType.Output)
                    range.uiIndex = uiRpdoMapIndex++;
                else
                    range.uiIndex = uiTpdoMapIndex++;
                _model.AddSDONode(range);
            }

            // Optimize the width of the columns.
            for (int i = 0; i < _treeOverview.Columns.Count; i++)
                _treeOverview.AdjustColumnWidth(i, true);

            // show how much of the pdo bytes are used
            uint uiByteUsed = 0;
            uint uiBytesAvailableTxPdos = 128; // max pdos * 8 byte
            uint uiByteUsedUsedRxPdos = 0;
            uint uiBytesAvailableRxPdos = 128; // max pdos * 8 byte

            // ConvertAll with an identity lambda only builds a List<IoRangeBase> over the same
            // range objects for the byte-count helpers.
            uiByteUsed = GetNumberBytesTxPdos(IoRangeList.ConvertAll<IoRangeBase>( src => src ) );
            uiByteUsedUsedRxPdos = GetNumberBytesRxPdos(IoRangeList.ConvertAll<IoRangeBase>(src => src));


            // Bytes are rounded up to whole 8-byte PDOs. For example, 13 bytes gives (13 + 7) / 8
            // = 2, shown as "2/16", and 0 bytes gives "0/16".
            _tbUsedRxPDOs.Text = ((uiByteUsedUsedRxPdos + 7) / 8).ToString() + "/16";
            _tbUsedTxPDOs.Text = ((uiByteUsed + 7) / 8).ToString() + "/16";

            // Add is disabled only when both Tx and Rx reach 128 bytes; with only one side full it
            // stays enabled.
            if (uiByteUsedUsedRxPdos >= uiBytesAvailableRxPdos && uiByteUsed >= uiBytesAvailableTxPdos)
                _btAddArea.Enabled = false; //When the Maximum pdos are reached, disable the btn add
            else
                _btAddArea.Enabled = true;

            // Delete stays disabled after a rebuild until the view reports a selected row.
            if (_treeOverview.SelectedNodes.Count == 0) //If no nodes are selected, you are not allowed to delete
                _btDelete.Enabled = false;
            else
                _btDelete.Enabled = true;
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
    /// Tree model with five fixed columns; their order must match the COLUMN_ constants of
    /// IoRangeSelectNode.
    /// </summary>
    internal class IoRangeSelectModel : AbstractTreeTableModel
    {
        public IoRangeSelectModel(TreeTableView view)
        {
            View = view;
            UnderlyingModel.AddColumn(Strings.TreetableColumnRangeName, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnCount, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnDatatype, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnIndex, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnForceNewPdo, HorizontalAlignment.Right, CheckBoxTreeTableViewRenderer.CheckBox, CheckBoxTreeTableViewEditor.CheckBox, false);
        }

        public IoRangeSelectNode AddSDONode(IoRange item)
        {
            IoRangeSelectNode node = null;
            try
            {
                // The finally block keeps BeginUpdate and EndUpdate paired even when node creation
                // or AddRootNode throws.
                View.BeginUpdate();
                node = new IoRangeSelectNode(item);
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
    /// Read-only leaf row wrapping one IoRange; it has no parent or children.
    /// </summary>
    internal class IoRangeSelectNode : ITreeTableNode
    {
        private const int COLUMN_RANGENAME = 0;
        private const int COLUMN_COUNT = 1;
        private const int COLUMN_DATATYPE = 2;
        private const int COLUMN_INDEX = 3;
        private const int COLUMN_NEWPDO = 4;

        public IoRange ItemData { get; }

        public IoRangeSelectNode(IoRange item)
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
                case COLUMN_NEWPDO:
                    return ItemData.bForceNewTelegram;
                default:
                    // Any column number outside 0 to 4 throws.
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
        /// Every column reports not editable, and SetValue throws on any call.
        /// </summary>
        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent => null;

        #endregion
    }
}
