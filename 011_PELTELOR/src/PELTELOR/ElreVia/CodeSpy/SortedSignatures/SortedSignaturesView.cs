/*
 * Hosts the sorted-signatures UI: a tab control with a code table and a variables table. It
 * forwards user actions to a SortedSignaturesController that it creates itself. The controller
 * builds the table models and passes them back through SetTableModel, which also fixes column
 * widths. Header clicks become Sort calls for the clicked table. Focus events record which table
 * is active, so the context-menu export writes only that table.
 */
namespace PELTELOR.ElreVia.CodeSpy.SortedSignatures
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Diagnostics;

    using Common;

    using PELTELOR.ElreVia.CodeSpy.SortedSignatures.TableModel;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Controls.Controls;
    using System.Windows.Forms;
    using System.Resources;
    using System.ComponentModel;



    [TypeGuid("{0896CB06-4FB6-4CD2-93B9-4A62863D44B5}")]
    [SuppressMessage("AP.Patterns", "Pat002")]
    public class SortedSignaturesView : ContextMenuSupportingCodeSpyView, IView, ISortedSignaturesModelListener
    {
        #region members

        /// <summary>
        /// The controller, created in the constructor with this view as its model listener.
        /// </summary>
        ISortedSignaturesViewListener _sortedSignaturesViewListener;

        /// <summary>
        /// Caption and description are set by ShowSortedSignatures and read back by the IView
        /// properties.
        /// </summary>
        string _stCaption;
        string _stDescription;
        /// <summary>
        /// The table that has keyboard focus, or Undefined once it loses focus. Export acts only
        /// when this is not Undefined.
        /// </summary>
        EEditorPosition _eTreetableviewHavingFocus;

        #endregion

        public SortedSignaturesView()
        {
            InitializeComponent();
            CreateContextMenu(GetExportContextMenuItem(), new Control[] { _ttvCode, _ttvVariables });



            // Passing this makes the view receive the table models the controller builds.
            _sortedSignaturesViewListener           = new SortedSignaturesController(this);

            // Both tables share each handler. FindTable later tells them apart by sender.
            _ttvCode.ColumnClick                    += OnColumnClick;
            _ttvVariables.ColumnClick               += OnColumnClick;

            _ttvCode.GotFocus                       += OnTreeTable_GotFocus;
            _ttvVariables.GotFocus                  += OnTreeTable_GotFocus;

            _ttvCode.LostFocus                      += OnTreeTable_LostFocus;
            _ttvVariables.LostFocus                 += OnTreeTable_LostFocus;
        }

        #region internal methods
        /// <summary>
        /// Stores caption and description before asking the frame to refresh, so the refresh reads
        /// the new values. It returns the controller's result: true if either table has rows.
        /// </summary>
        internal bool ShowSortedSignatures(ILMCompiledApplicationSet compiledApplicationSet, string stCaption, string stDescription)
        {
            _stCaption = stCaption;
            _stDescription = stDescription;

            // so that the caption and description of the node gets updated in the navigator AFTER
            // the ILMCompiledApplicationSet has been aquired
            APEnvironment.Engine.Frame.UpdateCaption(this);

            return _sortedSignaturesViewListener.ShowSortedSignatures(compiledApplicationSet);
        }

        /// <summary>
        /// Maps an event sender to its table and position. Any other sender gives Undefined and a
        /// null table.
        /// </summary>
        private EEditorPosition FindTable(object sender, out TreeTableView ttv)
        {
            EEditorPosition eWhichTable = EEditorPosition.Undefined;

            ttv = null;

            if (sender == _ttvCode)
            {
                ttv = _ttvCode;
                eWhichTable = EEditorPosition.Code;
            }
            else if (sender == _ttvVariables)
            {
                ttv = _ttvVariables;
                eWhichTable = EEditorPosition.Variables;
            }

            return eWhichTable;
        }

        #endregion internal methods


        #region component designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SortedSignaturesView));
            this._ttvCode = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._ttvVariables = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._tabControl1 = new System.Windows.Forms.TabControl();
            this._tabPageCode = new System.Windows.Forms.TabPage();
            this._tabPageVariables = new System.Windows.Forms.TabPage();
            this._tabControl1.SuspendLayout();
            this._tabPageCode.SuspendLayout();
            this._tabPageVariables.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ttvCode
            // 
            this._ttvCode.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvCode, "_ttvCode");
            this._ttvCode.AutoRestoreSelection = false;
            this._ttvCode.BackColor = System.Drawing.SystemColors.Window;
            this._ttvCode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvCode.DoNotShrinkColumnsAutomatically = false;
            this._ttvCode.ForceFocusOnClick = true;
            this._ttvCode.GridLines = true;
            this._ttvCode.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvCode.ImmediateEdit = true;
            this._ttvCode.Indent = 30;
            this._ttvCode.KeepColumnWidthsAdjusted = true;
            this._ttvCode.Model = null;
            this._ttvCode.MultiSelect = false;
            this._ttvCode.Name = "_ttvCode";
            this._ttvCode.NoSearchStrings = false;
            this._ttvCode.OnlyWhenFocused = false;
            this._ttvCode.OpenEditOnDblClk = true;
            this._ttvCode.ReadOnly = false;
            this._ttvCode.Scrollable = true;
            this._ttvCode.ShowLines = true;
            this._ttvCode.ShowPlusMinus = true;
            this._ttvCode.ShowRootLines = false;
            this._ttvCode.SmallImageList = null;
            this._ttvCode.ToggleOnDblClk = false;
            // 
            // _ttvVariables
            // 
            this._ttvVariables.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvVariables, "_ttvVariables");
            this._ttvVariables.AutoRestoreSelection = false;
            this._ttvVariables.BackColor = System.Drawing.SystemColors.Window;
            this._ttvVariables.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._ttvVariables.DoNotShrinkColumnsAutomatically = false;
            this._ttvVariables.ForceFocusOnClick = true;
            this._ttvVariables.GridLines = true;
            this._ttvVariables.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvVariables.ImmediateEdit = true;
            this._ttvVariables.Indent = 30;
            this._ttvVariables.KeepColumnWidthsAdjusted = true;
            this._ttvVariables.Model = null;
            this._ttvVariables.MultiSelect = false;
            this._ttvVariables.Name = "_ttvVariables";
            this._ttvVariables.NoSearchStrings = false;
            this._ttvVariables.OnlyWhenFocused = false;
            this._ttvVariables.OpenEditOnDblClk = true;
            this._ttvVariables.ReadOnly = false;
            this._ttvVariables.Scrollable = true;
            this._ttvVariables.ShowLines = true;
            this._ttvVariables.ShowPlusMinus = true;
            this._ttvVariables.ShowRootLines = false;
            this._ttvVariables.SmallImageList = null;
            this._ttvVariables.ToggleOnDblClk = false;
            // 
            // _tabControl1
            // 
            resources.ApplyResources(this._tabControl1, "_tabControl1");
            this._tabControl1.Controls.Add(this._tabPageCode);
            this._tabControl1.Controls.Add(this._tabPageVariables);
            this._tabControl1.Name = "_tabControl1";
            this._tabControl1.SelectedIndex = 0;
            // 
            // _tabPageCode
            // 
            this._tabPageCode.Controls.Add(this._ttvCode);
            resources.ApplyResources(this._tabPageCode, "_tabPageCode");
            this._tabPageCode.Name = "_tabPageCode";
            this._tabPageCode.UseVisualStyleBackColor = true;
            // 
            // _tabPageVariables
            // 
            this._tabPageVariables.Controls.Add(this._ttvVariables);
            resources.ApplyResources(this._tabPageVariables, "_tabPageVariables");
            this._tabPageVariables.Name = "_tabPageVariables";
            this._tabPageVariables.UseVisualStyleBackColor = true;
            // 
            // SortedSignaturesView
            // 
            this.Controls.Add(this._tabControl1);
            this.MinimumSize = new System.Drawing.Size(200, 100);
            this.Name = "SortedSignaturesView";
            resources.ApplyResources(this, "$this");
            this._tabControl1.ResumeLayout(false);
            this._tabPageCode.ResumeLayout(false);
            this._tabPageVariables.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion


        #region interface IView
        /// <summary>
        /// The large icon is the same image as the small one.
        /// </summary>
        public Icon LargeIcon
        {
            get { return this.SmallIcon; }
        }

        public string Caption
        {
            [DebuggerStepThrough]
            get { return _stCaption; }
        }

        public string Description
        {
            [DebuggerStepThrough]
            get { return _stDescription; }
        }
        #endregion

        #region interface INavigatorObject
        public Icon SmallIcon
        {
            [DebuggerStepThrough]
            get { return Utils.GetIcon(Utils.ICON_SORTEDISIGNATURES); }
        }
        #endregion

        #region interface ISortedSignaturesModelListener Members
        /// <summary>
        /// Assigns the code model and sets widths for its five columns, indices 0 to 4, in the
        /// order CodeTableModel adds them.
        /// </summary>
        public void SetTableModel(CodeTableModel tableModel)
        {
            _ttvCode.Model = tableModel;

            _ttvCode.Columns[0].Width = 60;
            _ttvCode.Columns[1].Width = 120;
            _ttvCode.Columns[2].Width = 75;
            _ttvCode.Columns[3].Width = 340;
            _ttvCode.Columns[4].Width = 300;
        }


        /// <summary>
        /// Assigns the variables model and sets widths for its seven columns, indices 0 to 6, in
        /// the order VariableTableModel adds them.
        /// </summary>
        public void SetTableModel(VariableTableModel tableModel)
        {
            _ttvVariables.Model = tableModel;

            _ttvVariables.Columns[0].Width = 60;
            _ttvVariables.Columns[1].Width = 120;
            _ttvVariables.Columns[2].Width = 60;
            _ttvVariables.Columns[3].Width = 190;
            _ttvVariables.Columns[4].Width = 240;
            _ttvVariables.Columns[5].Width = 280;
            _ttvVariables.Columns[6].Width = 100;
        }
        #endregion


        /// <summary>
        /// Exports only while a table has focus and a file path was given. Otherwise the call does
        /// nothing.
        /// </summary>
        protected override void Export(string stFilePath)
        {
            if (_eTreetableviewHavingFocus != EEditorPosition.Undefined && stFilePath != null)
            {
                _sortedSignaturesViewListener.Export(stFilePath, _eTreetableviewHavingFocus);
            }
        }


        /// <summary>
        /// Sorts the clicked table by the clicked column with a wait cursor shown.
        /// </summary>
        private void OnColumnClick(object sender, ColumnClickEventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                TreeTableView ttv;
                EEditorPosition LWhichTable = FindTable(sender, out ttv);

                if (LWhichTable != EEditorPosition.Undefined)
                {
                    // Widths are saved before sorting and put back after it, around the
                    // controller's Sort.
                    StoreColumnWidths(ttv);
                    _sortedSignaturesViewListener.Sort(e.Column, LWhichTable);
                    RestoreColumnWidths(ttv);
                }
            }
            finally
            {
                // In finally, so the cursor is reset even if sorting throws.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Clearing the position on focus loss means a later Export finds no target until a table
        /// gets focus again.
        /// </summary>
        private void OnTreeTable_LostFocus(object sender, EventArgs e)
        {
            _eTreetableviewHavingFocus = EEditorPosition.Undefined;
        }

        private void OnTreeTable_GotFocus(object sender, EventArgs e)
        {
            TreeTableView ttv;
            _eTreetableviewHavingFocus = FindTable(sender, out ttv);
        }

        private TabControl _tabControl1;
        private TabPage _tabPageCode;
        private TabPage _tabPageVariables;
        private TreeTableView _ttvCode;
        private TreeTableView _ttvVariables;
    }
}
