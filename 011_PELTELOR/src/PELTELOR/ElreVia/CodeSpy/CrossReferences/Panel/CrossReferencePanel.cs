/*
 * A WinForms user control that shows one cross-reference section: a tree-table of references,
 * read-only text boxes describing the referenced variable or POU, a toolbar with two buttons, and
 * two context menus. The constructor creates a CrossReferenceController and passes the panel
 * itself to it. User actions such as selection changes, double-clicks, button clicks and menu
 * activation or popup are forwarded to that controller. SetEnabled, the
 * ICrossReferenceModelListener member, switches one button or menu item on or off. SetTableModel
 * initializes the controller and binds the table model for a variable or a POU.
 */
using PELTELOR.ElreVia.CodeSpy.CrossReferences.Nodes;
using PELTELOR.ElreVia.CodeSpy.CrossReferences.TableModel;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Controls.Controls;
using TD.SandBar;

namespace PELTELOR.ElreVia.CodeSpy.CrossReferences.Panel
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.CodeSpy.Common;

    public class CrossReferencePanel : UserControl, ICrossReferenceModelListener
    {
        #region Constructors

        public CrossReferencePanel()
        {
            // InitializeComponent must run first, because the event hookups below use controls
            // that it creates and that are null until then.
            InitializeComponent();

            _ttvCrossReferences.SelectionChanged += new EventHandler(_ttvCrossReferences_SelectionChanged);

            // A double-click triggers the same action as the Goto POU context-menu item.
            _ttvCrossReferences.DoubleClick += new EventHandler(OnCallerOpenRequested);

            _btnGoToType.Click += OnGoToType;
            _btnGotoDeclaration.Click += OnGoToDeclaration;

            // The close and goto menu items are created here, so SetEnabled can only reach them
            // after these two calls.
            _contextMenu.Items.AddRange(CreateContextMenu());
		    _contextMenuTable.Items.AddRange(CreateContextMenuTable());

            // The controller is created last and gets this panel as its listener; every UI action
            // below goes to it.
            _crossReferenceViewListener = new CrossReferenceController(this);
        }

        /// <summary>
        /// Because this() runs first, the controller already exists when ParentController is
        /// assigned.
        /// </summary>
        internal CrossReferencePanel(ICrossReferencesViewListener crossReferencesViewListener) : this()
        {
            ParentController = crossReferencesViewListener;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Write-only pass-through to the controller; the value is dropped if no controller exists.
        /// </summary>
        internal ICrossReferencesViewListener ParentController
        {
            set
            {
                if (_crossReferenceViewListener != null)
                {
                    _crossReferenceViewListener.ParentController = value;
                }
            }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Variable overload: it initializes the controller, binds the model, and fills all four
        /// description boxes. It reads varInfo's properties directly, so varInfo must not be null.
        /// </summary>
        internal void SetTableModel(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, CrossReferencesTableModel tableModel, VariableInformation varInfo, SignatureNode signatureNode )
        {
            _crossReferenceViewListener.Initialize(codeSpyViewListener, iCrossReferenceSectionID, varInfo, signatureNode);

            _ttvCrossReferences.Model = tableModel;

            _txtDeclaration.Text = varInfo.NameOfDeclaringPOU;
            _txtArea.Text = varInfo.Area;
            _txtAreaOffset.Text = varInfo.AreaOffset;
            _txtType.Text = varInfo.TypeName;

            SetDefaultColumnWidths();
        }

        /// <summary>
        /// POU overload: only the type box is written, so the declaration, area and offset boxes
        /// keep whatever text they already held.
        /// </summary>
        internal void SetTableModel(ICodeSpyViewListener codeSpyViewListener, int iCrossReferenceSectionID, CrossReferencesTableModel tableModel, POUInformation pouInfo, SignatureNode signatureNode )
        {
            _crossReferenceViewListener.Initialize(codeSpyViewListener, iCrossReferenceSectionID, pouInfo, signatureNode);

            _ttvCrossReferences.Model = tableModel;

            _txtType.Text = pouInfo.TypeName;

            SetDefaultColumnWidths();
        }

        /// <summary>
        /// Widths are reapplied after each model change. This assumes the model yields at least
        /// three columns; fewer columns would make the indexing fail.
        /// </summary>
        private void SetDefaultColumnWidths()
        {
            _ttvCrossReferences.Columns[0].Width = 420;
            _ttvCrossReferences.Columns[1].Width = 200;
            _ttvCrossReferences.Columns[2].Width = 120;
        }

        private ToolbarItemBase[] CreateContextMenu()
        {
			_menuButtonClose = new MenuButtonItem();
			_menuButtonClose.Text = Strings.MenuItemClose;
			_menuButtonClose.Activate += _menuButtonClose_Activate;
			AssignIcon(_menuButtonClose, "Close");
			return new ToolbarItemBase[] { _menuButtonClose };
        }

		private ToolbarItemBase[] CreateContextMenuTable()
		{
			_menuButtonGoto = new MenuButtonItem();
			_menuButtonGoto.Text = Strings.MenuItemGotoPOU;
			_menuButtonGoto.Activate += _menuButtonGotoPou_Activate;
			AssignIcon(_menuButtonGoto,Utils.ICON_GOTO);

			return new ToolbarItemBase[] { _menuButtonGoto };
		}

		private void AssignIcon(MenuButtonItem menuItem,string stIconName)
		{
			if(menuItem != null)
			{
				menuItem.Icon = Utils.GetIcon(stIconName);
			}
		}

		/// <summary>
		/// Both context menus use this BeforePopup handler, which InitializeComponent attaches.
		/// Just before a menu is shown, the controller gets a chance to update item states.
		/// </summary>
		void _contextMenu_BeforePopup(object sender, MenuPopupEventArgs e)
		{
			_crossReferenceViewListener.EnablePopupMenuEntries();
		}

        private void _menuButtonClose_Activate(object sender, EventArgs e)
        {
            _crossReferenceViewListener.CloseSection();
        }

        private void _menuButtonGotoPou_Activate(object sender, EventArgs e)
        {
            _crossReferenceViewListener.GoToTypeForSelectedNode();
        }

        private void _ttvCrossReferences_SelectionChanged(object sender, System.EventArgs e)
        {
            CrossRefNode crossRefNode = null;
            // MultiSelect is false, so only the first selected node matters. An empty selection,
            // or a node that is not a CrossRefNode, reaches the controller as null.
            if (0 < _ttvCrossReferences.SelectedNodes.Count )
            {
                TreeTableViewNode TreeTableViewNode = _ttvCrossReferences.SelectedNodes[0];
                crossRefNode = _ttvCrossReferences.GetModelNode(TreeTableViewNode) as CrossRefNode;
            }

            _crossReferenceViewListener.CrossRefNodeSelected(crossRefNode);
        }

        void OnCallerOpenRequested(object sender, EventArgs e)
        {
            _crossReferenceViewListener.GoToTypeForSelectedNode();
        }

        void OnGoToType(object sender, EventArgs e)
        {
            _crossReferenceViewListener.GoToType();
        }

        void OnGoToDeclaration(object sender, EventArgs e)
        {
            _crossReferenceViewListener.GoToDeclaration();
        }


        #endregion Methods

        #region Implementation of ICrossReferenceModelListener

        /// <summary>
        /// Maps a controller-side position to its control. Positions without a case are ignored.
        /// </summary>
        public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
        {
            switch (eEditorPosition)
            {
                // Disposing is unaffected, but a call arriving before CreateContextMenu has run
                // would find this item null.
                case EEditorPosition.CloseSection: _menuButtonClose.Enabled = bEnable; break;
                case EEditorPosition.GoToDeclaration: _btnGotoDeclaration.Enabled = bEnable; break;
                case EEditorPosition.GoToType: _btnGoToType.Enabled = bEnable; break;
                case EEditorPosition.GoToPou: _menuButtonGoto.Enabled = bEnable; break;
                
                default:
                    break;
            }
        }


        #endregion Implementation of ICrossReferenceModelListener

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region  Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CrossReferencePanel));
			this._menuBar = new TD.SandBar.MenuBar();
			this._contextMenu = new TD.SandBar.MenuBarItem();
			this._menuBarTable = new TD.SandBar.MenuBar();
			this._contextMenuTable = new TD.SandBar.MenuBarItem();
			this._ttvCrossReferences = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._labelDeclaration = new System.Windows.Forms.Label();
			this._txtDeclaration = new System.Windows.Forms.TextBox();
			this._labelType = new System.Windows.Forms.Label();
			this._txtType = new System.Windows.Forms.TextBox();
			this._txtArea = new System.Windows.Forms.TextBox();
			this._labelArea = new System.Windows.Forms.Label();
			this._labelAreaOffset = new System.Windows.Forms.Label();
			this._txtAreaOffset = new System.Windows.Forms.TextBox();
			this._panel = new System.Windows.Forms.Panel();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btnGotoDeclaration = new System.Windows.Forms.ToolStripButton();
			this._btnGoToType = new System.Windows.Forms.ToolStripButton();
			this._panel.SuspendLayout();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _menuBar
			// 
			resources.ApplyResources(this._menuBar, "_menuBar");
			this._menuBar.Guid = new System.Guid("4c81129e-02f3-4122-a7f2-ce1b80756c22");
			this._menuBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
			this._contextMenu});
			this._menuBar.MdiButtonDisplay = TD.SandBar.MenuBar.MdiButtonDisplayMode.None;
			this._menuBar.Name = "_menuBar";
			this._menuBar.OwnerForm = null;
			this._menuBar.SetSandBarMenu(this._menuBar, this._contextMenu);
			this._contextMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this._contextMenu_BeforePopup);
			// 
			// _menuBarTable
			// 
			resources.ApplyResources(this._menuBarTable, "_menuBarTable");
			this._menuBarTable.Guid = new System.Guid("ebdf051b-98ee-4387-9840-73d666a16ca7");
			this._menuBarTable.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {
			this._contextMenuTable});
			this._menuBarTable.MdiButtonDisplay = TD.SandBar.MenuBar.MdiButtonDisplayMode.None;
			this._menuBarTable.MenuAnimation = TD.SandBar.TopLevelMenuItemBase.MenuAnimation.None;
			this._menuBarTable.Movable = false;
			this._menuBarTable.Name = "_menuBarTable";
			this._menuBarTable.OwnerForm = null;
			this._menuBarTable.Renderer = new TD.SandBar.WhidbeyRenderer();
			this._menuBarTable.SetSandBarMenu(this._menuBarTable, this._contextMenuTable);
			this._menuBar.SetSandBarMenu(this._menuBarTable, this._contextMenuTable);
			this._menuBarTable.Tearable = false;
			this._contextMenuTable.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this._contextMenu_BeforePopup);
			// 
			// _ttvCrossReferences
			// 
			this._ttvCrossReferences.AllowColumnReorder = false;
			resources.ApplyResources(this._ttvCrossReferences, "_ttvCrossReferences");
			this._ttvCrossReferences.AutoRestoreSelection = false;
			this._ttvCrossReferences.BackColor = System.Drawing.SystemColors.Window;
			this._ttvCrossReferences.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvCrossReferences.DoNotShrinkColumnsAutomatically = false;
			this._ttvCrossReferences.ForceFocusOnClick = false;
			this._ttvCrossReferences.GridLines = false;
			this._ttvCrossReferences.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
			this._ttvCrossReferences.ImmediateEdit = false;
			this._ttvCrossReferences.Indent = 20;
			this._ttvCrossReferences.KeepColumnWidthsAdjusted = true;
			this._ttvCrossReferences.Model = null;
			this._ttvCrossReferences.MultiSelect = false;
			this._ttvCrossReferences.Name = "_ttvCrossReferences";
			this._ttvCrossReferences.NoSearchStrings = false;
			this._ttvCrossReferences.OnlyWhenFocused = false;
			this._ttvCrossReferences.OpenEditOnDblClk = false;
			this._ttvCrossReferences.ReadOnly = false;
			this._menuBarTable.SetSandBarMenu(this._ttvCrossReferences, this._contextMenuTable);
			this._ttvCrossReferences.Scrollable = true;
			this._ttvCrossReferences.ShowLines = false;
			this._ttvCrossReferences.ShowPlusMinus = false;
			this._ttvCrossReferences.ShowRootLines = false;
			this._ttvCrossReferences.ToggleOnDblClk = false;
			// 
			// _labelDeclaration
			// 
			resources.ApplyResources(this._labelDeclaration, "_labelDeclaration");
			this._labelDeclaration.Name = "_labelDeclaration";
			// 
			// _txtDeclaration
			// 
			resources.ApplyResources(this._txtDeclaration, "_txtDeclaration");
			this._txtDeclaration.Name = "_txtDeclaration";
			this._txtDeclaration.ReadOnly = true;
			// 
			// _labelType
			// 
			resources.ApplyResources(this._labelType, "_labelType");
			this._labelType.Name = "_labelType";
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
			// _labelArea
			// 
			resources.ApplyResources(this._labelArea, "_labelArea");
			this._labelArea.Name = "_labelArea";
			// 
			// _labelAreaOffset
			// 
			resources.ApplyResources(this._labelAreaOffset, "_labelAreaOffset");
			this._labelAreaOffset.Name = "_labelAreaOffset";
			// 
			// _txtAreaOffset
			// 
			resources.ApplyResources(this._txtAreaOffset, "_txtAreaOffset");
			this._txtAreaOffset.Name = "_txtAreaOffset";
			this._txtAreaOffset.ReadOnly = true;
			// 
			// _panel
			// 
			resources.ApplyResources(this._panel, "_panel");
			this._panel.Controls.Add(this._toolStrip);
			this._panel.Controls.Add(this._ttvCrossReferences);
			this._panel.Name = "_panel";
			// 
			// _toolStrip
			// 
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._btnGotoDeclaration,
			this._btnGoToType});
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.Name = "_toolStrip";
			// 
			// _btnGotoDeclaration
			// 
			resources.ApplyResources(this._btnGotoDeclaration, "_btnGotoDeclaration");
			this._btnGotoDeclaration.Name = "_btnGotoDeclaration";
			// 
			// _btnGoToType
			// 
			resources.ApplyResources(this._btnGoToType, "_btnGoToType");
			this._btnGoToType.Name = "_btnGoToType";
			// 
			// CrossReferencePanel
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._panel);
			this.Controls.Add(this._txtAreaOffset);
			this.Controls.Add(this._labelAreaOffset);
			this.Controls.Add(this._labelArea);
			this.Controls.Add(this._txtArea);
			this.Controls.Add(this._txtType);
			this.Controls.Add(this._labelType);
			this.Controls.Add(this._txtDeclaration);
			this.Controls.Add(this._labelDeclaration);
			this.Controls.Add(this._menuBar);
			this.Controls.Add(this._menuBarTable);
			this.Name = "CrossReferencePanel";
			this._menuBar.SetSandBarMenu(this, this._contextMenu);
			this._panel.ResumeLayout(false);
			this._panel.PerformLayout();
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

        }

        #endregion

        #region Data Members

        /// <summary>
        /// Set once in the constructor and never replaced. All navigation and menu logic is
        /// delegated to it.
        /// </summary>
        private ICrossReferenceViewListener _crossReferenceViewListener = null;

        System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label _labelDeclaration;
        private System.Windows.Forms.TextBox _txtDeclaration;
        private System.Windows.Forms.Label _labelType;
        private System.Windows.Forms.TextBox _txtType;
        private System.Windows.Forms.Label _labelArea;
        private System.Windows.Forms.TextBox _txtArea;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvCrossReferences;
        private System.Windows.Forms.Label _labelAreaOffset;
        private System.Windows.Forms.TextBox _txtAreaOffset;
        private System.Windows.Forms.Panel _panel;
        private System.Windows.Forms.ToolStrip _toolStrip;
        private System.Windows.Forms.ToolStripButton _btnGotoDeclaration;
        private System.Windows.Forms.ToolStripButton _btnGoToType;

        #region DocumentWindow

		/// <summary>
		/// _menuBar provides the menu for right-clicks on the panel itself (close), while
		/// _menuBarTable provides the one for right-clicks on the tree-table (goto POU).
		/// </summary>
		private MenuBar _menuBar;
		private MenuBarItem _contextMenu;
		private MenuButtonItem _menuButtonClose;
		
		private MenuBar _menuBarTable;
		private MenuBarItem _contextMenuTable;
		private MenuButtonItem _menuButtonGoto;

        #endregion


        #endregion
    }
}
