/*
 * A dialog for editing a working list of a safety slave's IO ranges. The constructor fills
 * IoRangeList with clones of the slave's current ranges. The add and delete handlers change only
 * that list and a set of freed object indices, then call ShowConfig. ShowConfig rebuilds the tree
 * and recomputes how many SRDOs are in use. After the dialog closes, the caller can read
 * bConfigChanged and IoRangeList.
 */
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.OldImplementation;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.IoRanges;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.Forms
{
    [AssociatedOnlineHelpTopic("core_canbus_configuration_editor.chm::/_can_edt_canopen_local_device_general.htm")]
    public class FormEditSafetyIORange : Form
    {
        /// <summary>
        /// Each range is cloned, so adding or deleting here changes only this form's list and not
        /// the ranges held by SlaveParameter.SafetyIoRangeMgr.
        /// </summary>
        public FormEditSafetyIORange(SafetyCANSlaveParameter SlaveParameter)
        {
            this.InitializeComponent();

            this.bConfigChanged = false;

            this._SlaveParameter = SlaveParameter;

            this.IoRangeList = new List<SafetyIoRange>();

            this._hDeletedObjects = new HashSet<UInt32>();

            SlaveParameter.SafetyIoRangeMgr.IoRanges.ForEach(range =>
            {
                this.IoRangeList.Add(range.Clone() as SafetyIoRange);
            });
        }

        #region private fields

        private readonly SafetyCANSlaveParameter _SlaveParameter;
        private SafetyIoRangeModel _model;
        /// <summary>
        /// Holds the plain and inverse indices of ranges deleted in this session. The same set
        /// object is handed to FormAddSafetyIORange.
        /// </summary>
        private readonly HashSet<UInt32> _hDeletedObjects;

        private System.ComponentModel.IContainer components;
        private Label _lblOverview;
        private TreeTableView _treeOverview;
        private Button _btAddArea;
        private Button _btDelete;
        private Button _btOk;
        private Button _btCancel;
        private Label _lblUsedSRDOs;
        private TextBox _tbUsedSRDOs;

        #endregion

        #region public properties

        /// <summary>
        /// Set to true after any accepted add or confirmed delete, and never reset within the form.
        /// </summary>
        public bool bConfigChanged { get; private set; }
        public List<SafetyIoRange> IoRangeList { get; set; }

        #endregion

        #region event handler


        private void _btAddArea_Click(object sender, EventArgs e)
        {
            var form = new FormAddSafetyIORange(_SlaveParameter, IoRangeList, _hDeletedObjects);

            if (form.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                form.GetForm(out SafetyIoRange range);

                // Once a range is added again, its plain and inverse indices are taken out of the
                // deleted set because they are in use once more.
                IoRangeList.Add(range);
                _hDeletedObjects.Remove(range.uiIndex);
                _hDeletedObjects.Remove(range.uiInverseIndex);

                // The tree, the SRDO counter and the button states are all rebuilt from
                // IoRangeList.
                ShowConfig();

                bConfigChanged = true;
            }
        }

        private void _btDelete_Click(object sender, EventArgs e)
        {
            // If nothing is selected, the handler returns without showing a prompt.
            if (_treeOverview.SelectedNodes.Count == 0)
                return;

            if (APEnvironment.Engine.MessageService.Prompt(Strings.DeleteData, PromptChoice.YesNo, PromptResult.Yes) == PromptResult.Yes)
            {
                foreach (TreeTableViewNode node in _treeOverview.SelectedNodes)
                {
                    var treenode = _treeOverview.GetModelNode(node) as SafetyIoRangeNode;
                    if (treenode != null)
                    {
                        // The indices are recorded as deleted even if the list no longer holds
                        // this exact range object.
                        if (IoRangeList.Contains(treenode.ItemData))
                            IoRangeList.Remove(treenode.ItemData);
                        _hDeletedObjects.Add(treenode.ItemData.uiIndex);
                        _hDeletedObjects.Add(treenode.ItemData.uiInverseIndex);
                    }
                }

                ShowConfig();

                bConfigChanged = true;
            }
        }

        private void _btOk_Click(object sender, EventArgs e)
        {
            // _btOk already has DialogResult.OK, so this line repeats that result before closing
            // explicitly.
            DialogResult = DialogResult.OK;
            Close();
        }
        #endregion

        private void FormEditIORange_Shown(object sender, EventArgs e)
        {
            // The tree stays empty until the form is first shown.
            ShowConfig();
        }

        private void ShowConfig()
        {
            // A new model is created on every call, and the current IoRangeList is replayed into
            // it instead of patching the old model.
            this._model = new SafetyIoRangeModel(this._treeOverview);
            this._treeOverview.Model = this._model;

            this.IoRangeList.ForEach(ioRange => this._model.AddNode(ioRange));

            for (int columnIndex = 0; columnIndex < this._treeOverview.Columns.Count; columnIndex++)
            {
                this._treeOverview.AdjustColumnWidth(columnIndex, true);
            }

            UInt32 uiBytesTxPdos = SimpleSlaveODCreator.GetNumberBytesTxPdos(IoRangeList.ConvertAll(src => (IoRangeBase)src));

            UInt32 uiBytesRxPdos = SimpleSlaveODCreator.GetNumberBytesRxPdos(IoRangeList.ConvertAll(src => (IoRangeBase)src));

            // Each SRDO carries 8 bytes, so the Tx and Rx byte counts are each rounded up to whole
            // SRDOs. For example, 10 Tx bytes and 3 Rx bytes give 2 + 1 = 3 SRDOs.
            UInt32 uiUsedSRDOs = (uiBytesTxPdos + 7) / 8 + (uiBytesRxPdos + 7) / 8;

            SRDOInfo srdoInfo = new SRDOInfo(_SlaveParameter.OD);
            foreach (SRDOObject srdo in srdoInfo.lSRDOList.Values)
            {
                // SRDOs in the object dictionary that belong to some owner other than SafeIORange
                // also count toward the shown usage.
                if (srdo.eOwner != ObjectOwner.SafeIORange)
                {
                    uiUsedSRDOs++;
                }
            }

            this._tbUsedSRDOs.Text = uiUsedSRDOs.ToString() + "/" + CANConstants.MAXSRDOCOUNT.ToString();

            // This limit is measured in bytes. With N allowed SRDOs, adding is blocked once the Tx
            // and Rx bytes together reach 8·N.
            if ((uiBytesTxPdos + uiBytesRxPdos) >= (8 * CANConstants.MAXSRDOCOUNT))
            {
                this._btAddArea.Enabled = false;
            }
            else
            {
                this._btAddArea.Enabled = true;
            }

            // Uses the same rule as _treeOverview_SelectionChanged, so Delete is enabled only
            // while rows are selected.
            if (this._treeOverview.SelectedNodes.Count == 0)
            {
                this._btDelete.Enabled = false;
            }
            else
            {
                this._btDelete.Enabled = true;
            }
        }

        private void _treeOverview_SelectionChanged(object sender, EventArgs e)
        {
            if (this._treeOverview.SelectedNodes.Count == 0)
            {
                this._btDelete.Enabled = false;
            }
            else
            {
                this._btDelete.Enabled = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditSafetyIORange));
            this._lblOverview = new Label();
            this._treeOverview = new TreeTableView();
            this._btAddArea = new Button();
            this._btDelete = new Button();
            this._btOk = new Button();
            this._btCancel = new Button();
            this._lblUsedSRDOs = new Label();
            this._tbUsedSRDOs = new TextBox();
            this.SuspendLayout();
            //
            // _lblOverview
            //
            resources.ApplyResources(this._lblOverview, "_lblOverview");
            this._lblOverview.Name = "_lblOverview";
            //
            // _treeOverview
            //
            this._treeOverview.AllowColumnReorder = false;
            resources.ApplyResources(this._treeOverview, "_treeOverview");
            this._treeOverview.AutoRestoreSelection = false;
            this._treeOverview.BackColor = Color.FromArgb(255, 255, 130);
            this._treeOverview.BorderStyle = BorderStyle.Fixed3D;
            this._treeOverview.DoNotShrinkColumnsAutomatically = false;
            this._treeOverview.ForceFocusOnClick = false;
            this._treeOverview.GridLines = false;
            this._treeOverview.HeaderStyle = ColumnHeaderStyle.Clickable;
            this._treeOverview.ImmediateEdit = false;
            this._treeOverview.Indent = 30;
            this._treeOverview.KeepColumnWidthsAdjusted = false;
            this._treeOverview.Model = null;
            this._treeOverview.MultiSelect = true;
            this._treeOverview.Name = "_treeOverview";
            this._treeOverview.NoSearchStrings = false;
            this._treeOverview.OnlyWhenFocused = false;
            this._treeOverview.OpenEditOnDblClk = false;
            this._treeOverview.ReadOnly = false;
            this._treeOverview.Scrollable = true;
            this._treeOverview.ShowLines = true;
            this._treeOverview.ShowPlusMinus = false;
            this._treeOverview.ShowRootLines = false;
            this._treeOverview.ToggleOnDblClk = false;
            this._treeOverview.SelectionChanged += new EventHandler(this._treeOverview_SelectionChanged);
            //
            // _btAddArea
            //
            resources.ApplyResources(this._btAddArea, "_btAddArea");
            this._btAddArea.Name = "_btAddArea";
            this._btAddArea.UseVisualStyleBackColor = true;
            this._btAddArea.Click += new EventHandler(this._btAddArea_Click);
            //
            // _btDelete
            //
            resources.ApplyResources(this._btDelete, "_btDelete");
            this._btDelete.Name = "_btDelete";
            this._btDelete.UseVisualStyleBackColor = true;
            this._btDelete.Click += new EventHandler(this._btDelete_Click);
            //
            // _btOk
            //
            resources.ApplyResources(this._btOk, "_btOk");
            this._btOk.DialogResult = DialogResult.OK;
            this._btOk.Name = "_btOk";
            this._btOk.UseVisualStyleBackColor = true;
            this._btOk.Click += new EventHandler(this._btOk_Click);
            //
            // _btCancel
            //
            resources.ApplyResources(this._btCancel, "_btCancel");
            this._btCancel.DialogResult = DialogResult.Cancel;
            this._btCancel.Name = "_btCancel";
            this._btCancel.UseVisualStyleBackColor = true;
            //
            // _lblUsedSRDOs
            //
            resources.ApplyResources(this._lblUsedSRDOs, "_lblUsedSRDOs");
            this._lblUsedSRDOs.Name = "_lblUsedSRDOs";
            //
            // _tbUsedSRDOs
            //
            resources.ApplyResources(this._tbUsedSRDOs, "_tbUsedSRDOs");
            this._tbUsedSRDOs.Name = "_tbUsedSRDOs";
            this._tbUsedSRDOs.ReadOnly = true;
            this._tbUsedSRDOs.TabStop = false;
            //
            // FormEditSafetyIORange
            //
            this.AcceptButton = this._btOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btCancel;
            this.Controls.Add(this._tbUsedSRDOs);
            this.Controls.Add(this._lblUsedSRDOs);
            this.Controls.Add(this._btCancel);
            this.Controls.Add(this._btOk);
            this.Controls.Add(this._btDelete);
            this.Controls.Add(this._btAddArea);
            this.Controls.Add(this._treeOverview);
            this.Controls.Add(this._lblOverview);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEditSafetyIORange";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Shown += new EventHandler(this.FormEditIORange_Shown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
