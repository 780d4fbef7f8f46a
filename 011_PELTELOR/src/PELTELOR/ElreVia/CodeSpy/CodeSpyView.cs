/*
 * A Windows Forms control that shows a language model as a tree table with a context menu, and
 * passes the user's actions to a CodeSpyController that it creates in its constructor. Menu
 * activations, node activation, selection changes and two-letter type-ahead searches are each
 * forwarded as one controller call. The public and internal members let other code replace the
 * table model, enable or show menu items, select and reveal a node, and save or restore the tree's
 * expansion state. The tree and a not-loaded control share one area, and SetVisible switches
 * between them.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CodeSpy.Compare;
using System.Collections.Generic;
using System.Drawing;
using TD.SandBar;
#endregion // using directives

namespace PELTELOR.ElreVia.CodeSpy
{
	[TypeGuid("{0896CB06-4FB6-4CD2-93B9-4A62863D44B5}")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("AP.Patterns", "Pat002")]
    public class CodeSpyView : System.Windows.Forms.UserControl, IView, ICloseViewOnClose, ICodeSpyModelListener
	{
		#region ctor
		/// <summary>
		/// The order matters. InitializeComponent creates the tree and the context menu, and
		/// CreateContextMenu creates every menu item field, so SetEnabled and SetVisible would hit
		/// null fields if they ran before these lines. The handlers wired here use
		/// _codeSpyViewListener, which is only assigned a few lines later.
		/// </summary>
		public CodeSpyView()
		{
			InitializeComponent();

			_contextMenu.Items.AddRange(CreateContextMenu());
            
            // event handlers
			_ttvLanguageModel.NodeActivate += OnNodeActivate;
			_ttvLanguageModel.SizeChanged += OnTreeTableViewSizeChanged;
			_ttvLanguageModel.KeyDown += OnTreeTableViewKeyDown;
            // If no EventListener system instance exists, the null-conditional yields null and the
            // controller is built with null preserved data.
            PreservableData preservableData = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<EventListener>()?.OnViewCreated(this);
			_codeSpyViewListener = new CodeSpyController(this, preservableData);
            // Overrides the SystemColors.Control background that InitializeComponent gives the
            // not-loaded control.
            _controlNotLoaded.BackColor = Color.Transparent;
        }
        #endregion // ctor

        /// <summary>
        /// The 'as' cast makes this null when the controller does not implement
        /// ICodeSpyEventListener.
        /// </summary>
        internal ICodeSpyEventListener EventListener
        {
            get { return _codeSpyViewListener as ICodeSpyEventListener; }
        }

        /// <summary>
        /// Returns null instead of throwing if the tree has not been created.
        /// </summary>
        internal ExpandedNode[] DetermineExpansionState()
        {
            return _ttvLanguageModel?.StoreState();
        }

        internal void SetExpansionState(ExpandedNode[] expandedNodes)
        {
            _ttvLanguageModel?.SetExpansionState(expandedNodes);
        }
        
        internal PreservableData PreservableData
        {
            get { return _codeSpyViewListener.PreservableData; }
        }

        /// <summary>
        /// Returns true only when the new key press is later than the stored one and less than
        /// _iSecondsBetweenKeyPresses (1.5 s) after it. Example: stored 2.1 s, current 3.0 s gives
        /// a 0.9 s gap, so true; stored 3.0 s, current 4.8 s gives 1.8 s, so false. The stored time
        /// is updated on every later press, whatever the result. If the clock has not advanced, the
        /// method returns false and keeps the old time.
        /// </summary>
        private bool LastPressedKeyInTime(DateTime dtCurrentKeyPress)
		{
			//Example: If _iSecondsBetweenKeyPresses = 1.5 drawn below and the user
			//presses keys in the second line, it means he's doing a new search
			//because he's waited longer than _iSecondsBetweenKeyPresses.
			//It's also possible, that the user keeps pressing keys while waiting for 
			//the results of a lengthy search -> The search will be refreshed on keypress.
			// ... [2.1m] [3.0m] [4.2k] [4.2o] [5s] [5.8z] ...
			//
			// ... [2.0M] [4.53N] [6z]                      ...
			if (dtCurrentKeyPress > _dtLastKeyPress)
			{
				System.TimeSpan tsDiff = dtCurrentKeyPress - _dtLastKeyPress;
				double iSeconds = tsDiff.TotalSeconds;

				_dtLastKeyPress = dtCurrentKeyPress;

				if(iSeconds < _iSecondsBetweenKeyPresses)
					return true;

				return false;
			}
			else
				return false;
		}
        /// <summary>
        /// The expansion state is captured before the model is swapped and restored after it, so
        /// open branches survive the swap. The column width is then reapplied to fit the new
        /// model's columns.
        /// </summary>
        public void SetTableModel(LanguageModelTableModel tableModel)
        {
            tableModel.SetTreeTableView(_ttvLanguageModel);
            _ttvLanguageModel.StoreState();
            _ttvLanguageModel.Model = tableModel;
            _ttvLanguageModel.RestoreState();
            SetColumnWidth();
        }

		/// <summary>
		/// Maps each editor position to its menu item. FindSignatureByOffset and any position
		/// without a case leave all items unchanged.
		/// </summary>
		public void SetEnabled(EEditorPosition eEditorPosition, bool bEnable)
		{
			switch (eEditorPosition)
			{
				case EEditorPosition.UnloadCompiledApplicationSet:
                    _menuButtonItemUnloadCompileContext.Enabled = bEnable;
					break;
				case EEditorPosition.LoadCompiledApplicationSet:
					_menuButtonItemLoadCompileContext.Enabled = bEnable;
					break;
				case EEditorPosition.CompareCompileInfo:
					_menuButtonItemCompareCompileInfos.Enabled = bEnable;
					break;
				case EEditorPosition.CompareCompileInfoCurrent:
					_menuButtonItemCompareCompileInfosCurrent.Enabled = bEnable;
					break;
                case EEditorPosition.SortedSignatures:
                    _menuButtonItemSortedSignatures.Enabled = bEnable;
                    break;
                case EEditorPosition.FindNearestSymbol:
                    _menuButtonItemFindNearestSymbol.Enabled = bEnable;
                    break;
                case EEditorPosition.Callstack:
                    _menuButtonItemCallstack.Enabled = bEnable;
                    break;
                case EEditorPosition.FindObject:
                    _menuButtonItemFindSignature.Enabled = bEnable;
                    break;
                case EEditorPosition.FindSignatureByOffset:
                    break;
            }

		}
        
        /// <summary>
        /// For TreeTableView, the tree and the not-loaded control are always given opposite
        /// visibility, so exactly one of them covers the area.
        /// </summary>
        public void SetVisible(EEditorPosition eEditorPosition, bool bVisible)
        {
            switch (eEditorPosition)
            {
                case EEditorPosition.Callstack:
                    _menuButtonItemCallstack.Visible = bVisible;
                    break;
                case EEditorPosition.FindSignatureByOffset:
                    _menuButtonItemFindSignatureByOffset.Visible = bVisible;
                    break;
                case EEditorPosition.TreeTableView:
                    _ttvLanguageModel.Visible = bVisible;
                    _controlNotLoaded.Visible = !bVisible;
                    break;
                case EEditorPosition.LoadingIndicator:
                    _controlNotLoaded.ShowLoadingIndicator(bVisible);
                    break;
            }
        }

        /// <summary>
        /// Passing this control as owner makes the dialog modal to the window that contains the
        /// view.
        /// </summary>
        public DialogResult ShowDialog(CommonDialog dialog)
        {
            return dialog.ShowDialog(this);
        }

        public void SetCursor(Cursor cursor)
        {
            Cursor = cursor;
        }
		/// <summary>
		/// Collects the node and its ancestors up to, but not including, the node whose Parent is
		/// null. Example: for R &gt; A &gt; B &gt; N, the stack holds A, B, N from the top. A and B
		/// are expanded top-down so each child's view node exists before it is looked up, and N
		/// itself is not expanded. If the node is the root, the stack is empty and nothing is
		/// expanded.
		/// </summary>
		public void SelectNode(ILanguageModelNode node)
		{
			Stack<ILanguageModelNode> panthStackToNode = new Stack<ILanguageModelNode>();

			for (ILanguageModelNode nodeCurrent = node; null != nodeCurrent.Parent; nodeCurrent = nodeCurrent.Parent as ILanguageModelNode)
			{
				panthStackToNode.Push(nodeCurrent);
			}

			TreeTableViewNode ttvNode = null;
			while(0 < panthStackToNode.Count)
			{
				ILanguageModelNode nodeCurrent = panthStackToNode.Pop();
				ttvNode = _ttvLanguageModel.GetViewNode(nodeCurrent);
				
				if (nodeCurrent != node)
					ttvNode?.Expand();
			}

			// The view node is looked up again after the ancestors are expanded, because it may
			// not have existed before. If it still cannot be found, nothing is scrolled or
			// selected.
			ttvNode = _ttvLanguageModel.GetViewNode(node);
			if (ttvNode != null)
			{
				ttvNode.EnsureVisible(0); 
				ttvNode.Selected = true;
			}
		}

		/// <summary>
		/// Creates and stores every menu item field, sets its text, handler and icon, and returns
		/// the items in display order. The "compare with current" item is listed before the plain
		/// compare item. The callstack item starts hidden until SetVisible(Callstack, true) is
		/// called.
		/// </summary>
		private ToolbarItemBase[] CreateContextMenu()
		{
			_menuButtonItemCompareCompileInfos = new MenuButtonItem();
			_menuButtonItemCompareCompileInfosCurrent = new MenuButtonItem();
			_menuButtonItemLoadCompileContext = new MenuButtonItem();
			_menuButtonItemUnloadCompileContext = new MenuButtonItem();
			_menuButtonItemSortedSignatures = new MenuButtonItem();
			_menuButtonItemFindNearestSymbol = new MenuButtonItem();
            _menuButtonItemFindSignatureByOffset = new MenuButtonItem();
            _menuButtonItemCallstack = new MenuButtonItem();
            _menuButtonItemFindSignature = new MenuButtonItem();
            
            _menuButtonItemCompareCompileInfos.Text = Strings.MenuItemCompare;
			_menuButtonItemCompareCompileInfos.Activate += _menuButtonItemCompareCompileInfos_Activate;
 			_menuButtonItemCompareCompileInfosCurrent.Text = Strings.MenuItemCompareCurrent;
			_menuButtonItemCompareCompileInfosCurrent.Activate += _menuButtonCompareCompileInfosCurrent_Activate;
			_menuButtonItemLoadCompileContext.Text = Strings.MenuItemLoad;
			_menuButtonItemLoadCompileContext.Activate += _menuButtonItemLoadCompileContext_Activate;
			_menuButtonItemUnloadCompileContext.Text = Strings.MenuItemUnload;
			_menuButtonItemUnloadCompileContext.Activate += _menuButtonItemUnloadCompileContext_Activate;
			_menuButtonItemSortedSignatures.Text = Strings.MenuItemSortedSignatures;
			_menuButtonItemSortedSignatures.Activate += _menuButtonItemSortedSignatures_Activate;
			_menuButtonItemFindNearestSymbol.Text = Strings.MenuItemFindNearestSymbol;
			_menuButtonItemFindNearestSymbol.Activate += _menuButtonItemFindNearestSymbol_Activate;
			_menuButtonItemFindSignatureByOffset.Text = Strings.MenuItemSearchByOffset;
			_menuButtonItemFindSignatureByOffset.Activate += _menuButtonItemFindSignatureByOffset_Activate;
			_menuButtonItemCallstack.Text = Strings.MenuItemCallstack;
			_menuButtonItemCallstack.Activate += _menuButtonItemCallstack_Activate;
			_menuButtonItemCallstack.Visible = false;
			_menuButtonItemFindSignature.Text = Strings.MenuItemFindSignature;
			_menuButtonItemFindSignature.Activate += _menuButtonItemFindSignature_Activate;

			// add icons
			AssignIcon(_menuButtonItemCompareCompileInfos, Common.Utils.ICON_COMPARE);
			AssignIcon(_menuButtonItemCompareCompileInfosCurrent, Common.Utils.ICON_COMPARECURRENT);
			AssignIcon(_menuButtonItemLoadCompileContext, Common.Utils.ICON_LOAD);
			AssignIcon(_menuButtonItemUnloadCompileContext, Common.Utils.ICON_CLOSE);
			AssignIcon(_menuButtonItemSortedSignatures, Common.Utils.ICON_SORTEDISIGNATURES);
			AssignIcon(_menuButtonItemFindNearestSymbol, Common.Utils.ICON_FIND);
			AssignIcon(_menuButtonItemFindSignatureByOffset, Common.Utils.ICON_FIND);
			AssignIcon(_menuButtonItemCallstack, Common.Utils.ICON_CALLSTACK);
			AssignIcon(_menuButtonItemFindSignature, Common.Utils.ICON_FINDOBJECT);

            return new ToolbarItemBase[]
            {
				_menuButtonItemCompareCompileInfosCurrent, 
				_menuButtonItemCompareCompileInfos, 
				_menuButtonItemLoadCompileContext, 
				_menuButtonItemUnloadCompileContext,
				_menuButtonItemSortedSignatures,
                _menuButtonItemFindNearestSymbol,
                _menuButtonItemFindSignatureByOffset,
                _menuButtonItemCallstack,
                _menuButtonItemFindSignature
            };
		}
		/// <summary>
		/// Skips the icon lookup for a null item.
		/// </summary>
		private void AssignIcon(MenuButtonItem menuItem, string stIconName)
		{
			if(null != menuItem)
				menuItem.Icon = Common.Utils.GetIcon(stIconName);
		}
        #region Dispose

        /// <summary>
        /// Disposes the designer container, which owns the error provider, then lets the base class
        /// dispose the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion //Dispose

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._menuBar = new TD.SandBar.MenuBar();
			this._contextMenu = new MenuBarItem();
			this._ttvLanguageModel = new CodeSpyTreeTableView();
			this._controlNotLoaded = new CodeSpyNotLoadedControl();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			//
			// _menuBar
			//
			this._menuBar.Guid = new Guid("4c81129e-02f3-4122-a7f2-ce1b80756c22");
			this._menuBar.Items.AddRange(new TD.SandBar.ToolbarItemBase[] {  _contextMenu});
			this._menuBar.Location = new System.Drawing.Point(0, 0);
			this._menuBar.MdiButtonDisplay = MenuBar.MdiButtonDisplayMode.NoButton;
			this._menuBar.Name = "_menuBar";
			this._menuBar.OwnerForm = null;
			this._menuBar.SetSandBarMenu(this._menuBar, this._contextMenu);
			this._menuBar.ShowMdiSystemMenu = false;
			this._menuBar.Size = new System.Drawing.Size(448, 20);
			this._menuBar.TabIndex = 7;
			this._menuBar.Visible = false;
			this._contextMenu.BeforePopup += new TD.SandBar.MenuItemBase.BeforePopupEventHandler(this._contextMenu_BeforePopup);
			// 
			// _ttvLanguageModel
			// 
			this._ttvLanguageModel.AllowColumnReorder = false;
			this._ttvLanguageModel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right));
			this._ttvLanguageModel.AutoRestoreSelection = false;
			this._ttvLanguageModel.AutoScroll = true;
			this._ttvLanguageModel.BackColor = System.Drawing.SystemColors.Window;
			this._ttvLanguageModel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._ttvLanguageModel.DoNotShrinkColumnsAutomatically = false;
			this._ttvLanguageModel.Font = new System.Drawing.Font("Tahoma", 8.25F);
			this._ttvLanguageModel.ForceFocusOnClick = true;
			this._ttvLanguageModel.GridLines = false;
			this._ttvLanguageModel.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvLanguageModel.ImmediateEdit = true;
			this._ttvLanguageModel.Indent = 30;
			this._ttvLanguageModel.KeepColumnWidthsAdjusted = false;
            this._ttvLanguageModel.Location = new System.Drawing.Point(0, 0);
			this._ttvLanguageModel.Model = null;
			this._ttvLanguageModel.MultiSelect = false;
			this._ttvLanguageModel.Name = "_ttvLanguageModel";
			this._ttvLanguageModel.NoSearchStrings = false;
			this._ttvLanguageModel.OnlyWhenFocused = false;
			this._ttvLanguageModel.OpenEditOnDblClk = true;
			this._ttvLanguageModel.ReadOnly = false;
			this._menuBar.SetSandBarMenu(this._ttvLanguageModel, this._contextMenu);
			this._ttvLanguageModel.Scrollable = true;
			this._ttvLanguageModel.ShowLines = true;
			this._ttvLanguageModel.ShowPlusMinus = true;
			this._ttvLanguageModel.ShowRootLines = true;
            this._ttvLanguageModel.Size = new System.Drawing.Size(448, 488);
			this._ttvLanguageModel.SmallImageList = null;
			this._ttvLanguageModel.TabIndex = 6;
			this._ttvLanguageModel.ToggleOnDblClk = false;
			this._ttvLanguageModel.SelectionChanged += OnSelectionChanged;
			// 
			// ControlNotLoaded
			// 
            _controlNotLoaded.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            _controlNotLoaded.BackColor = SystemColors.Control;
            _controlNotLoaded.Location = new System.Drawing.Point(3, 3);
            _controlNotLoaded.Name = "_controlNotLoaded";
            _controlNotLoaded.Size = new System.Drawing.Size(442, 482);
            _controlNotLoaded.TabIndex = 8;
            // 
            // CodeSpyView
			// 
			this.Controls.Add(_controlNotLoaded);
			this.Controls.Add(this._ttvLanguageModel);
			this.Controls.Add(this._menuBar);
			this.Name = "CodeSpyView";
			this.Size = new System.Drawing.Size(448, 488);
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);

		}

        #region IText Members

        /// <summary>
        /// Reports every standard command as unavailable, which matches the empty
        /// ExecuteStandardCommand below.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        #endregion

        #region IView Members

        public Control Control
        {
            get { return this; }
        }

        public Control[] Panes
        {
            get { return null; }
        }

        /// <summary>
        /// The large and small icons are the same. SmallIcon is fetched again from Common.Utils on
        /// each access.
        /// </summary>
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public string Caption
        {
            get { return Strings.CodeSpyView_Title; }
        }

        public string Description
        {
            get { return Caption; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Right; }
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }
        
        public Icon SmallIcon
        {
            get { return Common.Utils.GetIcon(Common.Utils.ICON_LANGUAGEMODEL); }
        }

        /// <summary>
        /// Any docking position is allowed, while DefaultDockingPosition places the view on the
        /// right.
        /// </summary>
        public DockingPosition PossibleDockingPositions
        {
            get 
            { 
                return DockingPosition.Right | DockingPosition.Left | DockingPosition.Bottom | DockingPosition.Top | DockingPosition.Float | DockingPosition.Document; 
            }
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// The first column's minimum width depends on the tree's width, so it is recalculated on
        /// every resize.
        /// </summary>
        private void OnTreeTableViewSizeChanged(object sender, EventArgs e)
        {
            SetColumnWidth();
        }

		/// <summary>
		/// Only A–Z keys take part, and KeyValue is cast to the upper-case letter. A key pressed
		/// after a pause is stored, and a quick follow-up key sends the stored key plus the new one
		/// as a two-letter search. The stored key is not replaced on quick presses. Example: M at 0
		/// s, O at 1.0 s, Z at 2.0 s searches "MO" and then "MZ".
		/// </summary>
		private void OnTreeTableViewKeyDown(object sender, KeyEventArgs e)
		{
			if ((e.KeyValue >= (int)Keys.A) && (e.KeyValue <= (int)Keys.Z))
			{
				if (LastPressedKeyInTime(DateTime.Now))
				{
					string strSearch = string.Empty;
					strSearch += _cLastPressedKey;
					strSearch += ((char)e.KeyValue);

					_codeSpyViewListener.Search(strSearch);
				}
				else
					_cLastPressedKey = (char)e.KeyValue;
			}
		}
		
		/// <summary>
		/// While _bFromController is false, the first selected node is passed to ShowDetails, or
		/// null if nothing is selected.
		/// </summary>
		private void OnNodeActivate(object sender, EventArgs e)
		{
			if (false == _bFromController)
			{
				int iCountSelectedNodes;
				ILanguageModelNode modelNode = GetSelectedNode(sender as TreeTableView, out iCountSelectedNodes);
				_codeSpyViewListener.ShowDetails(modelNode);
			}
		}

		/// <summary>
		/// Also fires when the selection becomes empty; the controller then receives null. Only the
		/// first selected node is used, because MultiSelect is off.
		/// </summary>
		private void OnSelectionChanged(object sender, System.EventArgs e)
		{
			ILanguageModelNode selectedNode = null;
			if (0 < _ttvLanguageModel.SelectedNodes.Count)
			{
				TreeTableViewNode selectedTreeTableViewNode = _ttvLanguageModel.SelectedNodes[0];
				selectedNode = _ttvLanguageModel.GetModelNode(selectedTreeTableViewNode) as ILanguageModelNode;
			}
			
			_codeSpyViewListener.LanguageModelNodeSelected(selectedNode);
		}

		/// <summary>
		/// The two compare entries call the same controller method and differ only in their
		/// ECompareType.
		/// </summary>
		private void _menuButtonItemCompareCompileInfos_Activate(object sender, System.EventArgs e)
		{		
			_codeSpyViewListener.CompareCompileInfos(ECompareType.CompareTwoFiles);
		}

		private void _menuButtonCompareCompileInfosCurrent_Activate(object sender, System.EventArgs e)
		{
			_codeSpyViewListener.CompareCompileInfos(ECompareType.CompareCurrentContextWithOldFile);
		}

		private void _menuButtonItemLoadCompileContext_Activate(object sender, System.EventArgs e)
		{
			_codeSpyViewListener.LoadCompileContext();
		}

		private void _menuButtonItemUnloadCompileContext_Activate(object sender, System.EventArgs e)
		{
			_codeSpyViewListener.UnloadCompileContext();
		}

		private void _menuButtonItemSortedSignatures_Activate(object sender, System.EventArgs e)
		{
			_codeSpyViewListener.SortedSignatures();
		}

		private void _menuButtonItemFindNearestSymbol_Activate(object sender, System.EventArgs e)
		{
			_codeSpyViewListener.FindNearestSymbol();
		}

		private void _menuButtonItemFindSignatureByOffset_Activate(object sender, System.EventArgs e)
		{
		}

		private void _menuButtonItemCallstack_Activate(object sender, System.EventArgs e)
		{
			_codeSpyViewListener.Callstack();
		}
		
		private void _menuButtonItemFindSignature_Activate(object sender, System.EventArgs e)
		{
			_codeSpyViewListener.FindSignature();
		}

		/// <summary>
		/// Runs each time the context menu is about to open, so the controller is asked on every
		/// popup rather than once.
		/// </summary>
		private void _contextMenu_BeforePopup(object sender, TD.SandBar.MenuPopupEventArgs e)
		{
			_codeSpyViewListener.EnablePopupMenuEntries();
		}

		/// <summary>
		/// The count is always set to 0. A sender that is not a TreeTableView (so the argument is
		/// null) or an empty selection yields null.
		/// </summary>
		private ILanguageModelNode GetSelectedNode(TreeTableView treeTableView, out int iCountSelectedNodes)
		{
			iCountSelectedNodes = 0;

			if(null == treeTableView || 0 == treeTableView.SelectedNodes.Count)
				return null;

			TreeTableViewNode selectedNode = treeTableView.SelectedNodes[0];
			return treeTableView.GetModelNode(selectedNode) as ILanguageModelNode;
		}
#endregion EventHandler

        #region Helper

        /// <summary>
        /// Keeps the first column at least 560 px wide. Example: a 448 px tree gets a 560 px column
        /// and scrolls sideways; an 800 px tree gets 800 px.
        /// </summary>
        private void SetColumnWidth()
        {
            if (_ttvLanguageModel?.Columns != null && 0 < _ttvLanguageModel.Columns.Count)
            {
                _ttvLanguageModel.Columns[0].Width = System.Math.Max(560, _ttvLanguageModel.Width);
            }
        }
        #endregion

        #region members
        /// <summary>
        /// Starts as the null character, so it is the first of the two search letters only if the
        /// first letter comes quickly enough to count as a follow-up.
        /// </summary>
        private char _cLastPressedKey = new Char();

		/// <summary>
		/// Equals DateTime.MinValue, so the gap to the first real key press is far above the
		/// threshold and that press starts a new search.
		/// </summary>
		private DateTime _dtLastKeyPress = new DateTime(1, 1, 1, 0, 0, 0);

		/// <summary>
		/// A threshold in seconds, held as a double despite its prefix, so fractions such as 1.5
		/// work.
		/// </summary>
		private double _iSecondsBetweenKeyPresses = 1.5;

		/// <summary>
		/// Assigned once in the constructor; every event handler calls through it.
		/// </summary>
		private ICodeSpyViewListener _codeSpyViewListener = null;

		/// <summary>
		/// When true, node activation is not forwarded to ShowDetails.
		/// </summary>
		private bool _bFromController;

		#region controls
		private ErrorProvider _errorProvider;

		private CodeSpyTreeTableView _ttvLanguageModel;

		private MenuBar _menuBar;

		private MenuBarItem _contextMenu;
		private MenuButtonItem _menuButtonItemCompareCompileInfosCurrent;
		private MenuButtonItem _menuButtonItemCompareCompileInfos;
		private MenuButtonItem _menuButtonItemLoadCompileContext;
		private MenuButtonItem _menuButtonItemUnloadCompileContext;
		private MenuButtonItem _menuButtonItemSortedSignatures;
		private MenuButtonItem _menuButtonItemFindNearestSymbol;
		private MenuButtonItem _menuButtonItemFindSignatureByOffset;
		private MenuButtonItem _menuButtonItemCallstack;
        /// <summary>
        /// Occupies the same area as the tree and is shown whenever the tree is hidden; it also
        /// hosts the loading indicator.
        /// </summary>
        private CodeSpyNotLoadedControl _controlNotLoaded;
        private MenuButtonItem _menuButtonItemFindSignature;

		private System.ComponentModel.IContainer components;
		#endregion Controls
		#endregion // members
	}
}
