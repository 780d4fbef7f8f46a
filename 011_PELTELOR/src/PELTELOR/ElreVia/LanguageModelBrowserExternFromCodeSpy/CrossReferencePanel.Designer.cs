using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Menus;
using System.ComponentModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Controls.Collections;
using PELTELOR.ElreVia.Controls;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy
{
    [SuppressMessage("AP.Patterns", "Pat002")]
    public class CrossReferencePanel : Form
    {
        public static CrossReferencePanel ClearedInstance()
        {
            if (_dialog == null || _dialog.IsDisposed)
            {
                _dialog = new CrossReferencePanel();
                _dialog.TopMost = true;
            }

            _dialog.Clear();
            return _dialog;
        }
        private static CrossReferencePanel _dialog;
        private string _pathToType = "";
        private string _pathToDeclaration = "";
        private LMMBrowser _browserDialog;

        private CrossReferencePanel()
        {
            InitializeComponent();
            _ttvUsers.DoubleClick += new EventHandler(this.OnCallerOpenRequested);
            _ttvDeclarers.DoubleClick += new EventHandler(this.OnCallerOpenRequested);
            _btnGoToType.Click += new EventHandler(this.OnGoToType);
            _btnGotoDeclaration.Click += new EventHandler(this.OnGoToDeclaration);
        }

        internal void InitializeForPOU(LMMBrowser browserDialog, POUInformation pouInfo, CrossReferencesModel crossRefCallersModel, CrossReferencesModel crossRefDeclarationsModel)
        {
            _txtType.Text = pouInfo.TypeName;
            _btnGoToType.Enabled = true;
            _pathToType = pouInfo.TreePathToSignature;

            _browserDialog = browserDialog;
            _ttvUsers.Model = crossRefCallersModel;
            _ttvDeclarers.Model = crossRefDeclarationsModel;
        }

        internal void InitializeForVariable(LMMBrowser browserDialog, VariableInformation varInfo, CrossReferencesModel crossRefModel)
        {
            _browserDialog = browserDialog;
            _btnGotoDeclaration.Enabled = true;
            if (varInfo.IsTypeUserDefined())
            {
                _btnGoToType.Enabled = true;
                _pathToType = varInfo.TreePathToSignature;
            }
            _pathToDeclaration = varInfo.TreePathToDeclaration;
            _txtDeclaration.Text = varInfo.NameOfDeclaringPOU;
            _txtArea.Text = varInfo.Area;
            _txtAreaOffset.Text = varInfo.AreaOffset;
            _txtType.Text = varInfo.TypeName;
            _ttvUsers.Model = crossRefModel;
        }

        private void Clear()
        {
            _btnGotoDeclaration.Enabled = false;
            _btnGoToType.Enabled = false;
            _txtDeclaration.Text = "";
            _txtArea.Text = "";
            _txtAreaOffset.Text = "";
            _txtType.Text = "";
            _ttvUsers.Model = null;
            _ttvDeclarers.Model = null;
            _pathToType = "";
            _pathToDeclaration = "";
        }

        private void OnCallerOpenRequested(object sender, EventArgs e)
        {
            TreeTableView ttv = sender as TreeTableView;
            if (ttv.SelectedNodes != null && ttv.SelectedNodes.Count > 0)
            {
                TreeTableViewNode node = ttv.SelectedNodes[0];
                CrossRefPOU cr = ttv.GetModelNode(node) as CrossRefPOU;
                _browserDialog.SelectNodeBySignatureName(cr.TreePathToSignature);
            }
        }

        private void OnGoToType(object sender, EventArgs e)
        {
            _browserDialog.SelectNodeBySignatureName(_pathToType);
        }

        private void OnGoToDeclaration(object sender, EventArgs e)
        {
            _browserDialog.SelectNodeBySignatureName(_pathToDeclaration);
        }

        #region Dispose - Cleanup
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrossReferencePanel));
            this.menuControl1 = new PELTELOR.ElreVia.ControlsContrib.Menus.MenuControl();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableColumnHeader1 = new PELTELOR.ElreVia.Controls.Controls.TableColumnHeader(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this._txtDeclaration = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._txtType = new System.Windows.Forms.TextBox();
            this._txtArea = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._ttvUsers = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.label4 = new System.Windows.Forms.Label();
            this._txtAreaOffset = new System.Windows.Forms.TextBox();
            this._ttvDeclarers = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btnGoToType = new System.Windows.Forms.Button();
            this._btnGotoDeclaration = new System.Windows.Forms.Button();
            this.menuControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuControl1
            // 
            this.menuControl1.AnimateStyle = PELTELOR.ElreVia.ControlsContrib.Menus.Animation.System;
            this.menuControl1.AnimateTime = 100;
            this.menuControl1.Controls.Add(this.groupBox1);
            this.menuControl1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.menuControl1.Direction = PELTELOR.ElreVia.ControlsContrib.Common.Direction.Horizontal;
            resources.ApplyResources(this.menuControl1, "menuControl1");
            this.menuControl1.HighlightTextColor = System.Drawing.SystemColors.MenuText;
            this.menuControl1.Name = "menuControl1";
            this.menuControl1.Style = PELTELOR.ElreVia.ControlsContrib.Common.VisualStyle.IDE;
            this.menuControl1.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableColumnHeader1
            // 
            this.tableColumnHeader1.Editor = null;
            this.tableColumnHeader1.Renderer = null;
            this.tableColumnHeader1.Sorter = null;
            this.tableColumnHeader1.Text = "Caller";
            this.tableColumnHeader1.Value = null;
            this.tableColumnHeader1.Width = 360;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _txtDeclaration
            // 
            resources.ApplyResources(this._txtDeclaration, "_txtDeclaration");
            this._txtDeclaration.Name = "_txtDeclaration";
            this._txtDeclaration.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _txtType
            // 
            resources.ApplyResources(this._txtType, "_txtType");
            this._txtType.Name = "_txtType";
            this._txtType.ReadOnly = true;
            // 
            // _txtArea
            // 
            resources.ApplyResources(this._txtArea, "_txtArea");
            this._txtArea.Name = "_txtArea";
            this._txtArea.ReadOnly = true;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _ttvUsers
            // 
            this._ttvUsers.BackColor = System.Drawing.SystemColors.Window;
            this._ttvUsers.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvUsers.DoNotShrinkColumnsAutomatically = false;
            resources.ApplyResources(this._ttvUsers, "_ttvUsers");
            this._ttvUsers.ForceFocusOnClick = false;
            this._ttvUsers.GridLines = false;
            this._ttvUsers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvUsers.HideSelection = true;
            this._ttvUsers.ImmediateEdit = false;
            this._ttvUsers.Indent = 20;
            this._ttvUsers.KeepColumnWidthsAdjusted = true;
            this._ttvUsers.Model = null;
            this._ttvUsers.MultiSelect = false;
            this._ttvUsers.Name = "_ttvUsers";
            this._ttvUsers.NoSearchStrings = false;
            this._ttvUsers.OpenEditOnDblClk = false;
            this._ttvUsers.ReadOnly = false;
            this._ttvUsers.Scrollable = true;
            this._ttvUsers.ShowLines = false;
            this._ttvUsers.ShowPlusMinus = false;
            this._ttvUsers.ShowRootLines = false;
            this._ttvUsers.ToggleOnDblClk = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _txtAreaOffset
            // 
            resources.ApplyResources(this._txtAreaOffset, "_txtAreaOffset");
            this._txtAreaOffset.Name = "_txtAreaOffset";
            this._txtAreaOffset.ReadOnly = true;
            // 
            // _ttvDeclarers
            // 
            this._ttvDeclarers.BackColor = System.Drawing.SystemColors.Window;
            this._ttvDeclarers.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvDeclarers.DoNotShrinkColumnsAutomatically = false;
            resources.ApplyResources(this._ttvDeclarers, "_ttvDeclarers");
            this._ttvDeclarers.ForceFocusOnClick = false;
            this._ttvDeclarers.GridLines = false;
            this._ttvDeclarers.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvDeclarers.HideSelection = true;
            this._ttvDeclarers.ImmediateEdit = false;
            this._ttvDeclarers.Indent = 20;
            this._ttvDeclarers.KeepColumnWidthsAdjusted = true;
            this._ttvDeclarers.Model = null;
            this._ttvDeclarers.MultiSelect = false;
            this._ttvDeclarers.Name = "_ttvDeclarers";
            this._ttvDeclarers.NoSearchStrings = false;
            this._ttvDeclarers.OpenEditOnDblClk = false;
            this._ttvDeclarers.ReadOnly = false;
            this._ttvDeclarers.Scrollable = true;
            this._ttvDeclarers.ShowLines = false;
            this._ttvDeclarers.ShowPlusMinus = false;
            this._ttvDeclarers.ShowRootLines = false;
            this._ttvDeclarers.ToggleOnDblClk = false;
            // 
            // _btnGoToType
            // 
            resources.ApplyResources(this._btnGoToType, "_btnGoToType");
            this._btnGoToType.Name = "_btnGoToType";
            this._btnGoToType.UseVisualStyleBackColor = true;
            // 
            // _btnGotoDeclaration
            // 
            resources.ApplyResources(this._btnGotoDeclaration, "_btnGotoDeclaration");
            this._btnGotoDeclaration.Name = "_btnGotoDeclaration";
            this._btnGotoDeclaration.UseVisualStyleBackColor = true;
            // 
            // CrossReferenceDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnGotoDeclaration);
            this.Controls.Add(this._btnGoToType);
            this.Controls.Add(this._ttvDeclarers);
            this.Controls.Add(this._txtAreaOffset);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._ttvUsers);
            this.Controls.Add(this.label3);
            this.Controls.Add(this._txtArea);
            this.Controls.Add(this._txtType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._txtDeclaration);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.menuControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CrossReferenceDialog";
            this.ShowIcon = false;
            this.menuControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.ComponentModel.IContainer components;
        private MenuControl menuControl1;
        private GroupBox groupBox1;
        private Label label1;
        private TextBox _txtDeclaration;
        private Label label2;
        private TextBox _txtType;
        private TextBox _txtArea;
        private Label label3;
        private PELTELOR.ElreVia.Controls.Controls.TableColumnHeader tableColumnHeader1;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvUsers;
        private Label label4;
        private TextBox _txtAreaOffset;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvDeclarers;
        private Button _btnGoToType;
        private Button _btnGotoDeclaration;
    }
}
