/*
 * Shows a dockable call stack table and passes every user action to a CallstackController, which
 * answers through the ICallstackModelListener methods (ShowError, SetTableModel, SetEnabled,
 * SetStartAddress, SetDeleteButtonActive). The user sets a code area start address, either by
 * typing it or by DetermineCodeStartAddress, and then pastes raw addresses or adds rows by hand.
 * The controller turns each address into a POU and an offset relative to that start address and
 * rebuilds the table model. CallstackViewFactory creates bare views, and Initialize must supply
 * the compiled application set before any lookup can find a POU.
 */
using System ;
using System.Collections.Generic;
using System.Drawing ;
using System.Windows.Forms ;
using PELTELOR.ElreVia.CodeSpy.Callstack.Nodes;
using PELTELOR.ElreVia.CodeSpy.Callstack.TableModel;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.Controls ;
using PELTELOR.ElreVia.Controls.Controls ;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components ;
using PELTELOR.ElreVia.Core.LanguageModel ;
using PELTELOR.ElreVia.Core.Views ;

using TD.SandBar ;

namespace PELTELOR.ElreVia.CodeSpy.Callstack
{
  [TypeGuid ("{0C769280-F619-4586-99E8-C68C5F90954E}")]
  [System.Diagnostics.CodeAnalysis.SuppressMessage ("AP.Patterns", "Pat002")]

  /// <summary>
  /// An instance of the CallstackView represents a graphical call stack.
  /// It notifys its listener which is supposed to implement the ICallstackViewListener interface.
  /// It is also a model listener of the table model that is associated with it and uses the ICallstackModelListener interface for this task. 
  /// </summary>
  public class CallstackView : ContextMenuSupportingCodeSpyView, IView, ICallstackModelListener
  {
    #region members
    /// <summary>
    /// The controller created in the constructor; every event handler below only forwards to it.
    /// </summary>
    private ICallstackViewListener      _callstackViewListener                  = null ;
    /// <summary>
    /// Caption and description stay null until Initialize sets them.
    /// </summary>
    private string                    _stCaption                              = null ;
    private string                    _stDescription                          = null ;
    private TreeTableView             _ttvCallstack                           = null ;
    private MenuButtonItem            _menuButtonPasteAddresses               = null ;
    private MenuButtonItem            _menuButtonGotoPOU                      = null ;
    private Panel             _panelToHideMenuStrip                   = null ;
    private Label             _lblAreaStart                           = null ;
    private TextBox           _tbAreaStart                            = null ;
    private ErrorProvider     _errorProvider                          = null ;
    private ToolStrip         _toolStrip                              = null ;
    private ToolStripButton   _buttonAddRow                           = null ;
    private ToolStripButton   _buttonRemoveRow                        = null ;
    private ToolStripSeparator _separatorAddRemove                     = null ;
    private System.ComponentModel.IContainer components ;
    #endregion
    #region constructor
    /// <summary>
    /// Creates the callstack view.
    /// Adds the popup- and toolbar-menu to the view.
    /// Creates a controller to listen on events of the view and a model to listen on actions of the controller.
    /// </summary>
    public CallstackView ()
    {
      InitializeComponent () ;
      CreateContextMenu (GetContextMenuItems (), new Control [] {_ttvCallstack}) ;
      // The controller constructor parses an empty start address, so the text box shows the
      // missing-start-address error, and the paste, goto and export entries start disabled.
      this._callstackViewListener = new CallstackController (this) ;
      this._ttvCallstack.SelectionChanged +=  this._ttvCallstack_SelectionChanged ;
      this._ttvCallstack.DoubleClick += new System.EventHandler (this.OnPouOpenRequested) ;
      // Stays disabled until CallstackNodeSelected receives a non-null node.
      _buttonRemoveRow.Enabled = false ;
      _buttonAddRow.Image = (Image) PELTELOR.ElreVia.CodeSpy.Common.Utils.GetIcon (PELTELOR.ElreVia.CodeSpy.Common.Utils.ICON_ADD).ToBitmap () ;
      _buttonRemoveRow.Image = (Image) PELTELOR.ElreVia.CodeSpy.Common.Utils.GetIcon (PELTELOR.ElreVia.CodeSpy.Common.Utils.ICON_DELETE).ToBitmap () ;
      // An alpha of zero makes the tool strip background fully transparent.
      this._toolStrip.BackColor = Color.FromArgb (0, 0, 0, 0) ;
    }
    #endregion
    #region internal methods
    /// <summary>
    /// The caption fields are set before UpdateCaption so the frame reads the new values. Until the
    /// controller gets the compiled set, CanDetermineCallstack returns false.
    /// </summary>
    internal void Initialize (ICodeSpyViewListener codeSpyViewListener, ILMCompiledApplicationSet compiledApplicationSet, string stCaption, string stDescription)
    {
      this._stCaption = stCaption ;
      this._stDescription = stDescription ;
      APEnvironment.Engine.Frame.UpdateCaption (this) ;
      this._callstackViewListener.Initialize (codeSpyViewListener, compiledApplicationSet) ;
    }
    /// <summary>
    /// Is the frame of the callstack invisible or not
    /// </summary>
    internal bool CanDetermineCallstack
    {
      get
      {
        // True as soon as one signature or sub signature has compiled code with a location.
        return this._callstackViewListener.CanDetermineCallstack () ;
      }
    }
    /// <summary>
    /// The callstack controller handler for determining the start address of the call stack.
    /// </summary>
    internal void DetermineCodeStartAddress ()
    {
      // On success this ends in SetStartAddress, whose text change re-runs the start address
      // parsing.
      this._callstackViewListener.DetermineStartAddress () ;
    }
    #endregion
    #region private methods
    /// <summary>
    /// The buttons are kept in fields so SetEnabled can toggle them later. The array order is the
    /// menu order, and the export entry comes from the base class.
    /// </summary>
    private ToolbarItemBase [] GetContextMenuItems ()
    {
      // create "paste addresses" context menu entry
      this._menuButtonPasteAddresses = new MenuButtonItem () ;
      this._menuButtonPasteAddresses.Text = Strings.MenuItemPasteAddresses ;
      this._menuButtonPasteAddresses.Activate += new System.EventHandler (_menuButtonPasteAddresses_Activate) ;
      AssignIcon (this._menuButtonPasteAddresses, PELTELOR.ElreVia.CodeSpy.Common.Utils.ICON_PASTE) ;

      // create "goto POU" context menu entry
      this._menuButtonGotoPOU = new MenuButtonItem () ;
      this._menuButtonGotoPOU.Text = Strings.MenuItemGotoPOU ;
      this._menuButtonGotoPOU.Activate += new System.EventHandler (_menuButtonGotoPOU_Activate) ;
      AssignIcon (this._menuButtonGotoPOU, PELTELOR.ElreVia.CodeSpy.Common.Utils.ICON_GOTO) ;

      ToolbarItemBase [] tbibaExport = GetExportContextMenuItem () ;

      return new ToolbarItemBase [] { this._menuButtonPasteAddresses, this._menuButtonGotoPOU, tbibaExport [0] } ;
    }
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallstackView));
      this._ttvCallstack = new TreeTableView();
      this._panelToHideMenuStrip = new System.Windows.Forms.Panel();
      this._toolStrip = new System.Windows.Forms.ToolStrip();
      this._buttonAddRow = new System.Windows.Forms.ToolStripButton();
      this._buttonRemoveRow = new System.Windows.Forms.ToolStripButton();
      this._separatorAddRemove = new System.Windows.Forms.ToolStripSeparator();
      this._tbAreaStart = new System.Windows.Forms.TextBox();
      this._lblAreaStart = new System.Windows.Forms.Label();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._panelToHideMenuStrip.SuspendLayout();
      this._toolStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this.SuspendLayout();
      this._ttvCallstack.AllowColumnReorder = false;
      resources.ApplyResources(this._ttvCallstack, "_ttvCallstack");
      this._ttvCallstack.AutoRestoreSelection = false;
      this._ttvCallstack.BackColor = System.Drawing.SystemColors.Window;
      this._ttvCallstack.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this._ttvCallstack.DoNotShrinkColumnsAutomatically = false;
      this._ttvCallstack.ForceFocusOnClick = true;
      this._ttvCallstack.GridLines = true;
      this._ttvCallstack.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
      this._ttvCallstack.ImmediateEdit = true;
      this._ttvCallstack.Indent = 30;
      this._ttvCallstack.KeepColumnWidthsAdjusted = true;
      this._ttvCallstack.Model = null;
      this._ttvCallstack.MultiSelect = false;
      this._ttvCallstack.Name = "_ttvCallstack";
      this._ttvCallstack.NoSearchStrings = false;
      this._ttvCallstack.OnlyWhenFocused = false;
      this._ttvCallstack.OpenEditOnDblClk = true;
      this._ttvCallstack.ReadOnly = false;
      this._ttvCallstack.Scrollable = true;
      this._ttvCallstack.ShowLines = true;
      this._ttvCallstack.ShowPlusMinus = true;
      this._ttvCallstack.ShowRootLines = false;
      this._ttvCallstack.SmallImageList = null;
      this._ttvCallstack.ToggleOnDblClk = false;
      resources.ApplyResources(this._panelToHideMenuStrip, "_panelToHideMenuStrip");
      this._panelToHideMenuStrip.Controls.Add(this._toolStrip);
      this._panelToHideMenuStrip.Controls.Add(this._tbAreaStart);
      this._panelToHideMenuStrip.Controls.Add(this._lblAreaStart);
      this._panelToHideMenuStrip.Name = "_panelToHideMenuStrip";
      resources.ApplyResources(this._toolStrip, "_toolStrip");
      this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
      this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._buttonAddRow,
            this._buttonRemoveRow,
            this._separatorAddRemove});
      this._toolStrip.Name = "_toolStrip";
      resources.ApplyResources(this._buttonAddRow, "_buttonAddRow");
      this._buttonAddRow.Name = "_buttonAddRow";
      this._buttonAddRow.Click += new System.EventHandler(this._buttonAddRow_Click);
      resources.ApplyResources(this._buttonRemoveRow, "_buttonRemoveRow");
      this._buttonRemoveRow.Name = "_buttonRemoveRow";
      this._buttonRemoveRow.Click += new System.EventHandler(this._buttonRemoveRow_Click);
      this._separatorAddRemove.Name = "_separatorAddRemove";
      resources.ApplyResources(this._separatorAddRemove, "_separatorAddRemove");
      resources.ApplyResources(this._tbAreaStart, "_tbAreaStart");
      this._tbAreaStart.Name = "_tbAreaStart";
      this._tbAreaStart.TextChanged += new System.EventHandler(this._tbAreaStart_TextChanged);
      resources.ApplyResources(this._lblAreaStart, "_lblAreaStart");
      this._lblAreaStart.Name = "_lblAreaStart";
      this._errorProvider.ContainerControl = this;
      this.Controls.Add(this._panelToHideMenuStrip);
      this.Controls.Add(this._ttvCallstack);
      this.MinimumSize = new System.Drawing.Size(200, 100);
      this.Name = "CallstackView";
      resources.ApplyResources(this, "$this");
      this._panelToHideMenuStrip.ResumeLayout(false);
      this._panelToHideMenuStrip.PerformLayout();
      this._toolStrip.ResumeLayout(false);
      this._toolStrip.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
    #region IView Members
    public System.Drawing.Icon LargeIcon
    {
      get
      {
        // The same icon is used for both sizes.
        return this.SmallIcon;
      }
    }

    public string Caption
    {
      get
      {
        return this._stCaption ;
      }
    }

    public string Description
    {
      get
      {
        return this._stDescription ;
      }
    }

    public Icon SmallIcon
    {
      get
      {
        return PELTELOR.ElreVia.CodeSpy.Common.Utils.GetIcon (PELTELOR.ElreVia.CodeSpy.Common.Utils.ICON_CALLSTACK) ;
      }
    }
    public override PELTELOR.ElreVia.Core.Views.DockingPosition DefaultDockingPosition
    {
      get
      {
        return Core.Views.DockingPosition.Bottom ;
      }
    }
    /// <summary>
    /// The flags are combined, so any of the three sides is allowed as a dock position.
    /// </summary>
    public override PELTELOR.ElreVia.Core.Views.DockingPosition PossibleDockingPositions
    {
      get
      {
        return  Core.Views.DockingPosition.Left 
                | Core.Views.DockingPosition.Right 
                | Core.Views.DockingPosition.Bottom ;
      }
    }
    #endregion
    #region ICallstackModelListener Members

    /// <summary>
    /// Shows an error in the area start address text box.
    /// </summary>
    public void ShowError (EEditorPosition eEditorPosition, string stErrorMsg)
    {
      // Only the start address position has an error display, and other positions are ignored. An
      // empty message clears the error icon.
      if (eEditorPosition == EEditorPosition.StartAddress)
      {
        _errorProvider.SetError (_tbAreaStart, stErrorMsg) ;
        _errorProvider.SetIconAlignment (_tbAreaStart, ErrorIconAlignment.MiddleLeft) ;
      }
    }
    /// <summary>
    /// Sets the table model to the table view.
    /// Sets the columns their widths.
    /// </summary>
    /// <param name="tableModel">The callstack table model.</param>
    public void SetTableModel (CallstackTableModel tableModel)
    {
      // The four indices match the four columns CallstackTableModel adds: address, POU, offset and
      // library. The widths are reapplied because each paste replaces the model.
      this._ttvCallstack.Model = (ITreeTableModel) tableModel ;
      this._ttvCallstack.Columns [0].Width = 80 ;
      this._ttvCallstack.Columns [1].Width = 290 ;
      this._ttvCallstack.Columns [2].Width = 130 ;
      this._ttvCallstack.Columns [3].Width = 300 ;
    }
    /// <summary>
    /// Sets the popup entries for pasting of addresses and goto POU and the export function enabled or disabled.
    /// </summary>
    public void SetEnabled (EEditorPosition eEditorPosition, bool bEnable)
    {
      // StartAddress and any other position fall through to the no-op default.
      switch (eEditorPosition)
      {
        case EEditorPosition.PasteAddressesFromClipboard:
          this._menuButtonPasteAddresses.Enabled = bEnable ;
          break ;
        case EEditorPosition.GotoPou:
          this._menuButtonGotoPOU.Enabled = bEnable ;
          break ;
        case EEditorPosition.Export:
          // The export button is created by the base class through GetExportContextMenuItem.
          this._menuButtonExport.Enabled = bEnable ;
          break ;
        default:
          break ;
      }
    }
    /// <summary>
    /// Sets the value of the text box containing the current code POU start address.
    /// </summary>
    /// <param name="ulStartAddress">The code POU start address</param>
    public void SetStartAddress (ulong ulStartAddress)
    {
        // For example, 6699 is written as "0x1A2B". Decimal parsing of that text fails, and hex
        // parsing accepts the 0x prefix, so the controller stores 6699.
        this._tbAreaStart.Text = "0x" + ulStartAddress.ToString ("X");
    }
    /// <summary>
    /// Sets the callstack delete button active or inactive.
    /// </summary>
    /// <param name="bEnabled">Enabled or disabled</param>
    public void SetDeleteButtonActive (bool bEnabled)
    {
      _buttonRemoveRow.Enabled = bEnabled ;
    }
    #endregion

    #region overrides
    protected override void Export (string stFilePath) 
    {
      this._callstackViewListener.Export (stFilePath) ;
    }
    #endregion

    #region event handler

    private void _ttvCallstack_SelectionChanged (object sender, System.EventArgs e)
    {
      CallstackNode selectedCallstackNode = null ;
      // Multi-select is off, so at most the first selected row matters. With no selection, null is
      // passed, which clears the controller's node and disables the remove button.
      if (0 < _ttvCallstack.SelectedNodes.Count)
      {
        TreeTableViewNode ttvn = _ttvCallstack.SelectedNodes [0] ;
        // The cast yields null if the row does not hold a CallstackNode.
        selectedCallstackNode = _ttvCallstack.GetModelNode (ttvn) as CallstackNode ;
      }
      this._callstackViewListener.CallstackNodeSelected (selectedCallstackNode) ;
    }

#pragma warning disable IDE1006 // Naming Styles
    private void OnPouOpenRequested (object sender, System.EventArgs e)
#pragma warning restore IDE1006 // Naming Styles
    {
      this._callstackViewListener.GoToPouForSelectedNode () ;
    }

    protected override void _contextMenu_BeforePopup (object sender, MenuPopupEventArgs e)
    {
      // Paste is enabled only if the start address is above zero and the clipboard yields at least
      // one hex number. Goto needs a selected node, and export needs a non-empty table.
      this._callstackViewListener.EnablePopupMenuEntries () ;
    }
    private void _menuButtonPasteAddresses_Activate (object sender, System.EventArgs e)
    {
      // Each clipboard line loses its non-hex characters and is read as hex. Start 0x1000 and line
      // "0x1234" give "01234", which is offset 0x234. A POU starting at 0x200 then gets offset
      // 0x34. Addresses matching no POU get no row, and the table is replaced.
      this._callstackViewListener.PasteAddressesFromClipboard () ;
    }

    private void _menuButtonGotoPOU_Activate (object sender, System.EventArgs e)
    {
      this._callstackViewListener.GoToPouForSelectedNode () ;
    }
    private void _tbAreaStart_TextChanged (object sender, System.EventArgs e)
    {
      // Runs on every keystroke. Decimal is tried before hex, so "1000" means 1000, while "1A00"
      // and "0x1000" are read as hex.
      this._callstackViewListener.AreaStartAddressChanged (this._tbAreaStart.Text) ;
    }
    private void _buttonAddRow_Click (object sender, System.EventArgs e)
    {
      // Appends an empty node to the current table, creating the table if none exists.
      this._callstackViewListener.AddRow () ;
    }
    private void _buttonRemoveRow_Click (object sender, System.EventArgs e)
    {
      // Does nothing when no row is selected.
      this._callstackViewListener.RemoveRow () ;
    }
    #endregion
  }

  [TypeGuid ("{92F3FAEA-5044-47AE-8C55-C235E7F7F3B8}")]
  public class CallstackViewFactory : IViewFactory 
  {
    #region IViewFactory Members
    public System.Drawing.Icon LargeIcon
    {
      get
      {
        return this.SmallIcon;
      }
    }

    public string Description
    {
      get
      {
        return Strings.CallstackViewFactory_Description;
      }
    }

    public IView Create()
    {
      // The new view has no caption, description or compiled application until Initialize is
      // called.
      return new CallstackView () ;
    }

    public string Name
    {
      get
      {
        return Strings.CallstackViewFactory_Name;
      }
    }

    public Icon SmallIcon
    {
      get
      {
        return PELTELOR.ElreVia.CodeSpy.Common.Utils.GetIcon (PELTELOR.ElreVia.CodeSpy.Common.Utils.ICON_CALLSTACK) ;
      }
    }
    internal static Guid TypeGuid
    {
      get
      {
        // Reads the TypeGuid attribute declared on this class, and the [0] index relies on that
        // attribute being present.
        return ((TypeGuidAttribute) typeof (CallstackViewFactory).GetCustomAttributes (typeof (TypeGuidAttribute), false) [0]).Guid ;
      }
    }
    #endregion
  }
}
