/*
 * A Windows Forms view that shows a comparison of compile infos in five tree tables: a summary,
 * items missing from each side, an aggregated list, and changed signatures. It creates a
 * controller that reads the files and pushes table models back through SetTableModel, keyed by
 * EEditorPosition. Column clicks, the implicit checkbox and export requests are forwarded to the
 * controller together with the position of the table concerned. Focus events record which table is
 * active so that export targets that table. Two entry points run the file dialog: one compares two
 * chosen files, the other compares a compiled application set against one chosen file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CodeSpy.Compare
{
    [SuppressMessage("AP.Patterns", "Pat002")]
    [TypeGuid("{0896CB06-4FB6-4CD2-93B9-4A62863D44B5}")]
    public class CompareCompileInfoView : ContextMenuSupportingCodeSpyView, IView, ICompareCompileInfoModelListener
    {
        #region data
        /// <summary>
        /// The controller that receives read, sort, refresh and export requests; it is created in
        /// the constructor.
        /// </summary>
        private ICompareCompileInfoViewListener _compareCompileInfoViewListener;
        /// <summary>
        /// Set when a table gains focus and reset to Undefined when it loses focus; Export does
        /// nothing while this is Undefined.
        /// </summary>
        private EEditorPosition _eTreetableviewHavingFocus = EEditorPosition.Undefined;
        private System.Windows.Forms.TabControl _tabControl1;
        private System.Windows.Forms.TabPage _tabPageSummary;
        private System.Windows.Forms.TabPage _tabPageMissing;
        private System.Windows.Forms.TabPage _tabPageAggregated;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvSummary;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvAggregated;
        private System.Windows.Forms.TabControl _tabControl3;
        private System.Windows.Forms.TabPage tabPage9;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvMissing1;
        private System.Windows.Forms.TabPage tabPage10;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvMissing2;
        private System.Windows.Forms.TabPage _tabPageChanged;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvChanged;
        private CheckBox _cbIncludeImplicit;
        private Button _btnChangedInfos;

        private const string ComContextFileFilter = "CompileInfos (*.compileinfo)|*.compileinfo";
        #endregion

        #region public methods

        public CompareCompileInfoView()
        {
            InitializeComponent();
            // Every one of the five tables gets the same context menu with the export entry.
            CreateContextMenu(GetExportContextMenuItem(), new Control[] { _ttvSummary, _ttvMissing1, _ttvMissing2, _ttvAggregated, _ttvChanged });
            _btnChangedInfos.Image = Utils.GetIcon(Utils.ICON_INFO).ToBitmap();
            // The details button stays disabled until a selection in the changed table qualifies
            // (see CanDisplayChangedSignatureDialog).
            _btnChangedInfos.Enabled = false;

            // The controller is given this view, so it can address the view as its listener.
            _compareCompileInfoViewListener = new CompareCompileInfoController(this);

            // The summary table is not hooked up here; its header is set to Nonclickable in
            // InitializeComponent, so it cannot be sorted.
            this._ttvAggregated.ColumnClick += new ColumnClickEventHandler(OnColumnClick);
            this._ttvMissing1.ColumnClick += new ColumnClickEventHandler(OnColumnClick);
            this._ttvMissing2.ColumnClick += new ColumnClickEventHandler(OnColumnClick);
            this._ttvChanged.ColumnClick += new ColumnClickEventHandler(OnColumnClick);

            this._ttvSummary.GotFocus += new EventHandler(OnTreeTable_GotFocus);
            this._ttvAggregated.GotFocus += new EventHandler(OnTreeTable_GotFocus);
            this._ttvMissing1.GotFocus += new EventHandler(OnTreeTable_GotFocus);
            this._ttvMissing2.GotFocus += new EventHandler(OnTreeTable_GotFocus);
            this._ttvChanged.GotFocus += new EventHandler(OnTreeTable_GotFocus);

            this._ttvSummary.LostFocus += new EventHandler(OnTreeTable_LostFocus);
            this._ttvAggregated.LostFocus += new EventHandler(OnTreeTable_LostFocus);
            this._ttvMissing1.LostFocus += new EventHandler(OnTreeTable_LostFocus);
            this._ttvMissing2.LostFocus += new EventHandler(OnTreeTable_LostFocus);
            this._ttvChanged.LostFocus += new EventHandler(OnTreeTable_LostFocus);
        }

        /// <summary>
        /// Maps an event sender to its table and position. The summary table and any unknown sender
        /// give Undefined and a null ttv, so focusing the summary table leaves the export target
        /// Undefined.
        /// </summary>
        private EEditorPosition FindTable(object sender, out PELTELOR.ElreVia.Controls.Controls.TreeTableView ttv)
        {
            EEditorPosition eTable = EEditorPosition.Undefined;
            ttv = null;
            if (sender == _ttvAggregated) { ttv = _ttvAggregated; eTable = EEditorPosition.Aggregated; }
            else if (sender == _ttvMissing1) { ttv = _ttvMissing1; eTable = EEditorPosition.Missing1; }
            else if (sender == _ttvMissing2) { ttv = _ttvMissing2; eTable = EEditorPosition.Missing2; }
            else if (sender == _ttvChanged) { ttv = _ttvChanged; eTable = EEditorPosition.Changed; }
            return eTable;
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompareCompileInfoView));
            this._ttvSummary = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._ttvMissing1 = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._ttvMissing2 = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._ttvAggregated = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._tabControl1 = new System.Windows.Forms.TabControl();
            this._tabPageSummary = new System.Windows.Forms.TabPage();
            this._tabPageMissing = new System.Windows.Forms.TabPage();
            this._tabControl3 = new System.Windows.Forms.TabControl();
            this.tabPage9 = new System.Windows.Forms.TabPage();
            this.tabPage10 = new System.Windows.Forms.TabPage();
            this._tabPageAggregated = new System.Windows.Forms.TabPage();
            this._tabPageChanged = new System.Windows.Forms.TabPage();
            this._btnChangedInfos = new System.Windows.Forms.Button();
            this._cbIncludeImplicit = new System.Windows.Forms.CheckBox();
            this._ttvChanged = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._tabControl1.SuspendLayout();
            this._tabPageSummary.SuspendLayout();
            this._tabPageMissing.SuspendLayout();
            this._tabControl3.SuspendLayout();
            this.tabPage9.SuspendLayout();
            this.tabPage10.SuspendLayout();
            this._tabPageAggregated.SuspendLayout();
            this._tabPageChanged.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttvSummary
            // 
            this._ttvSummary.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvSummary, "_ttvSummary");
            this._ttvSummary.AutoRestoreSelection = false;
            this._ttvSummary.BackColor = System.Drawing.SystemColors.Window;
            this._ttvSummary.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvSummary.DoNotShrinkColumnsAutomatically = false;
            this._ttvSummary.ForceFocusOnClick = true;
            this._ttvSummary.GridLines = true;
            this._ttvSummary.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this._ttvSummary.ImmediateEdit = true;
            this._ttvSummary.Indent = 30;
            this._ttvSummary.KeepColumnWidthsAdjusted = true;
            this._ttvSummary.Model = null;
            this._ttvSummary.MultiSelect = false;
            this._ttvSummary.Name = "_ttvSummary";
            this._ttvSummary.NoSearchStrings = false;
            this._ttvSummary.OnlyWhenFocused = false;
            this._ttvSummary.OpenEditOnDblClk = true;
            this._ttvSummary.ReadOnly = false;
            this._ttvSummary.Scrollable = true;
            this._ttvSummary.ShowLines = true;
            this._ttvSummary.ShowPlusMinus = true;
            this._ttvSummary.ShowRootLines = false;
            this._ttvSummary.SmallImageList = null;
            this._ttvSummary.ToggleOnDblClk = false;
            // 
            // _ttvMissing1
            // 
            this._ttvMissing1.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvMissing1, "_ttvMissing1");
            this._ttvMissing1.AutoRestoreSelection = false;
            this._ttvMissing1.BackColor = System.Drawing.SystemColors.Window;
            this._ttvMissing1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvMissing1.DoNotShrinkColumnsAutomatically = false;
            this._ttvMissing1.ForceFocusOnClick = true;
            this._ttvMissing1.GridLines = true;
            this._ttvMissing1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvMissing1.ImmediateEdit = true;
            this._ttvMissing1.Indent = 30;
            this._ttvMissing1.KeepColumnWidthsAdjusted = true;
            this._ttvMissing1.Model = null;
            this._ttvMissing1.MultiSelect = false;
            this._ttvMissing1.Name = "_ttvMissing1";
            this._ttvMissing1.NoSearchStrings = false;
            this._ttvMissing1.OnlyWhenFocused = false;
            this._ttvMissing1.OpenEditOnDblClk = true;
            this._ttvMissing1.ReadOnly = false;
            this._ttvMissing1.Scrollable = true;
            this._ttvMissing1.ShowLines = true;
            this._ttvMissing1.ShowPlusMinus = true;
            this._ttvMissing1.ShowRootLines = false;
            this._ttvMissing1.SmallImageList = null;
            this._ttvMissing1.ToggleOnDblClk = false;
            // 
            // _ttvMissing2
            // 
            this._ttvMissing2.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvMissing2, "_ttvMissing2");
            this._ttvMissing2.AutoRestoreSelection = false;
            this._ttvMissing2.BackColor = System.Drawing.SystemColors.Window;
            this._ttvMissing2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvMissing2.DoNotShrinkColumnsAutomatically = false;
            this._ttvMissing2.ForceFocusOnClick = true;
            this._ttvMissing2.GridLines = true;
            this._ttvMissing2.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvMissing2.ImmediateEdit = true;
            this._ttvMissing2.Indent = 30;
            this._ttvMissing2.KeepColumnWidthsAdjusted = true;
            this._ttvMissing2.Model = null;
            this._ttvMissing2.MultiSelect = false;
            this._ttvMissing2.Name = "_ttvMissing2";
            this._ttvMissing2.NoSearchStrings = false;
            this._ttvMissing2.OnlyWhenFocused = false;
            this._ttvMissing2.OpenEditOnDblClk = true;
            this._ttvMissing2.ReadOnly = false;
            this._ttvMissing2.Scrollable = true;
            this._ttvMissing2.ShowLines = true;
            this._ttvMissing2.ShowPlusMinus = true;
            this._ttvMissing2.ShowRootLines = false;
            this._ttvMissing2.SmallImageList = null;
            this._ttvMissing2.ToggleOnDblClk = false;
            // 
            // _ttvAggregated
            // 
            this._ttvAggregated.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvAggregated, "_ttvAggregated");
            this._ttvAggregated.AutoRestoreSelection = false;
            this._ttvAggregated.BackColor = System.Drawing.SystemColors.Window;
            this._ttvAggregated.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvAggregated.DoNotShrinkColumnsAutomatically = false;
            this._ttvAggregated.ForceFocusOnClick = true;
            this._ttvAggregated.GridLines = true;
            this._ttvAggregated.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvAggregated.ImmediateEdit = true;
            this._ttvAggregated.Indent = 30;
            this._ttvAggregated.KeepColumnWidthsAdjusted = true;
            this._ttvAggregated.Model = null;
            this._ttvAggregated.MultiSelect = false;
            this._ttvAggregated.Name = "_ttvAggregated";
            this._ttvAggregated.NoSearchStrings = false;
            this._ttvAggregated.OnlyWhenFocused = false;
            this._ttvAggregated.OpenEditOnDblClk = true;
            this._ttvAggregated.ReadOnly = false;
            this._ttvAggregated.Scrollable = true;
            this._ttvAggregated.ShowLines = true;
            this._ttvAggregated.ShowPlusMinus = true;
            this._ttvAggregated.ShowRootLines = false;
            this._ttvAggregated.SmallImageList = null;
            this._ttvAggregated.ToggleOnDblClk = false;
            // 
            // _tabControl1
            // 
            resources.ApplyResources(this._tabControl1, "_tabControl1");
            this._tabControl1.Controls.Add(this._tabPageSummary);
            this._tabControl1.Controls.Add(this._tabPageMissing);
            this._tabControl1.Controls.Add(this._tabPageAggregated);
            this._tabControl1.Controls.Add(this._tabPageChanged);
            this._tabControl1.Name = "_tabControl1";
            this._tabControl1.SelectedIndex = 0;
            // 
            // _tabPageSummary
            // 
            this._tabPageSummary.Controls.Add(this._ttvSummary);
            resources.ApplyResources(this._tabPageSummary, "_tabPageSummary");
            this._tabPageSummary.Name = "_tabPageSummary";
            this._tabPageSummary.UseVisualStyleBackColor = true;
            // 
            // _tabPageMissing
            // 
            this._tabPageMissing.Controls.Add(this._tabControl3);
            resources.ApplyResources(this._tabPageMissing, "_tabPageMissing");
            this._tabPageMissing.Name = "_tabPageMissing";
            this._tabPageMissing.UseVisualStyleBackColor = true;
            // 
            // _tabControl3
            // 
            resources.ApplyResources(this._tabControl3, "_tabControl3");
            this._tabControl3.Controls.Add(this.tabPage9);
            this._tabControl3.Controls.Add(this.tabPage10);
            this._tabControl3.Name = "_tabControl3";
            this._tabControl3.SelectedIndex = 0;
            // 
            // tabPage9
            // 
            this.tabPage9.Controls.Add(this._ttvMissing1);
            resources.ApplyResources(this.tabPage9, "tabPage9");
            this.tabPage9.Name = "tabPage9";
            this.tabPage9.UseVisualStyleBackColor = true;
            // 
            // tabPage10
            // 
            this.tabPage10.Controls.Add(this._ttvMissing2);
            resources.ApplyResources(this.tabPage10, "tabPage10");
            this.tabPage10.Name = "tabPage10";
            this.tabPage10.UseVisualStyleBackColor = true;
            // 
            // _tabPageAggregated
            // 
            this._tabPageAggregated.Controls.Add(this._ttvAggregated);
            resources.ApplyResources(this._tabPageAggregated, "_tabPageAggregated");
            this._tabPageAggregated.Name = "_tabPageAggregated";
            this._tabPageAggregated.UseVisualStyleBackColor = true;
            // 
            // _tabPageChanged
            // 
            this._tabPageChanged.Controls.Add(this._btnChangedInfos);
            this._tabPageChanged.Controls.Add(this._cbIncludeImplicit);
            this._tabPageChanged.Controls.Add(this._ttvChanged);
            resources.ApplyResources(this._tabPageChanged, "_tabPageChanged");
            this._tabPageChanged.Name = "_tabPageChanged";
            this._tabPageChanged.UseVisualStyleBackColor = true;
            // 
            // _btnChangedInfos
            // 
            resources.ApplyResources(this._btnChangedInfos, "_btnChangedInfos");
            this._btnChangedInfos.Name = "_btnChangedInfos";
            this._btnChangedInfos.UseVisualStyleBackColor = true;
            this._btnChangedInfos.Click += new System.EventHandler(this._btnChangedInfos_Click);
            // 
            // _cbIncludeImplicit
            // 
            resources.ApplyResources(this._cbIncludeImplicit, "_cbIncludeImplicit");
            this._cbIncludeImplicit.Name = "_cbIncludeImplicit";
            this._cbIncludeImplicit.UseVisualStyleBackColor = true;
            this._cbIncludeImplicit.CheckedChanged += new System.EventHandler(this._cbIncludeImplicit_CheckedChanged);
            // 
            // _ttvChanged
            // 
            this._ttvChanged.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvChanged, "_ttvChanged");
            this._ttvChanged.AutoRestoreSelection = false;
            this._ttvChanged.BackColor = System.Drawing.SystemColors.Window;
            this._ttvChanged.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvChanged.DoNotShrinkColumnsAutomatically = false;
            this._ttvChanged.ForceFocusOnClick = true;
            this._ttvChanged.GridLines = true;
            this._ttvChanged.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvChanged.ImmediateEdit = true;
            this._ttvChanged.Indent = 30;
            this._ttvChanged.KeepColumnWidthsAdjusted = true;
            this._ttvChanged.Model = null;
            this._ttvChanged.MultiSelect = false;
            this._ttvChanged.Name = "_ttvChanged";
            this._ttvChanged.NoSearchStrings = false;
            this._ttvChanged.OnlyWhenFocused = false;
            this._ttvChanged.OpenEditOnDblClk = true;
            this._ttvChanged.ReadOnly = false;
            this._ttvChanged.Scrollable = true;
            this._ttvChanged.ShowLines = true;
            this._ttvChanged.ShowPlusMinus = true;
            this._ttvChanged.ShowRootLines = false;
            this._ttvChanged.SmallImageList = null;
            this._ttvChanged.ToggleOnDblClk = false;
            this._ttvChanged.SelectionChanged += new System.EventHandler(this._ttvChanged_SelectionChanged);
            this._ttvChanged.DoubleClick += new System.EventHandler(this._ttvChanged_DoubleClick);
            // 
            // CompareCompileInfoView
            // 
            this.Controls.Add(this._tabControl1);
            resources.ApplyResources(this, "$this");
            this.Name = "CompareCompileInfoView";
            this._tabControl1.ResumeLayout(false);
            this._tabPageSummary.ResumeLayout(false);
            this._tabPageMissing.ResumeLayout(false);
            this._tabControl3.ResumeLayout(false);
            this.tabPage9.ResumeLayout(false);
            this.tabPage10.ResumeLayout(false);
            this._tabPageAggregated.ResumeLayout(false);
            this._tabPageChanged.ResumeLayout(false);
            this._tabPageChanged.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion

        #region public methods

        #region IView Members

        /// <summary>
        /// The large icon is the same as the small one.
        /// </summary>
        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Caption
        {
            get { return Strings.CompareCompileInfoView_Title; }
        }

        public string Description
        {
            get { return Caption; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return Utils.GetIcon(Utils.ICON_COMPARE); }
        }

        #endregion
        
        #region ICompareCompileInfoModelListener Members

        /// <summary>
        /// Positions other than the five listed cases are ignored and no table changes.
        /// </summary>
        public void SetTableModel(PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel tableModel, EEditorPosition eWhichTableModel)
        {
            switch (eWhichTableModel)
            {
                case EEditorPosition.Summary: _ttvSummary.Model = tableModel; break;
                case EEditorPosition.Missing1: _ttvMissing1.Model = tableModel; break;
                case EEditorPosition.Missing2: _ttvMissing2.Model = tableModel; break;
                case EEditorPosition.Aggregated: _ttvAggregated.Model = tableModel; break;
                case EEditorPosition.Changed: _ttvChanged.Model = tableModel; break;
            }
        }

        #endregion

        public bool GetChangedTabImplicitCheckboxState()
        {
            return _cbIncludeImplicit.Checked;
        }

        /// <summary>
        /// Opens a non-modal details dialog named after the signature's full name. It does nothing
        /// when the current selection does not qualify.
        /// </summary>
        public void OpenChangedSignatureDialog()
        {
            ChangedSignature changedSigToDisplay;
            if (CanDisplayChangedSignatureDialog(out changedSigToDisplay))
            {
                new ChangedSignatureDetailsDialog(changedSigToDisplay)
                {
                    Name = changedSigToDisplay.FullName
                }.Show();
            }
        }

        /// <summary>
        /// Only the first selected row is examined. It must be a ChangedNode whose signature is
        /// non-null and ContainsDetails; otherwise the method returns false with changedSig null.
        /// </summary>
        private bool CanDisplayChangedSignatureDialog(out ChangedSignature changedSig)
        {
            changedSig = null;
            if (_ttvChanged.SelectedNodes != null &&
                _ttvChanged.SelectedNodes.Count > 0)
            {
                ChangedNode changedNode = _ttvChanged.GetModelNode(_ttvChanged.SelectedNodes[0]) as ChangedNode;
                if (changedNode != null &&
                    changedNode.ChangedSignature != null &&
                    changedNode.ChangedSignature.ContainsDetails)
                {
                    changedSig = changedNode.ChangedSignature;
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region protected methods

        protected override void Export(string stFilePath)
        {
            // The export is skipped when no table has focus or no path was given.
            if (_eTreetableviewHavingFocus != EEditorPosition.Undefined && stFilePath != null)
                _compareCompileInfoViewListener.Export(stFilePath, _eTreetableviewHavingFocus);
        }

        #endregion

        #region private methods

        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                PELTELOR.ElreVia.Controls.Controls.TreeTableView ttv = null;
                // The column widths are saved before the controller sorts and restored afterwards,
                // so the sort leaves the user's widths as they were.
                EEditorPosition eTable = FindTable(sender, out ttv);
                if (eTable != EEditorPosition.Undefined)
                {
                    StoreColumnWidths(ttv);
                    _compareCompileInfoViewListener.Sort(e.Column, eTable);
                    RestoreColumnWidths(ttv);
                }
            }
            finally
            {
                // Runs even if sorting throws, so the wait cursor never stays on.
                Cursor = Cursors.Default;
            }
        }

        private void OnTreeTable_LostFocus(object sender, EventArgs e)
        {
            // Any table losing focus clears the target; the table that next gains focus sets it
            // again in OnTreeTable_GotFocus.
            _eTreetableviewHavingFocus = EEditorPosition.Undefined;
        }

        private void OnTreeTable_GotFocus(object sender, EventArgs e)
        {
            TreeTableView ttv;
            _eTreetableviewHavingFocus = this.FindTable(sender, out ttv);
        }

        private void _cbIncludeImplicit_CheckedChanged(object sender, EventArgs e)
        {
            // Asks the controller to rebuild the changed table for the new checkbox state. The
            // button goes back to disabled until a new selection qualifies again.
            _compareCompileInfoViewListener.UpdateTableModel(EEditorPosition.Changed);
            _btnChangedInfos.Enabled = false;
        }

        private void _ttvChanged_DoubleClick(object sender, EventArgs e)
        {
            OpenChangedSignatureDialog();
        }

        private void _btnChangedInfos_Click(object sender, EventArgs e)
        {
            OpenChangedSignatureDialog();
        }

        /// <summary>
        /// Keeps the details button enabled exactly when the selected row has a signature with
        /// details.
        /// </summary>
        private void _ttvChanged_SelectionChanged(object sender, EventArgs e)
        {
            ChangedSignature changedSigToDisplay;
            if (CanDisplayChangedSignatureDialog(out changedSigToDisplay))
            {
                _btnChangedInfos.Enabled = true;
            }
            else
            {
                _btnChangedInfos.Enabled = false;
            }
        }

		#endregion

		#region internal methods
        internal bool CompareCompileInfos()
        {
            // The tab order is reset before the checks, so it happens even when the method returns
            // early.
            NewTabPages();

            bool result = false;
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                APEnvironment.Engine.MessageService.Error("Primary Project necessary");
                return result;
            }
            try
            {
                OpenFileDialog oOpenFileDialog = new OpenFileDialog();
                oOpenFileDialog.Filter = ComContextFileFilter;
                oOpenFileDialog.Multiselect = true;
                if (oOpenFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Exactly two files must be chosen; one, or three or more, shows an error and
                    // nothing is read.
                    if (2 != oOpenFileDialog.FileNames.Length)
                    {
                        APEnvironment.Engine.MessageService.Error("Two files necessary");
                        return result;
                    }
                    try
                    {
                        string[] stFiles = new string[2];
                        for (int i = 0; i < 2; i++)
                        {
                            stFiles[i] = oOpenFileDialog.FileNames[i];
                        }

                        this.Cursor = Cursors.WaitCursor;
                        // Exceptions from reading reach the outer catch, are shown as a message,
                        // and leave result false; the inner finally restores the cursor first.
                        _compareCompileInfoViewListener.ReadFiles(stFiles);
                        result = true;
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
            }
            catch (Exception eX)
            {
                APEnvironment.Engine.MessageService.Error(eX.Message);
            }
            return result;
        }

        /// <summary>
        /// Compares a compiled application set, under the given compile info name, against one file
        /// picked by the user. Checks and error handling are the same as in the two-file overload.
        /// </summary>
        internal bool CompareCompileInfos(ILMCompiledApplicationSet lmpou, string compileInfoName)
        {
            NewTabPages();

            bool result = false;
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                APEnvironment.Engine.MessageService.Error("Primary Project necessary");
                return result;
            }
            try
            {
                OpenFileDialog oOpenFileDialog = new OpenFileDialog();
                oOpenFileDialog.Filter = ComContextFileFilter;
                oOpenFileDialog.Multiselect = false;
                if (oOpenFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Multiselect is off, so this guards against the dialog returning anything
                    // other than a single file.
                    if (1 != oOpenFileDialog.FileNames.Length)
                    {
                        APEnvironment.Engine.MessageService.Error("Only one file necessary");
                        return result;
                    }
                    try
                    {
                        this.Cursor = Cursors.WaitCursor;
                        _compareCompileInfoViewListener.ReadFiles(lmpou, compileInfoName, oOpenFileDialog.FileName);
                        result = true;
                    }
                    finally
                    {
                        this.Cursor = Cursors.Default;
                    }
                }
            }
            catch (Exception eX)
            {
                APEnvironment.Engine.MessageService.Error(eX.Message);
            }
            return result;
        }

        /// <summary>
        /// Removes the three result tabs and adds them again, so that after the summary the order
        /// is always missing, aggregated, changed.
        /// </summary>
        private void NewTabPages()
        {
            _tabControl1.TabPages.Remove(_tabPageMissing);
            _tabControl1.TabPages.Remove(_tabPageAggregated);
            _tabControl1.TabPages.Remove(_tabPageChanged);
            _tabControl1.TabPages.Add(_tabPageMissing);
            _tabControl1.TabPages.Add(_tabPageAggregated);
            _tabControl1.TabPages.Add(_tabPageChanged);
        }
        #endregion

    }
}
