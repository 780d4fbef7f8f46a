/*
 * Hosts the editor for a redundancy object as a tab control that merges pages from several
 * sub-editors: a redundancy communication page, a communication editor for the device linked to
 * the redundancy object, the settings and registered-areas pages, and pages from every registered
 * redundancy page factory. Reload saves pending edits, disposes the old pages and rebuilds the
 * editor list. It keeps only certain device pages, drops pages the object's AllowedPages list
 * excludes, orders the tabs by that list and restores the previous tab index. The redundancy meta
 * object and its device meta object are cached, fetched lazily for reading or modifying, and
 * written back by Save inside undo compound actions, after which both caches are reset. Going
 * online disables plain controls on pages without their own online mode and remembers their prior
 * Enabled values so going offline can restore them, and a change of the classic communication page
 * option triggers Reload.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Redundancy
{
  /// <summary>
  /// Editor frame for one redundancy object, identified by the project handle and object guid set
  /// through SetObject; equality and hashing use exactly those two values.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia.chm::/_cds_f_obj_redundancy.htm")]
  public class RedundancyEditor : UserControl, IEditor, IEditorView, IView, IRedundancyEditorFrame, IEditorFrameBase, INotifyOnVisibilityChanged, IHasOnlineMode2, IHasOnlineMode
  {
    #region Instance variables
		
    /// <summary>
    /// Stays -1 and Guid.Empty until SetObject binds the editor to an object.
    /// </summary>
    int _nProjectHandle = -1;
    Guid _objectGuid = Guid.Empty;
    
    /// <summary>
    /// Cached redundancy meta object; it may be a read copy or a modifiable copy, and Save and
    /// SetObject reset it to null so the next access fetches it again.
    /// </summary>
    IMetaObject _metaObject = null;
    /// <summary>
    /// Cached meta object of the device whose guid the redundancy object holds in DeviceObjectGuid;
    /// Save resets it, SetObject does not.
    /// </summary>
    IMetaObject _metaObjectDev = null;
    private bool _bVisible = true;
    /// <summary>
    /// Last seen value of the classic communication page option, compared by CheckReload to detect
    /// a real change.
    /// </summary>
    private bool _bUseClassicComPage;
    /// <summary>
    /// Maps each control disabled on going online to the Enabled value it had before, so going
    /// offline can restore it; emptied when the editor goes offline.
    /// </summary>
    private Hashtable _htControlState = new Hashtable();
    /// <summary>
    /// Editors whose pages were built by the last Reload; Save, OnVisibilityChanged, online
    /// handling and the BaseDeviceEditors/BaseRedundancyEditors properties all walk this list.
    /// </summary>
    private EditorList _editorList = new EditorList();
    private IContainer components = null;
    private TabControl _tabControl;

    #endregion
  
  
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    public RedundancyEditor()
    {
     InitializeComponent();
    }
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
    public override bool Equals(object obj)
    {
     // Two editors are equal when they are bound to the same project handle and object guid,
     // regardless of their page state.
     RedundancyEditor redundancyEditor = obj as RedundancyEditor;
     return (redundancyEditor != null) && (this._nProjectHandle == redundancyEditor._nProjectHandle) && (this._objectGuid == redundancyEditor._objectGuid);
    }
    public override int GetHashCode()
    {
     // XOR of both hashes keeps GetHashCode consistent with Equals, which compares the same two
     // fields.
     return _nProjectHandle.GetHashCode() ^ _objectGuid.GetHashCode();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Capturing the option before subscribing gives CheckReload a baseline, so only a later
      // change of the value triggers a reload.
      _bUseClassicComPage = OptionsHelper.UseClassicComPage;
      APEnvironment.OptionStorage.OptionCreated += new OptionEventHandler(OnOptionCreated);
      APEnvironment.OptionStorage.OptionChanged += new OptionEventHandler(OnOptionChanged);
      APEnvironment.OptionStorage.OptionDeleted += new OptionEventHandler(OnOptionDeleted);
    }

    protected override void OnHandleDestroyed(EventArgs e)
    {
      // Removing newly created delegates works because delegate equality compares target and
      // method, so these match the handlers added in OnLoad.
      APEnvironment.OptionStorage.OptionCreated -= new OptionEventHandler(OnOptionCreated);
      APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionChanged);
      APEnvironment.OptionStorage.OptionDeleted -= new OptionEventHandler(OnOptionDeleted);
      base.OnHandleDestroyed(e);
    }

    private void OnOptionCreated(object sender, OptionEventArgs e)
    {
      CheckReload();
    }
    private void OnOptionChanged(object sender, OptionEventArgs e)
    {
      CheckReload();
    }
    private void OnOptionDeleted(object sender, OptionEventArgs e)
    {
      CheckReload();
    }
    /// <summary>
    /// All three option events funnel here, and the editor reloads only when the option value
    /// actually flipped; an event for an unrelated option leaves the value unchanged and does
    /// nothing.
    /// </summary>
    private void CheckReload()
    {
      bool bUseClassicComPage = OptionsHelper.UseClassicComPage;
      if (bUseClassicComPage != _bUseClassicComPage)
      {
        _bUseClassicComPage = bUseClassicComPage;
        Reload();
      }
    }
    private static readonly Guid GUID_DEVICEOBJECTFACTORY = new Guid("{84d12aa5-3225-473b-9df6-18af40889bdf}");
    /// <summary>
    /// Passed as the last element of the creation arguments when a missing device object is built
    /// in GetDeviceObjectToRead and GetDeviceObjectToModify.
    /// </summary>
    private static readonly string CREATEDEVFLAG_HIDDEN = "2";

    /// <summary>
    /// Win32 call that stops painting of the given window; calling it with IntPtr.Zero lets
    /// painting resume.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("user32.dll")]
    public static extern bool LockWindowUpdate(IntPtr Handle);

    /// <summary>
    /// Pages shown as tabs after the last Reload, in tab order; the Pages property returns a copy
    /// of this list.
    /// </summary>
    private LList<IEditorPage> _visiblePages = new LList<IEditorPage>();
    /// <summary>
    /// Links each tab to its page when that page implements IVisibleEditor, so
    /// UpdateComponentVisibility can hide every page except the selected one.
    /// </summary>
    private LDictionary<TabPage, IVisibleEditor> _visibleComponents = new LDictionary<TabPage, IVisibleEditor>();
   
    /// <summary>
    /// An AllowedPages entry with exactly this text also matches the page whose identifier is
    /// RedundancyCommunicationPage.PAGE_IDENTIFIER, in both SortEditorPages and
    /// CheckPageAppearance.
    /// </summary>
    private static readonly string COMMUNICATIONPAGE_IDENTIFIER = "CommunicationPage";
    /// <summary>
    /// Only device editor pages with one of these four identifiers are shown by Reload, and
    /// TriggerActivePathChanged acts only when such a page is visible.
    /// </summary>
    private static readonly string LOGGERPAGE_IDENTIFIER = "LoggerPage";
    private static readonly string UPDOWNLOADPAGE_IDENTIFIER = "UpDownloadPage";
    private static readonly string APPLICATIONPAGE_IDENTIFIER = "ApplicationsPage";
    private static readonly string PLCSHELLPAGE_IDENTIFIER = "PLCShellPage";

    #region IEditorFrameBase Members

    /// <summary>
    /// Propagates frame visibility to every editor in the list and to their pages; a page counts as
    /// shown only when the frame is visible and the page sits on the selected tab.
    /// </summary>
    public void OnVisibilityChanged(bool bVisible)
    {
      _bVisible = bVisible;
      IEditorPage page = null;
      TabPage tabPage = _tabControl.SelectedTab;
      if ( tabPage!= null )
      {
        page = tabPage.Tag as IEditorPage;
      }

      // Errors from one editor are swallowed so the remaining editors still get their hidden flag.
      foreach (EditorInfo editorInfo in _editorList)
      {
        try
        {
          IVisibleEditor visibleEditor = null;
          if (editorInfo.BaseDeviceEditor != null)
            visibleEditor = editorInfo.BaseDeviceEditor as IVisibleEditor;
          if (visibleEditor != null )
          {
            visibleEditor.IsHidden = !bVisible;
          }

          if (editorInfo.BaseRedundancyEditor != null)
            visibleEditor = editorInfo.BaseRedundancyEditor as IVisibleEditor;
          if (visibleEditor != null)
          {
            visibleEditor.IsHidden = !bVisible;
          }

          foreach (IEditorPage pageInfo in editorInfo.Pages)
          {
            IVisibleEditor vi = pageInfo as IVisibleEditor;
            if (vi != null)
            {
              // With bVisible true, the page on the selected tab gets IsHidden false and every
              // other page gets true; with bVisible false all pages are hidden.
              vi.IsHidden = (pageInfo != page) || !bVisible;
            }
        }

      }
        catch {}
    }
    }

    public void EnableVisibilityChangeNotification()
    {
      // NotifyOnly() always return true, so this method is not required here
    }

    /// <summary>
    /// Returns null when the object no longer exists, otherwise a modifiable copy. A cached read
    /// copy, for example the one Reload stores, is replaced by a modifiable one on the first call.
    /// </summary>
    public IMetaObject GetObjectToModify()
    {
      // ensure that this meta object still exists
      if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
      {
        return null;
      }

      // ensure that the meta object is modifiable (e.g. due to undo/redo)
      if (_metaObject == null || !_metaObject.IsToModify)
      {
        _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid);
      }

      return _metaObject;
    }
    /// <summary>
    /// Returns whatever copy is cached, modifiable or not, and fetches a read copy only when
    /// nothing is cached.
    /// </summary>
    public IMetaObject GetObjectToRead()
    {
      // ensure that this meta object still exists
      if (!APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, _objectGuid))
      {
        return null;
      }

      if (_metaObject == null)
        _metaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid);

      return _metaObject;
    }
    
    public Guid ObjectGuid 
    { 
      get 
      { 
        return _objectGuid;
      }
    }
    
    public int ProjectHandle 
    { 
      get
      {
        return _nProjectHandle;
      }
    }

    /// <summary>
    /// Rebuilds all tabs: it commits pending edits first so nothing is lost when the old page
    /// controls are disposed, then creates the editors again and fills the tab control anew. The
    /// control stays hidden during the rebuild.
    /// </summary>
    public void Reload()
    {
      this.Visible = false;
      // Remembered so the same tab position can be selected again after the rebuild.
      int selectedIndex = _tabControl.SelectedIndex;
      Save(true);
      foreach (EditorInfo editorInfo in _editorList)
      {
        if (editorInfo.Pages != null)
        {
          foreach (IEditorPage page in editorInfo.Pages)
          {
            page.Control.Dispose();
          }
        }
      }

      // The tab control is detached while its pages are cleared and put back before new pages are
      // added; the catch block puts it back if an error happens in between.
      this.Controls.Remove(_tabControl);
      try
      {
        _tabControl.TabPages.Clear();
        ClearEditorList();
        _visiblePages.Clear();
        this.Controls.Add(_tabControl);

        // Save reset the cache, so a fresh read copy is taken here and shared by the page-building
        // code below.
        _metaObject = GetObjectToRead();
        EditorList editorList = CreateEditorList(_metaObject);

        LList<IEditorPage> allPages = new LList<IEditorPage>();
        // Reads AllowedPages from the redundancy object without a null check on the object.
        string[] allowedPages = GetAllowedPages();
        foreach (EditorInfo editorInfo in editorList)
        {
          try
          {
            if (editorInfo.BaseDeviceEditor != null)
            {
              editorInfo.BaseDeviceEditor.Reload();

              // filter for the special pages which is to be used in the redundancy editor
              LList<IEditorPage> filteredDevicePages = new LList<IEditorPage>();
              foreach (IEditorPage page in editorInfo.BaseDeviceEditor.Pages)
              {
                // Device pages without IEditorPageAppearance or with any other identifier are left
                // out of this editor.
                if (page is IEditorPageAppearance)
                {
                  IEditorPageAppearance pageAppearance = page as IEditorPageAppearance;
                  if (pageAppearance.PageIdentifier == LOGGERPAGE_IDENTIFIER ||
                    pageAppearance.PageIdentifier == UPDOWNLOADPAGE_IDENTIFIER ||
                    pageAppearance.PageIdentifier == APPLICATIONPAGE_IDENTIFIER ||
                    pageAppearance.PageIdentifier == PLCSHELLPAGE_IDENTIFIER)
                  {
                    filteredDevicePages.Add(page);
                  }
                }
              }
              editorInfo.Pages = filteredDevicePages.ToArray();
            }
            else if (editorInfo.BaseRedundancyEditor != null)
            {
              editorInfo.BaseRedundancyEditor.Reload();
              editorInfo.Pages = editorInfo.BaseRedundancyEditor.Pages;
            }

            if (editorInfo.Pages != null)
            {
              foreach (IEditorPage page in editorInfo.Pages)
              {
                // Each page goes into allPages by its own check, while ShowEditor keeps only the
                // result of the last page.
                editorInfo.ShowEditor = CheckEditorInfoVisibility(page);
                if (editorInfo.ShowEditor)
                {
                  allPages.Add(page);
                }
              }
              
              // Editors are kept even when none of their pages is shown, so they still take part
              // in Save, disposal and online handling; an editor that throws while building is
              // skipped entirely.
              _editorList.AddEditor(editorInfo);
            }
          }
          catch
          {
            // silently ignore editors that didn't work              
          }
        }

        // Orders the collected pages by AllowedPages before tabs are created, so tab order follows
        // that list.
        LList<IEditorPage> pages = SortEditorPages(allPages, allowedPages);
        _visibleComponents.Clear();
        foreach (IEditorPage page in pages)
        {
          TabPage tabPage = CreateTabPage(page);
          _tabControl.TabPages.Add(tabPage);
          _visiblePages.Add(page);
          IVisibleEditor vie = page as IVisibleEditor;
          if (vie != null)
          {
            _visibleComponents[tabPage] = vie;
          }
        }
        // The old index is restored only if enough tabs exist; with index 3 and now three tabs,
        // the default selection is kept.
        if (_tabControl.TabCount > selectedIndex)
        {
          if (APEnvironment.Engine.Frame.ActiveView != null)
          {
            // The frame's active view is saved and set back around the selection change, so
            // selecting the tab does not change which view the frame treats as active.
            IView frame = APEnvironment.Engine.Frame.ActiveView;
            _tabControl.SelectedTab = _tabControl.TabPages[selectedIndex];
            APEnvironment.Engine.Frame.ActiveView = frame;
          }
        }
        UpdateComponentVisibility();
      }
      catch
      {
        if (!this.Controls.Contains(_tabControl))
          this.Controls.Add(_tabControl);
      }
      finally
      {
        // Runs even after a failed rebuild, so the current online state is applied to whatever
        // pages now exist.
        DoOnlineStatePages(_onlineState.OnlineApplication != Guid.Empty ? true : false);
      }
      this.Visible = true;
    }

    /// <summary>
    /// With painting locked, raises the ActivePathChanged event of every device communication page,
    /// then rebuilds the tabs; it does so only if a logger, up/download, applications or PLC shell
    /// page is currently visible. Errors are swallowed and painting is always unlocked in finally.
    /// </summary>
    internal void TriggerActivePathChanged()
    {
      try
      {
        // is used for locking the redundancy pages during download
        LockWindowUpdate(Handle);

        foreach (IEditorPage page in _visiblePages)
        {
          if (page is IEditorPageAppearance)
          {
            IEditorPageAppearance pageAppearance = page as IEditorPageAppearance;
            if (pageAppearance.PageIdentifier == LOGGERPAGE_IDENTIFIER ||
              pageAppearance.PageIdentifier == UPDOWNLOADPAGE_IDENTIFIER ||
              pageAppearance.PageIdentifier == APPLICATIONPAGE_IDENTIFIER ||
              pageAppearance.PageIdentifier == PLCSHELLPAGE_IDENTIFIER)
            {
              // find the communication editors to trigger the received event...
              foreach (EditorInfo editorInfo in _editorList)
              {
                if (editorInfo.BaseDeviceEditor != null && editorInfo.BaseDeviceEditor.Pages != null)
                {
                  // we assume that all communication pages are device communication editors

                  foreach (IEditorPage devicePage in editorInfo.BaseDeviceEditor.Pages)
                  {
                    if (devicePage is IDeviceCommunicationEditor)
                    {
                      // Reads the event's private backing field by name, because an event declared
                      // without accessors stores its delegate in a private field of that name and
                      // cannot be raised from outside its class.
                      System.Reflection.FieldInfo fi = devicePage.GetType().GetField("ActivePathChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                      if (fi != null)
                      {
                        MulticastDelegate del = fi.GetValue(devicePage) as MulticastDelegate;
                        if (del != null)
                        {
                          foreach (Delegate d in del.GetInvocationList())
                          {
                            // Each handler is called with the device page as sender, as if the
                            // page had raised the event itself.
                            d.Method.Invoke(d.Target, new object[] { devicePage, new EventArgs() });
                          }
                        }
                      }
                    }
                  }
                }
              }
              // Stops after the first matching visible page so the handlers run once, not once per
              // matching page.
              break;
            }
          }
        }
        Reload();
      }
      catch {}
      finally
      {
        LockWindowUpdate(IntPtr.Zero);
      }
    }
    
    /// <summary>
    /// Writes back only caches that hold modifiable copies. Sub-editors save their state into the
    /// objects first, then the object is stored inside an undo compound action. If storing throws,
    /// the action is ended and undone before the exception propagates.
    /// </summary>
    public void Save(bool bCommit)
    {
      // save meta object
      if (_metaObject != null && _metaObject.IsToModify)
      {
        foreach (EditorInfo editorInfo in _editorList)
        {
          if (editorInfo.BaseRedundancyEditor != null)
          {
            editorInfo.BaseRedundancyEditor.Save(bCommit);
          }
        }

        IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(_metaObject.ProjectHandle);
        bool bSuccessful = false;
        try
        {
          undoManager.BeginCompoundAction(this.Name);
          APEnvironment.ObjectMgr.SetObject(_metaObject, bCommit, this);
          bSuccessful = true;
        }
        finally
        {
          undoManager.EndCompoundAction();
          if (!bSuccessful)
          {
            undoManager.Undo();
          }
        }
      }

      // save device metaobject
      if (_metaObjectDev!= null && _metaObjectDev.IsToModify)
      {
        foreach (EditorInfo editorInfo in _editorList)
        {
          if (editorInfo.BaseDeviceEditor != null)
          {
            editorInfo.BaseDeviceEditor.Save(bCommit);
          }
        }

        IUndoManager undoManager = APEnvironment.ObjectMgr.GetUndoManager(_metaObjectDev.ProjectHandle);
        bool bSuccessful = false;
        try
        {
          undoManager.BeginCompoundAction(this.Name);
          APEnvironment.ObjectMgr.SetObject(_metaObjectDev, bCommit, this);
          bSuccessful = true;
        }
        finally
        {
          undoManager.EndCompoundAction();
          if (!bSuccessful)
          {
            undoManager.Undo();
          }
        }
      }

      // Both caches are cleared even when nothing was written, so the next access fetches current
      // copies from the object manager.
      _metaObject = null;
      _metaObjectDev = null;
    }
    
    /// <summary>
    /// Only binds the identity; pages are built by a later Reload.
    /// </summary>
    public void SetObject(int nProjectHandle, Guid objectGuid)
    {
      _nProjectHandle = nProjectHandle;
      _objectGuid = objectGuid;
      _metaObject = null;
    }
    #endregion
    #region IEditor members
    /// <summary>
    /// This frame has no text positions: all positions compare equal, the selection is empty, and
    /// marking or selecting does nothing.
    /// </summary>
    public int ComparePositions(long nPosition1, long nPosition2)
    {
      return 0;
    }
    
    public IEditor Editor 
    { 
      get
      {
        return this;
      }
    }
    public void GetSelection(out long nPosition, out int nLength)
    {
      nPosition = 0;
      nLength = 0;
    }
    public void Mark(long nPosition, int nLength, object tag)
    {
    }
    
    public void Select(long nPosition, int nLength)
    {
    }
    
    public void UnmarkAll(object tag)
    {
    }
    #endregion
    #region IEditorView Members
    
    /// <summary>
    /// Standard commands go to the page on the selected tab, and only when it implements
    /// IEditorPage3.
    /// </summary>
    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      if (_tabControl.SelectedTab == null)
        return false;

      IEditorPage3 page = _tabControl.SelectedTab.Tag as IEditorPage3;
      if (page == null)
        return false;

      return page.CanExecuteStandardCommand(commandGuid);
    }

    public string Caption 
    { 
      get
      {
        // The caption is the object's current name taken from its stub, so a rename shows on the
        // next read.
        return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _objectGuid).Name;
      }
    }
    
    public Control Control 
    { 
      get
      {
        return this;
      }
    }

    public DockingPosition DefaultDockingPosition 
    { 
      get
      {
        return DockingPosition.Document;
      }
    }

    public string Description 
    { 
      get
      {
        return PELTELOR.ElreVia.Redundancy.Properties.Resources.RedundancyEditorDescription;
      }
    }
    
    /// <summary>
    /// Unlike CanExecuteStandardCommand, which returns false, this throws when no tab is selected
    /// or the page cannot take commands.
    /// </summary>
    public void ExecuteStandardCommand(Guid commandGuid)
    {
      if (_tabControl.SelectedTab == null)
        throw new InvalidOperationException("Standard Commmands not allowed.");

      IEditorPage3 page = _tabControl.SelectedTab.Tag as IEditorPage3;
      if (page == null)
        throw new InvalidOperationException("Standard Commmands not allowed.");

      page.ExecuteStandardCommand(commandGuid);
    }

    public Icon LargeIcon 
    { 
      get
      {
        // The same small icon serves as the large icon.
        return SmallIcon;
      }
    }

    public Control[] Panes 
    { 
      get
      {
        return new Control[] { this };
      }
    }
    public DockingPosition PossibleDockingPositions 
    { 
      get
      {
        return DockingPosition.Document;
      }
    }

    public Icon SmallIcon 
    { 
      get
      {
        return PELTELOR.ElreVia.Redundancy.Properties.Resources.RedundancyIconSmall;
      }
    }
    
    public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
    {
      if (uiServices == null)
        throw new ArgumentNullException("uiServices");

      // Lets the UI services choose the online state for this editor's project and object.
      return uiServices.SelectOnlineState(this.Editor.ProjectHandle, this.Editor.ObjectGuid, out onlineState);
    }

    OnlineState _onlineState;

    /// <summary>
    /// Setting the state immediately enables or disables page controls; the editor is online when
    /// OnlineApplication is not Guid.Empty.
    /// </summary>
    public OnlineState OnlineState 
    {
      set
      {
        _onlineState = value;
        DoOnlineStatePages(_onlineState.OnlineApplication != Guid.Empty ? true : false);
      }

      get
      {
        return _onlineState;
      }
    }

    public bool NotifyOnly()
    {
      return true;
    }
    #endregion
    /// <summary>
    /// Dispatches to the modify or read path; both return null when the object no longer exists.
    /// </summary>
    public IMetaObject GetMetaObject(bool bToModify)
    {
      if (bToModify)
      {
        return this.GetObjectToModify();
      }
      else
      {
        return this.GetObjectToRead();
      }
    }
    
    public IEditorPage GetActiveEditorPage()
    {
      if (_tabControl.SelectedTab != null)
      {
        return _tabControl.SelectedTab.Tag as IEditorPage;
      }
      return null;
    }

    public IEditorPage[] Pages 
    {
            get 
            {
                return _visiblePages.ToArray();
            }
    }
    
    /// <summary>
    /// Builds a new array on each call from the editors currently in the list.
    /// </summary>
    public IBaseDeviceEditor[] BaseDeviceEditors 
    {
      get 
      {
        LList<IBaseDeviceEditor> editors = new LList<IBaseDeviceEditor>();
        foreach (EditorInfo editorInfo in _editorList)
        {
          if (editorInfo.BaseDeviceEditor != null)
          {
            editors.Add(editorInfo.BaseDeviceEditor);
          }
        }
        return editors.ToArray();
      }
    }

    public IBaseRedundancyEditor[] BaseRedundancyEditors
    {
      get
      {
        LList<IBaseRedundancyEditor> editors = new LList<IBaseRedundancyEditor>();
        foreach (EditorInfo editorInfo in _editorList)
        {
          if (editorInfo.BaseRedundancyEditor != null)
          {
            editors.Add(editorInfo.BaseRedundancyEditor);
          }
        }
        return editors.ToArray();
      }
    }
    
    /// <summary>
    /// Pages reporting HasOnlineMode handle the online state themselves; every other page has its
    /// controls toggled recursively.
    /// </summary>
    void DoOnlineStatePages(bool bOnline)
    {
      foreach (EditorInfo editorInfo in _editorList)
      {
        if (editorInfo.Pages != null)
        {
          foreach (IEditorPage page in editorInfo.Pages)
          {
            bool hasOnlineMode = false;
            if (page is IEditorPageAppearance2)
              hasOnlineMode = ((IEditorPageAppearance2)page).HasOnlineMode;

            if (!hasOnlineMode)
            {
              if (page.Control != null && page.Control.Controls != null)
                DoOnlineControls(page.Control, bOnline);
            }
        }
      }
      }

      // After the offline pass has restored the recorded controls, any entries left over are
      // discarded.
      if (bOnline == false)
        _htControlState.Clear();
    }

    /// <summary>
    /// Walks the control tree: going online it disables plain controls and records their old state,
    /// going offline it restores them. Tree tables are only switched to read-only and greyed
    /// instead.
    /// </summary>
    void DoOnlineControls(Control control, bool bOnline)
    {
      if (control == null)
        return;

      // Going online, an already disabled control is skipped together with its children, so
      // nothing about it is recorded.
      if (bOnline && !control.Enabled)
        return;

      // A tree table keeps Enabled unchanged and becomes read-only with a grey background; its
      // child controls are not visited.
      if (control is TreeTableView)
      {
        if (bOnline)
        {
          ((TreeTableView)control).ReadOnly = true;
          ((TreeTableView)control).BackColor = Color.FromArgb(242, 242, 242);
        }
        else
        {
          ((TreeTableView)control).ReadOnly = false;
          ((TreeTableView)control).BackColor = Color.White;
        }
        return;
      }

      foreach (Control c in control.Controls)
      {
        DoOnlineControls(c, bOnline);
      }

      // Containers and labels are recursed into but stay enabled themselves, so only leaf input
      // controls are disabled.
      if (control is Label || control is GroupBox || control is Panel
        || control is IEditorPage || control is ContainerControl
        || control is TabControl)
      {
        return;
      }


      if (bOnline)
      {
        // Only the first recorded value is kept, so a second online pass does not overwrite the
        // original state with false.
        if (_htControlState.ContainsKey(control) == false)
          _htControlState.Add(control, control.Enabled);
        control.Enabled = false;
      }
      else
      {
        if (_htControlState.ContainsKey(control))
        {
          control.Enabled = (bool)_htControlState[control];
          _htControlState.Remove(control);
        }
        else
        {
          // A control with no recorded state is enabled on going offline.
          control.Enabled = true;
        }
      }
    }
    
    #region IRedundancyEditorFrame Members

    /// <summary>
    /// Returns the device object behind the redundancy object's DeviceObjectGuid, or null when the
    /// meta object cannot be obtained.
    /// </summary>
    public IDeviceObject GetDeviceObject(bool bToModify) 
    {
      IMetaObject metaObj = null;

      if (bToModify)
      {
        metaObj = GetDeviceObjectToModify();
      }
      else
      {
        metaObj = GetDeviceObjectToRead();
      }

      if (metaObj == null)
        return null;

      return metaObj.Object as IDeviceObject;
    }

    /// <summary>
    /// On first access, if the device object does not exist, walks up the parent chain of the
    /// redundancy object. At the first ancestor whose type is a PLC logic object, it reads that
    /// ancestor's parent as a device and creates a new device with the same type, id and version
    /// under the stored guid. If no such ancestor exists, nothing is created.
    /// </summary>
    public IMetaObject GetDeviceObjectToRead()
    {
      if (_metaObjectDev == null)
      {
        IRedundancyObject redObj = GetRedundancyObject(false);
        if (redObj == null)
          return null;

        if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, redObj.DeviceObjectGuid) == false)
        {
          //Creates an new deviceobject and adds this to the redundancy object if no device object could be found.
          IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redObj.MetaObject.ProjectHandle, redObj.MetaObject.ObjectGuid);
          while (metaStub.ParentObjectGuid != Guid.Empty)
          {
            metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redObj.MetaObject.ProjectHandle, metaStub.ParentObjectGuid);
            if (typeof(IPlcLogicObject).IsAssignableFrom(metaStub.ObjectType))
            {
              IDeviceObject parentDevObj = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, metaStub.ParentObjectGuid).Object as IDeviceObject;
              // The device type is converted to a string because the factory receives all its
              // arguments as strings.
              string devType = Convert.ToString(parentDevObj.DeviceIdentification.Type);
              string devId = parentDevObj.DeviceIdentification.Id;
              string devVersion = parentDevObj.DeviceIdentification.Version;
              // The name is derived from the redundancy object's guid, so each redundancy object
              // gets its own device name.
              string newName = string.Format("RedundancyDevice_{0}", redObj.MetaObject.ObjectGuid.ToString());
              IDeviceObject newDeviceObject = (IDeviceObject)APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_DEVICEOBJECTFACTORY).Create(new string[] { devType, devId, devVersion, string.Empty, CREATEDEVFLAG_HIDDEN });
              // The new device is added under the guid the redundancy object already refers to, so
              // later lookups by DeviceObjectGuid find it.
              APEnvironment.ObjectMgr.AddObject(_nProjectHandle, Guid.Empty, redObj.DeviceObjectGuid, newDeviceObject, newName, -1);
              break;
            }
          }
        }

        // Cached until Save or SetObject resets it; later calls return this copy without checking
        // it still exists.
        _metaObjectDev = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, redObj.DeviceObjectGuid);
      }
      
      return _metaObjectDev;
    }

    /// <summary>
    /// Same creation logic as the read path, but returns a modifiable copy. The cache is reused
    /// only when the object manager confirms it is modifiable, and any exception yields null.
    /// </summary>
    public IMetaObject GetDeviceObjectToModify() 
    {
      try
      {
        if (_metaObjectDev != null && APEnvironment.ObjectMgr.IsObjectToModify(_metaObjectDev))
        {
          return _metaObjectDev;
        }

        IRedundancyObject redObj = GetRedundancyObject(false);
        if (redObj == null)
          return null;

        if (APEnvironment.ObjectMgr.ExistsObject(_nProjectHandle, redObj.DeviceObjectGuid) == false)
        {
          //Creates an new deviceobject and adds this to the redundancy object if no device object could be found.
          IMetaObjectStub metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redObj.MetaObject.ProjectHandle, redObj.MetaObject.ObjectGuid);
          while (metaStub.ParentObjectGuid != Guid.Empty)
          {
            metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(redObj.MetaObject.ProjectHandle, metaStub.ParentObjectGuid);
            if (typeof(IPlcLogicObject).IsAssignableFrom(metaStub.ObjectType))
            {
              IDeviceObject parentDevObj = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, metaStub.ParentObjectGuid).Object as IDeviceObject;
              string devType = Convert.ToString(parentDevObj.DeviceIdentification.Type);
              string devId = parentDevObj.DeviceIdentification.Id;
              string devVersion = parentDevObj.DeviceIdentification.Version;
              string newName = string.Format("RedundancyDevice_{0}", redObj.MetaObject.ObjectGuid.ToString());
              IDeviceObject newDeviceObject = (IDeviceObject)APEnvironment.ObjectMgr.ObjectFactoryManager.GetFactory(GUID_DEVICEOBJECTFACTORY).Create(new string[] { devType, devId, devVersion, string.Empty, CREATEDEVFLAG_HIDDEN });
              APEnvironment.ObjectMgr.AddObject(_nProjectHandle, Guid.Empty, redObj.DeviceObjectGuid, newDeviceObject, newName, -1);
              break;
            }
          }
        }

        _metaObjectDev = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, redObj.DeviceObjectGuid);

        return _metaObjectDev;
      }
      catch
      {
        return null;
      }
    }
    
    /// <summary>
    /// Returns null when the redundancy meta object is gone or its object is not a redundancy
    /// object.
    /// </summary>
    public IRedundancyObject GetRedundancyObject(bool bToModify)
    {
      IMetaObject metaObj = null;

      if (bToModify)
      {
        metaObj = GetObjectToModify();
      }
      else
      {
        metaObj = GetObjectToRead();
      }

      if (metaObj == null)
        return null;

      return metaObj.Object as IRedundancyObject;
    }
    
    /// <summary>
    /// Returns the redundancy object's AllowedPages, which may be null; SortEditorPages then keeps
    /// the original page order.
    /// </summary>
    string[] GetAllowedPages()
    {
      IMetaObject metaObject = GetObjectToRead();
      IRedundancyObject redObject = metaObject.Object as IRedundancyObject;
      return redObject.AllowedPages;
    }

    /// <summary>
    /// Disposes every page and then its editor for both kinds of sub-editor before emptying the
    /// list.
    /// </summary>
    void ClearEditorList()
    {
      // dispose editors
      foreach (EditorInfo editorInfo in _editorList)
      {
        IDisposable d = null;
        if (editorInfo.BaseDeviceEditor != null)
        {
          // dispose pages
          foreach (IEditorPage page in editorInfo.BaseDeviceEditor.Pages)
          {
            d = page as IDisposable;
            if (d != null) d.Dispose();
          }
          // dispose editor
          d = editorInfo.BaseDeviceEditor as IDisposable;
          if (d != null) d.Dispose();
        }

        if (editorInfo.BaseRedundancyEditor != null)
        {
          // dispose pages
          foreach (IRedundancyEditorPage page in editorInfo.BaseRedundancyEditor.Pages)
          {
            d = page as IDisposable;
            if (d != null) d.Dispose();
          }
          // dispose editor
          d = editorInfo.BaseRedundancyEditor as IDisposable;
          if (d != null) d.Dispose();
        }
      }
      // clear editor list
      _editorList.Clear();
    }
    
    /// <summary>
    /// Builds the editors in a fixed order: communication page, device communication editor,
    /// settings, registered areas, then factory pages. This is the tab order when AllowedPages
    /// gives none.
    /// </summary>
    EditorList CreateEditorList(IMetaObject metaObject)
    {
      EditorList list = new EditorList();

      // -- create editor; pages are created dynamically
      //redundancy communication list
      RedundancyCommunicationPage rPage = new RedundancyCommunicationPage(this);
      list.AddEditor(new EditorInfo(rPage));

      // device communication editors
      IDeviceObject device = GetDeviceObject(false);
      // Without a device object no communication editor is added.
      if (device != null)
      {
        CreateCommunicationPages(device, ref list);
      }

      // redundancy settings
      RedundancySettingsPage rsPage = new RedundancySettingsPage(this);
      list.AddEditor(new EditorInfo(rsPage));

      // registered areas
      RegisteredAreasPage raPage = new RegisteredAreasPage(this);
      list.AddEditor(new EditorInfo(raPage));

      // create the other registered pages
      CreateRedundancyPages(ref list);

      return list;
    }

    /// <summary>
    /// A communication editor is added only when the device allows direct communication and a
    /// factory is available; its frame is bound to the device's object guid.
    /// </summary>
    void CreateCommunicationPages(IDeviceObject device, ref EditorList editorList)
    {
      if (device.AllowsDirectCommunication)
      {
        IDeviceCommunicationEditorFactory commEditorFactory = APEnvironment.TryCreateCommunicationEditorFactory();

        if (commEditorFactory != null)
        {
          ICommunicationEditor commEditor = commEditorFactory.Create(device);
          commEditor.DeviceEditorFrame = new CommunicationPageBaseDeviceEditor(this, this._nProjectHandle, device.MetaObject.ObjectGuid);
          editorList.AddEditor(new EditorInfo(commEditor));
        }
      }
    }

    void CreateRedundancyPages(ref EditorList editorList)
    {
      // Each registered factory contributes one editor bound to this frame.
      foreach (IRedundancyEditorPageFactory pageFactory in APEnvironment.RedundancyEditorPageFactories)
      {
        IBaseRedundancyEditor editor = pageFactory.Create(this);
        editorList.AddEditor(new EditorInfo(editor));
      }
    }

    /// <summary>
    /// The page is stored in the tab's Tag, which is how the selected page is found for commands,
    /// visibility and GetActiveEditorPage.
    /// </summary>
    TabPage CreateTabPage(IEditorPage page)
    {
      TabPage res = new TabPage();
      res.Text = page.PageName;
      res.Controls.Add(page.Control);
      res.Tag = page;
      page.Control.Dock = DockStyle.Fill;

      // special handling of usercontrols
      if (page.Control is UserControl)
      {
        ((UserControl)page.Control).AutoScroll = true;
        ((UserControl)page.Control).AutoScrollMargin = new Size(0, 0);
        ((UserControl)page.Control).AutoScrollMinSize = new Size(page.Control.Width, page.Control.Height);
      }
      return res;
    }

    /// <summary>
    /// Pages named in allowedPages come first, in list order and matched case-insensitively; the
    /// rest are appended in their original order. For entries "b","a" and pages A, B, C the result
    /// is B, A, C.
    /// </summary>
    LList<IEditorPage> SortEditorPages(LList<IEditorPage> pages, string[] allowedPages)
    {
      LList<IEditorPage> res = new LList<IEditorPage>();

      if (allowedPages != null)
      {
        foreach (string name in allowedPages)
        {
          foreach (IEditorPage page in pages)
          {
            if (page is IEditorPageAppearance)
            {
              string pageName = ((IEditorPageAppearance)page).PageIdentifier;
              if ((name.ToLowerInvariant() == pageName.ToLowerInvariant()) && !res.Contains(page))
              {
                res.Add(page);
              }
              else if ((name == COMMUNICATIONPAGE_IDENTIFIER) && (pageName == RedundancyCommunicationPage.PAGE_IDENTIFIER) && !res.Contains(page))
              {
                // special rule for communication pages pefore C3 SP4!
                res.Add(page);
              }
            }
          }
        }
        foreach (IEditorPage page in pages)
        {
          if (!res.Contains(page))
            res.Add(page);
        }
      }
      else
      {
        res.AddRange(pages);
      }

      return res;
    }

    /// <summary>
    /// All pages are shown when AllowedPages is null or empty; otherwise a page must be named in
    /// it.
    /// </summary>
    bool CheckEditorInfoVisibility(IEditorPage page)
    {
      bool res = true;
      IRedundancyObject obj = GetRedundancyObject(false);
      if ((obj.AllowedPages != null) && (obj.AllowedPages.Length != 0))
      {
        res = this.CheckPageAppearance(obj.AllowedPages, page);
      }

      return res;
    }

    /// <summary>
    /// A page without IEditorPageAppearance has no identifier and is never allowed; identifiers
    /// match case-insensitively or through the communication-page alias.
    /// </summary>
    bool CheckPageAppearance(string[] allowedPages, IEditorPage page)
    {
      bool res = false;
      if (typeof(IEditorPageAppearance).IsAssignableFrom(page.GetType()))
      {
        string pageAppearance = ((IEditorPageAppearance)page).PageIdentifier;
        for (int i = 0; i < allowedPages.Length; i++)
        {
          if (allowedPages[i].ToLowerInvariant() == pageAppearance.ToLowerInvariant())
          {
            res = true;
            break;
          }
          else if ((allowedPages[i] == COMMUNICATIONPAGE_IDENTIFIER) && (pageAppearance == RedundancyCommunicationPage.PAGE_IDENTIFIER))
          {
            // special rule for communication pages pefore C3 SP4!
            res=true;
            break;
          }
        }
      }
      return res;
    }

    /// <summary>
    /// Hides every tracked page except the one on the selected tab, writing IsHidden only when it
    /// changes.
    /// </summary>
    void UpdateComponentVisibility()
    {
      TabPage selectedTab = _tabControl.SelectedTab;
      foreach (TabPage tabPage in _visibleComponents.Keys)
      {
        bool bHidden = selectedTab != tabPage;
        if (_visibleComponents[tabPage].IsHidden != bHidden)
          _visibleComponents[tabPage].IsHidden = bHidden;
      }
    }

    #endregion
    /// <summary>
    /// Switching tabs commits pending edits first, then updates hidden flags and reapplies the
    /// online state.
    /// </summary>
    private void OnTabControlSelectedIndexChanged(object sender, EventArgs e)
    {
      Save(true);
      UpdateComponentVisibility();
      DoOnlineStatePages(_onlineState.OnlineApplication != Guid.Empty ? true : false);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the tab control, applies its layout from resources and wires tab switching to
    /// OnTabControlSelectedIndexChanged.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(RedundancyEditor));
      this._tabControl = new TabControl();
      this.SuspendLayout();
      // 
      // _tabControl
      // 
      this._tabControl.AllowDrop = true;
      resources.ApplyResources(this._tabControl, "_tabControl");
      this._tabControl.Name = "_tabControl";
      this._tabControl.SelectedIndex = 0;
      this._tabControl.SelectedIndexChanged += new EventHandler(this.OnTabControlSelectedIndexChanged);
      // 
      // RedundancyEditor
      // 
      this.AutoScaleMode = AutoScaleMode.Inherit;
      resources.ApplyResources(this, "$this");
      this.Controls.Add(this._tabControl);
      this.Name = "RedundancyEditor";
      this.ResumeLayout(false);
    }
  }
}
