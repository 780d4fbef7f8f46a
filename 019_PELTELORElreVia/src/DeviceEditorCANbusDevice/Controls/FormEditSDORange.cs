/*
 * Edits a working list of a CAN slave's SDO ranges in a dialog. The constructor fills SdoRangeList
 * with a clone of each range from the slave's SdoRangeMgr; the Add and Delete buttons then change
 * only that list, and ShowConfig rebuilds the tree view from it after each change. Indices of
 * deleted ranges are kept in a set that is passed to the add dialog and pruned when a range with
 * the same index is added again. The form itself does not write back to the slave; callers read
 * SdoRangeList and bConfigChanged after it closes. SDOParameterSelectModel and
 * SDOParameterSelectNode show each range as a flat, read-only root row with four columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    [AssociatedOnlineHelpTopicAttribute("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_general.htm")]
    public partial class FormEditSDORange : Form
    {
        #region private field

        CANSlaveParameter _SlaveParameter;
        private SDOParameterSelectModel _model;
        /// <summary>
        /// Indices of ranges deleted during this dialog session; handed to FormAddSDORange and
        /// pruned when a range with one of these indices is added again.
        /// </summary>
        private HashSet<uint> _hDeletedObjects;

        #endregion

        #region public property

        public List<SDOParameter> SdoRangeList
        {
            get;
            set;
        } = new List<SDOParameter>();

        public FormEditSDORange(CANSlaveParameter SlaveParameter)
        {
            InitializeComponent();
            _SlaveParameter = SlaveParameter;
            _hDeletedObjects = new HashSet<uint>();
            foreach (SDOParameter param in SlaveParameter.SdoRangeMgr.SDORanges)
            {
                // Ranges are added through Clone(), so the list holds the returned objects rather
                // than the slave's own SDORanges entries.
                SdoRangeList.Add(param.Clone() as SDOParameter);
            }
            // Reset after filling the list so the flag reflects only add or delete actions taken
            // in this dialog.
            bConfigChanged = false;
        }

        public bool bConfigChanged
        {
            get;
            private set;
        }
        #endregion

        #region private function

        private void _btAddArea_Click(object sender, EventArgs e)
        {
            FormAddSDORange dlg = new FormAddSDORange(_SlaveParameter, SdoRangeList, _hDeletedObjects)
            {
            };

            if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                SDOParameter param;
                dlg.GetForm(out param);
                // The range from the add dialog is appended as is; this method makes no
                // duplicate-index check of its own.
                this.SdoRangeList.Add(param);
                // Re-adding an index that was deleted earlier removes it from the deleted set, so
                // a delete followed by an add with the same index leaves no entry there.
                if (_hDeletedObjects.Contains(param.uiIndex))
                    _hDeletedObjects.Remove(param.uiIndex);
                ShowConfig();
                bConfigChanged = true;
            }
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            // With nothing selected there is no prompt and no change to the list or the flag.
            if (_treeOverview.SelectedNodes.Count == 0)
                return;
            if (APEnvironment.Engine.MessageService.Prompt(Strings.DeleteData, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
            {
                foreach (TreeTableViewNode node in _treeOverview.SelectedNodes)
                {
                    // Tree nodes are mapped back to model nodes; rows that are not
                    // SDOParameterSelectNode are skipped.
                    SDOParameterSelectNode objNode = _treeOverview.GetModelNode(node) as SDOParameterSelectNode;
                    if (objNode != null)
                    {
                        if (SdoRangeList.Contains(objNode.ItemData))
                        {
                            SdoRangeList.Remove(objNode.ItemData);
                        }
                        // The index is recorded even when the item was no longer in the list, for
                        // example when the same item appears twice in the selection.
                        _hDeletedObjects.Add(objNode.ItemData.uiIndex);
                    }
                }
                ShowConfig();
                bConfigChanged = true;
            }
        }

        private void _btOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void ShowConfig()
        {
            // A new model is built on every call instead of updating the old one, so the tree
            // always mirrors SdoRangeList in its current order.
            _model = new SDOParameterSelectModel(_treeOverview);
            _treeOverview.Model = _model;

            foreach (SDOParameter s in SdoRangeList)
            {
                _model.AddSDONode(s);
            }
            // Column widths are adjusted only after all rows are added, so they fit the final
            // content.
            for (int nCol = 0; nCol < _treeOverview.Columns.Count; ++nCol)
            {
                _treeOverview.AdjustColumnWidth(nCol, true);
            }
            // Delete is enabled only while some row is selected, the same rule as in
            // _treeOverview_SelectionChanged.
            if (_treeOverview.SelectedNodes.Count == 0)
            {
                _btDelete.Enabled = false;
            }
            else
            {
                _btDelete.Enabled = true;
            }
        }

        private void FormEditSDORange_Shown(object sender, EventArgs e)
        {
            // The tree is first filled when the form is shown, not in the constructor.
            ShowConfig();
        }

        private void _treeOverview_SelectionChanged(object sender, EventArgs e)
        {
            if (_treeOverview.SelectedNodes.Count == 0)
            {
                _btDelete.Enabled = false;
            }
            else
            {
                _btDelete.Enabled = true;
            }
        }
        #endregion
    }


    /// <summary>
    /// The ITreeTableModel interface allows an application to populate a TreeTableView control without knowing internal details of the control.
    /// This class extends the functionality of what the developer gets by doing so, e.g. it does the update handling when adding, removing or clearing nodes.
    /// </summary>
    internal class SDOParameterSelectModel : AbstractTreeTableModel
    {
        /// <summary>
        /// Columns are added in the order 0 to 3, which must match the COLUMN_ constants that
        /// SDOParameterSelectNode.GetValue switches on.
        /// </summary>
        public SDOParameterSelectModel(TreeTableView view)
        {
            View = view;
            UnderlyingModel.AddColumn(Strings.TreetableColumnRangeName, HorizontalAlignment.Left, IconLabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnCount, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnDatatype, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreetableColumnIndex, HorizontalAlignment.Right, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
        }

        public SDOParameterSelectNode AddSDONode(SDOParameter item)
        {
            SDOParameterSelectNode node = null;

            try
            {
                // EndUpdate sits in finally so the view resumes drawing even if creating or adding
                // the node throws; ShowConfig calls this once per range, so each row gets its own
                // update block.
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
        public TreeTableView View
        {
            get;
        }
    }

    internal class SDOParameterSelectNode : ITreeTableNode
    {
        public SDOParameter ItemData
        { 
            get;
        }

        #region Con-/Destructor

        public SDOParameterSelectNode(SDOParameter item)
        {
            this.ItemData = item;
        }
        #endregion

        /// <summary>
        /// Positions of the columns that SDOParameterSelectModel adds, in the same order.
        /// </summary>
        const int COLUMN_RANGENAME = 0;
        const int COLUMN_COUNT = 1;
        const int COLUMN_DATATYPE = 2;
        const int COLUMN_INDEX = 3;

        #region ITreeTableNode
        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_RANGENAME:
                    // A range with AccessType Writeable gets the output-channel icon; every other
                    // access type gets the input-channel icon.
                    return new IconLabelTreeTableViewCellData((this.ItemData.AccessType == SdoAccessType.Writeable) ? IconHelper.s_imgOutputChannel : IconHelper.s_imgInputChannel, this.ItemData.stRangeName);
                case COLUMN_COUNT:
                    return this.ItemData.nCount;
                case COLUMN_DATATYPE:
                    return this.ItemData.stDatatype;
                case COLUMN_INDEX:
                    // The index is shown as a hexadecimal IEC literal of an unsigned integer,
                    // formatted by the language model converter.
                    return APEnvironment.LanguageModelMgr.GetConverterToIEC(true, true, Core.LanguageModel.DisplayMode.Hexadecimal).GetInteger(this.ItemData.uiIndex, Core.LanguageModel.TypeClass.UInt);
                default:
                    // Any column index other than 0 to 3 throws.
                    throw new ArgumentOutOfRangeException("nColumnIndex");
            }
        }
        /// <summary>
        /// Each range is a leaf row: no children, GetChild returns null, GetIndex returns 0 and
        /// SwapChildren does nothing.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            // Writes are rejected outright, consistent with IsEditable returning false for every
            // column.
            throw new InvalidOperationException("This cell is read-only.");
        }

        public int GetIndex(ITreeTableNode node)
        {
            return 0;
        }

        public void SwapChildren(int nIndex1, int nIndex2) { }

        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        public bool IsEditable(int nColumnIndex)
        {
            return false;
        }

        public ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        #endregion
    }
}
