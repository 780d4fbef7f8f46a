/*
 * Shows the state of two redundant PLCs and, when they use different gateways, of those gateways
 * too, and offers buttons that send redundancy state-change commands to either PLC. PLC1 is
 * located through the object tree above the edited object, and PLC2 is the device the editor frame
 * returns; each one's communication settings are cached as PlcData by CreatePlcData. Two poll
 * timers drive one side each: every tick probes that side's gateway and then starts or checks an
 * asynchronous redundancy-state read, and the callbacks store the result in the state fields.
 * UpdateControlStates* turn those fields into images, texts and enabled buttons, and the click
 * handlers check the same fields again before sending a command. Object-modified events refresh
 * the cached data and switch the layout between showing and hiding gateways, while hiding the
 * page, clearing the refresh toggle, closing the project or destroying the handle stop polling and
 * release the shared connections.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceCommunicationEditor;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Commands;
using PELTELOR.ElreVia.PlcLogicObject;

namespace PELTELOR.ElreVia.Redundancy
{
  public partial class RedundancyCommunicationPage : UserControl, IBaseRedundancyEditor, IRedundancyEditorPage, IVisibleEditor
  {
    #region Statics

    /// <summary>
    /// Returned by PageIdentifier, so the editor can find this page by a fixed key instead of by
    /// the localized PageName.
    /// </summary>
    internal static readonly string PAGE_IDENTIFIER = "RedundancyCommunicationPage";

    /// <summary>
    /// Static, so the PrimaryProjectSwitched subscription made in AllowScanInfoUpdate happens at
    /// most once per process and is shared by every page instance, not once per page.
    /// </summary>
    internal static bool _bIsInitialized = false;

    /// <summary>
    /// Static flag that every page instance shares. It starts true and OnPrimaryProjectSwitched
    /// sets it back to true.
    /// </summary>
    private static bool _bUpdateScanInfo = true;

    /// <summary>
    /// Win32 message that turns a window's repainting off (wParam 0) or back on (wParam 1).
    /// HideGateways and ShowGateways use it to move many controls without visible flicker.
    /// </summary>
    private const int WM_SETREDRAW = 0x000B;

    /// <summary>
    /// Raw user32 SendMessage, used only with WM_SETREDRAW on the handles of this page's own
    /// controls.
    /// </summary>
    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

    /// <summary>
    /// Passed to SetActivePathPlc2Command.SetActivePath. Reading it is also what first hooks the
    /// project-switch event.
    /// </summary>
    private static bool AllowScanInfoUpdate
    {
      get
      {
        // Lazy subscription. The first read in the process hooks PrimaryProjectSwitched and sets
        // the static flag, so later reads by any instance skip it.
        if (!_bIsInitialized)
        {
          _bIsInitialized = true;
          // The handler is static and is never removed in the shown code, so it stays attached for
          // the life of the engine's project collection.
          APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
        }

        return _bUpdateScanInfo;
      }
      set
      {
        _bUpdateScanInfo = value;
      }
    }

    /// <summary>
    /// Re-enables scan-info updates whenever the primary project changes, so a false value set for
    /// one project does not carry over to the next.
    /// </summary>
    private static void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
    {
      _bUpdateScanInfo = true;
    }

    #endregion

    #region Variables

    /// <summary>
    /// Starts true, so the first IsHidden = false from the host counts as a change and starts
    /// polling through OnVisibilityChanged.
    /// </summary>
    private bool _bTabIsHidden = true;

    /// <summary>
    /// Object GUID of PLC1, found once in the constructor. It stays Guid.Empty if no PLC logic
    /// ancestor is found, and then ReadDataPlc1 and the PLC1 lookups fail into their catch paths.
    /// </summary>
    private Guid _guidPlc1 = Guid.Empty;

    /// <summary>
    /// Host editor. It supplies the edited meta object, PLC2's device object and the redundancy
    /// object, and is cast to RedundancyEditor, IEditor and UserControl in several places.
    /// </summary>
    private IRedundancyEditorFrame _editorFrame;
    /// <summary>
    /// Cached communication data for each side, built by CreatePlcData. Null means no usable
    /// settings, and that null decides the gateway layout and the info label text.
    /// </summary>
    private PlcData _dataPlc1;
    private PlcData _dataPlc2;

    /// <summary>
    /// Last redundancy state read from each PLC. UNKNOWN whenever no read has succeeded, a read is
    /// in progress, or polling was reset.
    /// </summary>
    private RedundancyState _onlineStatePlc1 = RedundancyState.UNKNOWN;
    private RedundancyState _onlineStatePlc2 = RedundancyState.UNKNOWN;

    /// <summary>
    /// Set by OnObjectModified when a PLC's gateway or address text changes. GetOnlineDevice* reads
    /// and clears it to drop the old online device before fetching a new one.
    /// </summary>
    private bool _bCommunicationSettingsPlc1Changed;
    private bool _bCommunicationSettingsPlc2Changed;

    /// <summary>
    /// Result of the last reachability probe for each side's gateway. Only UpdateControlStatesGw*
    /// turn these into images.
    /// </summary>
    private GatewayOnlineState _onlineStateGw1 = GatewayOnlineState.DontKnow;
    private GatewayOnlineState _onlineStateGw2 = GatewayOnlineState.DontKnow;

    /// <summary>
    /// Online devices this page has shared-connected to as owner `this`. Null means it must be
    /// fetched again through GetOnlineDevice*.
    /// </summary>
    private IOnlineDevice8 _onlineDevicePlc1;
    private IOnlineDevice8 _onlineDevicePlc2;

    /// <summary>
    /// Non-null means a read or probe is pending for that side, and the update methods will not
    /// start another one. A ConnectFailedAsyncRes placeholder stands in when connecting failed, so
    /// the callback path still runs and clears the field.
    /// </summary>
    private IAsyncResult _asyncResultPlc1;
    private IAsyncResult _asyncResultPlc2;
    private IAsyncResult _asyncResultGw1;
    private IAsyncResult _asyncResultGw2;

    /// <summary>
    /// When the pending read for each PLC was started. UpdateOnlineStatePlc* checks service status
    /// once this is one second old.
    /// </summary>
    private DateTime _dtLastBeginReadStatePlc1 = DateTime.Now;
    private DateTime _dtLastBeginReadStatePlc2 = DateTime.Now;

    /// <summary>
    /// When the last read finished. Starting at DateTime.Now means the first read begins about one
    /// second after construction, not on the first tick.
    /// </summary>
    private DateTime _dtLastStatusUpdatePlc1 = DateTime.Now;
    private DateTime _dtLastStatusUpdatePlc2 = DateTime.Now;
    /// <summary>
    /// DateTime(0) makes the first probe's elapsed time span thousands of years, so it passes any
    /// positive MinPingInterval right away.
    /// </summary>
    private DateTime _dtLastConnectGw1 = new DateTime(0);
    private DateTime _dtLastConnectGw2 = new DateTime(0);

    /// <summary>
    /// Re-entry guards for the two poll tick handlers. A tick that arrives while the previous one
    /// is still inside the update methods returns at once.
    /// </summary>
    private bool _bInOnUpdateTimerTickPlc1 = false;
    private bool _bInOnUpdateTimerTickPlc2 = false;

    /// <summary>
    /// Matches the designer layout, which starts with the with-gateway background and gateway
    /// pictures visible. HideGateways and ShowGateways flip it and use it to make repeated calls do
    /// nothing.
    /// </summary>
    private bool _bGatwaysHidden = false;

    /// <summary>
    /// -1 is the "not yet measured" marker. InitializeImages fills it once with the horizontal
    /// distance from gateway 1 to PLC1.
    /// </summary>
    private int _nDiffLocation = -1;

    #endregion

    #region Constructor, OnDispose

    /// <summary>
    /// Builds the designer controls and starts every state display as unknown. It attaches the four
    /// timer handlers, finds PLC1, reads both sides' data, and subscribes to object-manager events
    /// that OnProjectClosed and OnHandleDestroyed remove again.
    /// </summary>
    public RedundancyCommunicationPage(IRedundancyEditorFrame editorFrame)
    {
      InitializeComponent();
      // Replaces the default tool strip look with the renderer used elsewhere in this
      // application's controls.
      _toolStrip.Renderer = new ProfessionalToolStripRenderer();
      // Both the overlay and the underlay picture get the tooltip, so hovering over either part of
      // the state marker shows the text.
      _redundancyStatePlc1ToolTip.SetToolTip(_imageOverlayPlc1, Properties.Resources.RedundancyStateUnknownText);
      _redundancyStatePlc1ToolTip.SetToolTip(_imageUnderlayPlc1, Properties.Resources.RedundancyStateUnknownText);
      _redundancyStatePlc2ToolTip.SetToolTip(_imageOverlayPlc2, Properties.Resources.RedundancyStateUnknownText);
      _redundancyStatePlc2ToolTip.SetToolTip(_imageUnderlayPlc2, Properties.Resources.RedundancyStateUnknownText);

      _editorFrame = editorFrame;
      // The designer enables all four timers. They are stopped here so nothing polls until the
      // host reports the page visible or the refresh toggle is checked.
      _updateTimerPlc1.Stop();
      _updateTimerPlc1.Tick += new EventHandler(OnUpdateTimerTickPlc1);
      _updateTimerPlc2.Stop();
      _updateTimerPlc2.Tick += new EventHandler(OnUpdateTimerTickPlc2);
      _updateTimerControlStatesPlc1.Stop();
      _updateTimerControlStatesPlc1.Tick += new EventHandler(OnUpdateTimerTickControlStatesPlc1);
      _updateTimerControlStatesPlc2.Stop();
      _updateTimerControlStatesPlc2.Tick += new EventHandler(OnUpdateTimerTickControlStatesPlc2);

      // Walks up the parent chain of the edited object. At the first ancestor whose type
      // implements IPlcLogicObject, that ancestor's parent is taken as PLC1. Example: edited
      // object → logic object → device D gives _guidPlc1 = D.
      IMetaObject metaObject = _editorFrame.GetMetaObject(false);
      var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ObjectGuid);
      // The loop ends at the root (empty parent GUID) or at the first match. Without a match
      // _guidPlc1 stays empty.
      while (stub.ParentObjectGuid != Guid.Empty)
      {
        stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, stub.ParentObjectGuid);
        if (typeof(IPlcLogicObject).IsAssignableFrom(stub.ObjectType))
        {
          // The device is the logic object's parent, not the logic object itself.
          _guidPlc1 = stub.ParentObjectGuid;
          break;
        }
      }

      // Must run after _guidPlc1 is found, because ReadDataPlc1 reads the object with that GUID.
      ReadDataPlc1();
      ReadDataPlc2();

      // Both handlers are instance methods on a long-lived manager. They are removed again in
      // OnProjectClosed and OnHandleDestroyed, which works because delegates with the same target
      // and method compare equal.
      APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
      APEnvironment.ObjectMgr.ProjectClosed += new ProjectClosedEventHandler(OnProjectClosed);      
    }

    /// <summary>
    /// Reacts only when the closed project is the current primary project. It then stops polling,
    /// releases both shared connections and unsubscribes, and the devices are set to null so
    /// nothing refers to the closed project.
    /// </summary>
    private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
    {
      if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
      {
        // The control-state timers are not stopped here. They stop themselves on their next tick.
        _updateTimerPlc1.Stop();
        _updateTimerPlc2.Stop();

        // Disconnect errors are ignored on purpose, so that one failing device does not keep the
        // other from being released or the handlers from being removed.
        try
        {
          if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
            _onlineDevicePlc1.SharedDisconnect(this);
        }
        catch { }
        finally
        {
          _onlineDevicePlc1 = null;
        }
        try
        {
          if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
            _onlineDevicePlc2.SharedDisconnect(this);
        }
        catch { }
        finally
        {
          _onlineDevicePlc2 = null;
        }

        // Removing the handlers here means later object events from a new project no longer reach
        // this page.
        APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
        APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);
      }
    }

    /// <summary>
    /// Builds PLC1's PlcData from the object at _guidPlc1. Any failure, such as an empty GUID or a
    /// missing object, leaves _dataPlc1 null instead of throwing.
    /// </summary>
    private void ReadDataPlc1()
    {
      try
      {
        IMetaObject metaObject = _editorFrame.GetMetaObject(false);
        // The "as" cast gives null for a non-device object, and CreatePlcData then returns null.
        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, _guidPlc1).Object as IDeviceObject;
        _dataPlc1 = CreatePlcData(deviceObject);
      }
      catch
      {
        _dataPlc1 = null;
      }
    }

    /// <summary>
    /// PLC2 is the device the editor frame reports. Unlike ReadDataPlc1 there is no catch here, so
    /// an exception from the frame reaches the caller.
    /// </summary>
    private void ReadDataPlc2()
    {
      IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);
      _dataPlc2 = CreatePlcData(deviceObject);
    }

    /// <summary>
    /// Refreshes the cached PlcData when PLC1's device or the redundancy object's device changes. A
    /// connection-relevant change is one where the gateway GUID or the ElreviaAddress text differs
    /// before and after the reread.
    /// </summary>
    private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
    {
      // Events from other open projects are ignored.
      if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
      {
        IEditor editor = _editorFrame as IEditor;
        // Skips all work once the edited object itself is gone, because the frame calls below
        // would then fail.
        if (editor != null && APEnvironment.ObjectMgr.ExistsObject(editor.ProjectHandle, editor.ObjectGuid))
        {
          if (e.ObjectGuid == _guidPlc1)
          {
            // A null PlcData counts as empty gateway plus null address, so going from null to null
            // is not a change.
            Guid oldGatewayGuidPlc1 = Guid.Empty;
            string oldElreviaAddressPlc1 = null;
            if (_dataPlc1 != null)
            {
              oldGatewayGuidPlc1 = _dataPlc1.Gateway;
              oldElreviaAddressPlc1 = _dataPlc1.ElreviaAddress;
            }
            // Example: gateway unchanged and address "[X]" becomes "[Y]". The old and new pairs
            // differ, so the change branch runs.
            ReadDataPlc1();
            Guid newGatewayGuidPlc1 = Guid.Empty;
            string newElreviaAddressPlc1 = null;
            if (_dataPlc1 != null)
            {
              newGatewayGuidPlc1 = _dataPlc1.Gateway;
              newElreviaAddressPlc1 = _dataPlc1.ElreviaAddress;
            }
            // Other edits to the device that leave both values the same do not drop the
            // connection.
            if (oldGatewayGuidPlc1 != newGatewayGuidPlc1 ||
                oldElreviaAddressPlc1 != newElreviaAddressPlc1)
            {
              // Makes the next GetOnlineDevicePlc1 disconnect and fetch a fresh online device that
              // uses the new path.
              _bCommunicationSettingsPlc1Changed = true;
              SetGatwayVisibility();
              UpdateInfoLabelPlc1();
            }
          }
          // PLC2's device is identified through the redundancy object, not the editor's own object
          // GUID. The same GUID can match both blocks if PLC1 and PLC2 are one object.
          IRedundancyObject redundancyObject = _editorFrame.GetRedundancyObject(false);
          if (e.ObjectGuid == redundancyObject.DeviceObjectGuid)
          {
            Guid oldGatewayGuidPlc2 = Guid.Empty;
            string oldElreviaAddressPlc2 = null;
            if (_dataPlc2 != null)
            {
              oldGatewayGuidPlc2 = _dataPlc2.Gateway;
              oldElreviaAddressPlc2 = _dataPlc2.ElreviaAddress;
            }
            ReadDataPlc2();
            Guid newGatewayGuidPlc2 = Guid.Empty;
            string newElreviaAddressPlc2 = null;
            if (_dataPlc2 != null)
            {
              newGatewayGuidPlc2 = _dataPlc2.Gateway;
              newElreviaAddressPlc2 = _dataPlc2.ElreviaAddress;
            }
            if (oldGatewayGuidPlc2 != newGatewayGuidPlc2 ||
                oldElreviaAddressPlc2 != newElreviaAddressPlc2)
            {
              _bCommunicationSettingsPlc2Changed = true;
              SetGatwayVisibility();
              UpdateInfoLabelPlc2();
            }
          }
        }
      }
    }

    /// <summary>
    /// Runs when the control's window goes away. It stops polling, releases shared connections and
    /// unsubscribes, the same as OnProjectClosed, but without clearing the device fields.
    /// </summary>
    protected override void OnHandleDestroyed(EventArgs e)
    {
      _updateTimerPlc1.Stop();
      _updateTimerPlc2.Stop();

      // Each disconnect has its own try so that a failure on PLC1 does not skip PLC2 or the
      // unsubscribing below.
      try
      {
        if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
          _onlineDevicePlc1.SharedDisconnect(this);
      }
      catch { }
      try
      {
        if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
          _onlineDevicePlc2.SharedDisconnect(this);
      }
      catch { }
      // Without this the object manager would keep calling into a control that has no window any
      // more.
      APEnvironment.ObjectMgr.ObjectModified -= new ObjectModifiedEventHandler(OnObjectModified);
      APEnvironment.ObjectMgr.ProjectClosed -= new ProjectClosedEventHandler(OnProjectClosed);

      base.OnHandleDestroyed(e);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Set by the host when the page's tab is hidden or shown. The setter ignores assignments that
    /// do not change the value, so polling is not restarted needlessly.
    /// </summary>
    public bool IsHidden
    {
      get
      {
        return _bTabIsHidden;
      }
      set
      {
        if (_bTabIsHidden != value)
        {
          _bTabIsHidden = value;
          OnVisibilityChanged();
        }
      }
    }

    /// <summary>
    /// Showing the page with refresh on clears every state to unknown and repaints it, then starts
    /// both poll timers. Hiding the page stops them, and releases the connections only when the
    /// editor now in front is not a RedundancyEditor.
    /// </summary>
    private void OnVisibilityChanged()
    {
      if (!_bTabIsHidden)
      {
        // With refresh off the page stays static when shown. Polling then starts only through
        // OnRefreshButtonCheckedChanged.
        if (_refreshButton.Checked)
        {
          // Old states could be stale after the page was hidden, so they are shown as unknown
          // until the first new read completes.
          _onlineStateGw1 = GatewayOnlineState.DontKnow;
          _onlineStateGw2 = GatewayOnlineState.DontKnow;
          _onlineStatePlc1 = RedundancyState.UNKNOWN;
          _onlineStatePlc2 = RedundancyState.UNKNOWN;
          UpdateControlStatesPlc1();
          UpdateControlStatesPlc2();
          // Hidden gateways are not repainted, because their state is not polled in that layout.
          if (!_bGatwaysHidden)
          {
            UpdateControlStatesGw1();
            UpdateControlStatesGw2();
          }
          _updateTimerPlc1.Start();
          _updateTimerPlc2.Start();
        }
      }
      else
      {
        // Timers stop whenever the page is hidden, even when the connections are kept.
        _updateTimerPlc1.Stop();
        _updateTimerPlc2.Stop();
        // Connections stay open when another redundancy editor view comes to the front. If no view
        // is in front, they are also kept.
        var editorViewInFront = APEnvironment.Engine.Frame.EditorViewInFront;
        if (editorViewInFront != null && !(editorViewInFront is RedundancyEditor))
        {
          try
          {
            if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
              _onlineDevicePlc1.SharedDisconnect(this);
          }
          catch
          {
          }
          try
          {
            if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
              _onlineDevicePlc2.SharedDisconnect(this);
          }
          catch
          {
          }
        }
      }
    }

    /// <summary>
    /// PLC1 poll tick, every 50 ms per the designer. It probes gateway 1 first and then advances
    /// PLC1's read cycle. The read methods limit themselves to about one action per second.
    /// </summary>
    private void OnUpdateTimerTickPlc1(object sender, EventArgs e)
    {
      // Timer ticks can still arrive while the control is being disposed. Touching controls then
      // would fail.
      if (this.Disposing || this.IsDisposed)
      {
        return;
      }
      // A second check besides stopping the timer, because SetActivePath restarts _updateTimerPlc2
      // even while refresh is off.
      if (!_refreshButton.Checked)
      {
        return;
      }
      // Re-entry guard. The finally resets the flag even when an update method throws.
      if (_bInOnUpdateTimerTickPlc1)
        return;
      try
      {
        _bInOnUpdateTimerTickPlc1 = true;
        // Nothing is polled while the control is not visible, even though the timer keeps ticking.
        if (this.Visible)
        {
          // The gateway is probed before the PLC read, so both indicators for a side advance on
          // the same tick.
          UpdateOnlineStateGw1();
          UpdateOnlineStatePlc1();
        }
      }
      finally
      {
        _bInOnUpdateTimerTickPlc1 = false;
      }
    }

    /// <summary>
    /// Same as OnUpdateTimerTickPlc1, for gateway 2 and PLC2.
    /// </summary>
    private void OnUpdateTimerTickPlc2(object sender, EventArgs e)
    {
      if (this.Disposing || this.IsDisposed)
      {
        return;
      }
      if (!_refreshButton.Checked)
      {
        return;
      }
      if (_bInOnUpdateTimerTickPlc2)
        return;
      try
      {
        _bInOnUpdateTimerTickPlc2 = true;
        if (this.Visible)
        {
          UpdateOnlineStateGw2();
          UpdateOnlineStatePlc2();
        }
      }
      finally
      {
        _bInOnUpdateTimerTickPlc2 = false;
      }
    }

    /// <summary>
    /// One-shot repaint of PLC1's controls. UpdateOnlineStatePlc1 starts this timer after setting
    /// the state to UNKNOWN, so the unknown display appears 500 ms later unless a callback repaints
    /// first.
    /// </summary>
    private void OnUpdateTimerTickControlStatesPlc1(object sender, EventArgs e)
    {
      if (this.Disposing || this.IsDisposed)
      {
        return;
      }
      // Stopping first makes the tick run only once per Start.
      _updateTimerControlStatesPlc1.Stop();
      UpdateControlStatesPlc1();
    }

    /// <summary>
    /// Same one-shot repaint for PLC2.
    /// </summary>
    private void OnUpdateTimerTickControlStatesPlc2(object sender, EventArgs e)
    {
      if (this.Disposing || this.IsDisposed)
      {
        return;
      }
      _updateTimerControlStatesPlc2.Stop();
      UpdateControlStatesPlc2();
    }

    /// <summary>
    /// Checks whether PLC1's gateway can be reached. An already connected gateway counts as Online
    /// at once. Otherwise a connect probe is started, at most once per the driver's MinPingInterval
    /// seconds. Hidden gateways are not checked.
    /// </summary>
    private void UpdateOnlineStateGw1()
    {
      if (_bGatwaysHidden)
      {
        return;
      }
      try
      {
        IMetaObject metaObject = _editorFrame.GetMetaObject(false);
        // The device object is read fresh on each tick, so a changed gateway setting takes effect
        // without waiting for OnObjectModified.
        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, _guidPlc1).Object as IDeviceObject;
        IGateway gateway = null;
        if (deviceObject != null && deviceObject.CommunicationSettings != null && deviceObject.CommunicationSettings.Gateway != Guid.Empty)
        {
          gateway = APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);
        }
        // No configured or known gateway gives DontKnow. There is no repaint in this case, so the
        // image changes only on a later repaint.
        if (gateway == null)
        {
          _onlineStateGw1 = GatewayOnlineState.DontKnow;
          return;
        }
        // A gateway that is already connected needs no probe.
        if (gateway.IsConnected)
        {
          _onlineStateGw1 = GatewayOnlineState.Online;
          UpdateControlStatesGw1();
          return;
        }
        // Only one probe at a time. While _asyncResultGw1 is set, ticks do nothing here.
        if (_asyncResultGw1 == null)
        {
          // Zero or less disables probing for this driver, and the state then stays as it was.
          int nMinPingInterval = gateway.Driver.MinPingInterval;
          if (nMinPingInterval > 0)
          {
            // Example: MinPingInterval 5 and the last probe ended 3 s ago. Nothing happens until
            // the elapsed time reaches 5 s.
            TimeSpan timeSpan = DateTime.Now.Subtract(_dtLastConnectGw1);
            if (timeSpan.TotalSeconds >= nMinPingInterval)
            {
              try
              {
                // The gateway is passed as async state so the callback can end and disconnect the
                // same object.
                _asyncResultGw1 = gateway.BeginConnect(new AsyncCallback(CBUpdateOnlineStateGw1), gateway);
              }
              catch
              {
                // A throwing BeginConnect is turned into a placeholder result, so the callback
                // still records Offline and clears the pending field.
                _asyncResultGw1 = new ConnectFailedAsyncRes(gateway);
              }
              // If the result reports synchronous completion, the callback is run here directly.
              if (_asyncResultGw1 != null && _asyncResultGw1.CompletedSynchronously)
              {
                CBUpdateOnlineStateGw1(_asyncResultGw1);
              }
            }
          }
        }
      }
      catch
      {
        _onlineStateGw1 = GatewayOnlineState.DontKnow;
      }
    }

    /// <summary>
    /// Completion for the gateway 1 probe. A successful connect means Online and is undone at once,
    /// while a placeholder or any exception means Offline. In every case the finally clears the
    /// pending probe, stamps its end time and repaints while refresh is on.
    /// </summary>
    private void CBUpdateOnlineStateGw1(IAsyncResult asyncResult)
    {
      if (asyncResult == null)
        throw new ArgumentNullException("asyncResult");

      try
      {
        // Placeholder made when BeginConnect threw, so no EndConnect is called on it.
        if (asyncResult is ConnectFailedAsyncRes)
        {
          _onlineStateGw1 = GatewayOnlineState.Offline;
          return;
        }
        else
        {
          IGateway gateway = asyncResult.AsyncState as IGateway;
          if (gateway != null)
          {
            // The connection was only a reachability test, so it is closed again right after it
            // completes.
            gateway.EndConnect(asyncResult);
            gateway.Disconnect();
            // If AsyncState is not an IGateway, the state is left as it was.
            _onlineStateGw1 = GatewayOnlineState.Online;
          }
          return;
        }
      }
      catch (Exception)
      {
        // EndConnect throwing means the connect attempt failed, so the gateway counts as
        // unreachable.
        _onlineStateGw1 = GatewayOnlineState.Offline;
        return;
      }
      finally
      {
        // Clearing this lets UpdateOnlineStateGw1 start the next probe once MinPingInterval has
        // passed since the time stamped below.
        _asyncResultGw1 = null;
        _dtLastConnectGw1 = DateTime.Now;
        // With refresh off, OnRefreshButtonCheckedChanged has already shown the unknown state, and
        // this late result does not overwrite it on screen.
        if (_refreshButton.Checked)
        {
          UpdateControlStatesGw1();
        }
      }
    }

    /// <summary>
    /// Same probing as UpdateOnlineStateGw1, but for the gateway of PLC2's device, which comes from
    /// the editor frame.
    /// </summary>
    private void UpdateOnlineStateGw2()
    {
      if (_bGatwaysHidden)
      {
        return;
      }
      try
      {
        IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);
        IGateway gateway = null;
        if (deviceObject != null && deviceObject.CommunicationSettings != null && deviceObject.CommunicationSettings.Gateway != Guid.Empty)
        {
          gateway = APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);
        }
        if (gateway == null)
        {
          _onlineStateGw2 = GatewayOnlineState.DontKnow;
          return;
        }
        if (gateway.IsConnected)
        {
          _onlineStateGw2 = GatewayOnlineState.Online;
          UpdateControlStatesGw2();
          return;
        }
        if (_asyncResultGw2 == null)
        {
          int nMinPingInterval = gateway.Driver.MinPingInterval;
          if (nMinPingInterval > 0)
          {
            TimeSpan timeSpan = DateTime.Now.Subtract(_dtLastConnectGw2);
            if (timeSpan.TotalSeconds >= nMinPingInterval)
            {
              try
              {
                _asyncResultGw2 = gateway.BeginConnect(new AsyncCallback(CBUpdateOnlineStateGw2), gateway);
              }
              catch
              {
                _asyncResultGw2 = new ConnectFailedAsyncRes(gateway);
              }
              if (_asyncResultGw2 != null && _asyncResultGw2.CompletedSynchronously)
              {
                CBUpdateOnlineStateGw2(_asyncResultGw2);
              }
            }
          }
        }
      }
      catch
      {
        _onlineStateGw2 = GatewayOnlineState.DontKnow;
      }
    }

    /// <summary>
    /// Same completion logic as CBUpdateOnlineStateGw1, for gateway 2's fields.
    /// </summary>
    private void CBUpdateOnlineStateGw2(IAsyncResult asyncResult)
    {
      if (asyncResult == null)
        throw new ArgumentNullException("asyncResult");

      try
      {
        if (asyncResult is ConnectFailedAsyncRes)
        {
          _onlineStateGw2 = GatewayOnlineState.Offline;
          return;
        }
        else
        {
          IGateway gateway = asyncResult.AsyncState as IGateway;
          if (gateway != null)
          {
            gateway.EndConnect(asyncResult);
            gateway.Disconnect();
            _onlineStateGw2 = GatewayOnlineState.Online;
          }
          return;
        }
      }
      catch (Exception)
      {
        _onlineStateGw2 = GatewayOnlineState.Offline;
        return;
      }
      finally
      {
        _asyncResultGw2 = null;
        _dtLastConnectGw2 = DateTime.Now;
        if (_refreshButton.Checked)
        {
          UpdateControlStatesGw2();
        }
      }
    }

    /// <summary>
    /// Two-phase read cycle for PLC1. With nothing pending, it starts a redundancy-state read one
    /// second after the last one finished. With a read pending, it checks the service status once
    /// the read is a second old and drops the device on an error.
    /// </summary>
    private void UpdateOnlineStatePlc1()
    {
      if (_asyncResultPlc1 == null)
      {
        // Example: last update at t = 0 with 50 ms ticks. Ticks until t = 1.0 s do nothing, and
        // the first tick at or after 1.0 s starts a read.
        TimeSpan timeSpanSinceLastStatusUpdate = DateTime.Now - _dtLastStatusUpdatePlc1;
        // A negative span means the clock moved backwards. Stamping now restarts the one-second
        // wait rather than waiting for the clock to catch up.
        if (timeSpanSinceLastStatusUpdate < TimeSpan.Zero)
        {
          _dtLastStatusUpdatePlc1 = DateTime.Now;
          return;
        }
        if (timeSpanSinceLastStatusUpdate >= new TimeSpan(0, 0, 0, 1))
        {
          // The state is shown as unknown during every read. The control-state timer paints that
          // after 500 ms if the callback has not repainted first.
          _onlineStatePlc1 = RedundancyState.UNKNOWN;
          _updateTimerControlStatesPlc1.Start();
          try
          {
            // False when no online device is found for PLC1. The placeholder below then sends the
            // flow through the callback, which records UNKNOWN.
            if (GetOnlineDevicePlc1())
            {
              try
              {
                // A shared connection owned by `this`. The disconnects elsewhere pass the same
                // owner.
                _onlineDevicePlc1.SharedConnect(this);
              }
              catch
              {
                // Connect failure is noted, but IsConnected is still checked next. If the device
                // reports connected anyway, the real read below replaces this placeholder.
                _asyncResultPlc1 = new ConnectFailedAsyncRes(null);
              }
              if (_onlineDevicePlc1.IsConnected)
              {
                IRedundancyServiceHandler2 redundancyServiceHandler = new RedundancyServiceHandler(_onlineDevicePlc1);
                // The handler object is the async state, so the callback can end the read through
                // it.
                _asyncResultPlc1 = redundancyServiceHandler.BeginReadRedundancyState(new AsyncCallback(CBReadRedundancyStatePlc1), redundancyServiceHandler);
                _dtLastBeginReadStatePlc1 = DateTime.Now;
              }
              else
              {
                _asyncResultPlc1 = new ConnectFailedAsyncRes(null);
              }
            }
            else
            {
              _asyncResultPlc1 = new ConnectFailedAsyncRes(null);
            }
          }
          catch
          {
            _asyncResultPlc1 = new ConnectFailedAsyncRes(null);
          }
          // Covers both placeholders and reads that finished during Begin: the callback runs here
          // at once and clears _asyncResultPlc1.
          if (_asyncResultPlc1 != null && _asyncResultPlc1.CompletedSynchronously)
          {
            CBReadRedundancyStatePlc1(_asyncResultPlc1);
          }
        }
      }
      else
      {
        // Pending read. After one second it asks the device for the service status of this read.
        // The read itself is still finished only by the callback.
        TimeSpan timeSpanSinceLastBeginReadState = DateTime.Now - _dtLastBeginReadStatePlc1;
        if (timeSpanSinceLastBeginReadState < TimeSpan.Zero)
        {
          _dtLastBeginReadStatePlc1 = DateTime.Now;
          return;
        }
        // Checked on each tick from one second on, until the callback clears the pending result.
        if (timeSpanSinceLastBeginReadState >= new TimeSpan(0, 0, 0, 1))
        {
          try
          {
            if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
            {
              // Placeholder results are not this handler type, so no status query is made for
              // them.
              RedundancyServiceHandler.ReadRedundancyStateServiceAsyncHandler redundancyServiceHandler = _asyncResultPlc1 as RedundancyServiceHandler.ReadRedundancyStateServiceAsyncHandler;
              if (redundancyServiceHandler != null)
              {
                _onlineDevicePlc1.GetServiceStatus(redundancyServiceHandler.ExecuteServiceAsyncResult, out int errorCode, out byte stateOfCplx, out int lwStatus0, out int lwStatus1);
                // A non-zero error code makes the state unknown and drops the connection. The next
                // GetOnlineDevicePlc1 then fetches the device again.
                if (errorCode != 0)
                {
                  _onlineStatePlc1 = RedundancyState.UNKNOWN;
                  _updateTimerControlStatesPlc1.Start();
                  try
                  {
                    if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
                      _onlineDevicePlc1.SharedDisconnect(this);
                  }
                  catch
                  { }
                  finally
                  {
                    _onlineDevicePlc1 = null;
                  }
                }
              }
            }
          }
          catch
          {
            // Any exception from the status query is treated like an error code: unknown state and
            // a released device.
            _onlineStatePlc1 = RedundancyState.UNKNOWN;
            _updateTimerControlStatesPlc1.Start();
            try
            {
              if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
                _onlineDevicePlc1.SharedDisconnect(this);
            }
            catch
            { }
            finally
            {
              _onlineDevicePlc1 = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// Same two-phase read cycle as UpdateOnlineStatePlc1, for PLC2's fields, timers and callback.
    /// </summary>
    private void UpdateOnlineStatePlc2()
    {
      if (_asyncResultPlc2 == null)
      {
        TimeSpan timeSpanSinceLastStatusUpdate = DateTime.Now - _dtLastStatusUpdatePlc2;
        if (timeSpanSinceLastStatusUpdate < TimeSpan.Zero)
        {
          _dtLastStatusUpdatePlc2 = DateTime.Now;
          return;
        }
        if (timeSpanSinceLastStatusUpdate >= new TimeSpan(0, 0, 0, 1))
        {
          _onlineStatePlc2 = RedundancyState.UNKNOWN;
          _updateTimerControlStatesPlc2.Start();
          try
          {
            if (GetOnlineDevicePlc2())
            {
              try
              {
                _onlineDevicePlc2.SharedConnect(this);
              }
              catch
              {
                _asyncResultPlc2 = new ConnectFailedAsyncRes(null);
              }
              if (_onlineDevicePlc2.IsConnected)
              {
                IRedundancyServiceHandler2 redundancyServiceHandler = new RedundancyServiceHandler(_onlineDevicePlc2);
                _asyncResultPlc2 = redundancyServiceHandler.BeginReadRedundancyState(new AsyncCallback(CBReadRedundancyStatePlc2), redundancyServiceHandler);
                _dtLastBeginReadStatePlc2 = DateTime.Now;
              }
              else
              {
                _asyncResultPlc2 = new ConnectFailedAsyncRes(null);
              }
            }
            else
            {
              _asyncResultPlc2 = new ConnectFailedAsyncRes(null);
            }
          }
          catch
          {
            _asyncResultPlc2 = new ConnectFailedAsyncRes(null);
          }
          if (_asyncResultPlc2 != null && _asyncResultPlc2.CompletedSynchronously)
          {
            CBReadRedundancyStatePlc2(_asyncResultPlc2);
          }
        }
      }
      else
      {
        TimeSpan timeSpanSinceLastBeginReadState = DateTime.Now - _dtLastBeginReadStatePlc2;
        if (timeSpanSinceLastBeginReadState < TimeSpan.Zero)
        {
          _dtLastBeginReadStatePlc2 = DateTime.Now;
          return;
        }
        if (timeSpanSinceLastBeginReadState >= new TimeSpan(0, 0, 0, 1))
        {
          try
          {
            if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
            {
              RedundancyServiceHandler.ReadRedundancyStateServiceAsyncHandler redundancyServiceHandler = _asyncResultPlc2 as RedundancyServiceHandler.ReadRedundancyStateServiceAsyncHandler;
              if (redundancyServiceHandler != null)
              {
                _onlineDevicePlc2.GetServiceStatus(redundancyServiceHandler.ExecuteServiceAsyncResult, out int errorCode, out byte stateOfCplx, out int lwStatus0, out int lwStatus1);
                if (errorCode != 0)
                {
                  _onlineStatePlc2 = RedundancyState.UNKNOWN;
                  _updateTimerControlStatesPlc2.Start();
                  try
                  {
                    if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
                      _onlineDevicePlc2.SharedDisconnect(this);
                  }
                  catch
                  { }
                  finally
                  {
                    _onlineDevicePlc2 = null;
                  }
                }
              }
            }
          }
          catch
          {
            _onlineStatePlc2 = RedundancyState.UNKNOWN;
            _updateTimerControlStatesPlc2.Start();
            try
            {
              if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
                _onlineDevicePlc2.SharedDisconnect(this);
            }
            catch
            { }
            finally
            {
              _onlineDevicePlc2 = null;
            }
          }
        }
      }
    }

    /// <summary>
    /// Applies device-specific pictures when a custom image provider supplies them, then moves
    /// every picture box onto the connection background and every state overlay onto its device
    /// picture. The screen position stays the same throughout. Reload calls it each time.
    /// </summary>
    private void InitializeImages()
    {
      Image laptopImage = Properties.Resources.ImageLaptop;
      Image gatewayImage = Properties.Resources.ImageGateway;
      Image plcImage = Properties.Resources.ImagePlc;

      // The provider is asked with PLC2's device identification, and PLC1 gets the same device
      // picture.
      ICustomImageProvider customImageProvider = APEnvironment.TryCreateFirstCustomImageProvider();
      IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);

      if (customImageProvider != null && deviceObject != null)
      {
        object customImage = null;
        // Each image type falls back to the built-in resource unless the provider returns an
        // Image. Replacement images are stretched to the designer box size.
        customImage = customImageProvider.GetCustomImageOrIcon(CustomImageType.Laptop, deviceObject.DeviceIdentification);
        if (customImage is Image)
        {
          laptopImage = (Image)customImage;
          _pbLaptop.SizeMode = PictureBoxSizeMode.StretchImage;
        }
        customImage = customImageProvider.GetCustomImageOrIcon(CustomImageType.Gateway, deviceObject.DeviceIdentification);
        if (customImage is Image)
        {
          gatewayImage = (Image)customImage;
          _pbGw1.SizeMode = PictureBoxSizeMode.StretchImage;
          _pbGw2.SizeMode = PictureBoxSizeMode.StretchImage;
        }
        customImage = customImageProvider.GetCustomImageOrIcon(CustomImageType.Device, deviceObject.DeviceIdentification);
        if (customImage is Image)
        {
          plcImage = (Image)customImage;
          _pbPlc1.SizeMode = PictureBoxSizeMode.StretchImage;
          _pbPlc2.SizeMode = PictureBoxSizeMode.StretchImage;
        }
      }
      // Both PLC boxes share one image object, and so do both gateway boxes.
      _pbLaptop.Image = laptopImage;
      _pbGw1.Image = gatewayImage;
      _pbGw2.Image = gatewayImage;
      _pbPlc1.Image = plcImage;
      _pbPlc2.Image = plcImage;

      // WinForms transparency shows the parent's background, not sibling controls. Each box is
      // therefore made a child of _imageConnection. Its location is converted through screen
      // coordinates so it does not move visibly.
      Point location = _pbLaptop.Parent.PointToScreen(_pbLaptop.Location);
      location = _imageConnection.PointToClient(location);
      // On a second Reload the parent is already _imageConnection, so the conversion leaves the
      // location unchanged.
      _pbLaptop.Parent = _imageConnection;
      _pbLaptop.Location = location;
      _pbLaptop.BackColor = Color.Transparent;

      location = _pbGw1.Parent.PointToScreen(_pbGw1.Location);
      location = _imageConnection.PointToClient(location);
      _pbGw1.Parent = _imageConnection;
      _pbGw1.Location = location;
      _pbGw1.BackColor = Color.Transparent;

      location = _pbGw2.Parent.PointToScreen(_pbGw2.Location);
      location = _imageConnection.PointToClient(location);
      _pbGw2.Parent = _imageConnection;
      _pbGw2.Location = location;
      _pbGw2.BackColor = Color.Transparent;

      location = _pbPlc1.Parent.PointToScreen(_pbPlc1.Location);
      location = _imageConnection.PointToClient(location);
      _pbPlc1.Parent = _imageConnection;
      _pbPlc1.Location = location;
      _pbPlc1.BackColor = Color.Transparent;

      location = _pbPlc2.Parent.PointToScreen(_pbPlc2.Location);
      location = _imageConnection.PointToClient(location);
      _pbPlc2.Parent = _imageConnection;
      _pbPlc2.Location = location;
      _pbPlc2.BackColor = Color.Transparent;

      location = _imageUnderlayGw1.Parent.PointToScreen(_imageUnderlayGw1.Location);
      location = _imageConnection.PointToClient(location);
      _imageUnderlayGw1.Parent = _imageConnection;
      _imageUnderlayGw1.Location = location;
      _imageUnderlayGw1.BackColor = Color.Transparent;

      location = _imageUnderlayGw2.Parent.PointToScreen(_imageUnderlayGw2.Location);
      location = _imageConnection.PointToClient(location);
      _imageUnderlayGw2.Parent = _imageConnection;
      _imageUnderlayGw2.Location = location;
      _imageUnderlayGw2.BackColor = Color.Transparent;

      location = _imageUnderlayPlc1.Parent.PointToScreen(_imageUnderlayPlc1.Location);
      location = _imageConnection.PointToClient(location);
      _imageUnderlayPlc1.Parent = _imageConnection;
      _imageUnderlayPlc1.Location = location;
      _imageUnderlayPlc1.BackColor = Color.Transparent;

      location = _imageUnderlayPlc2.Parent.PointToScreen(_imageUnderlayPlc2.Location);
      location = _imageConnection.PointToClient(location);
      _imageUnderlayPlc2.Parent = _imageConnection;
      _imageUnderlayPlc2.Location = location;
      _imageUnderlayPlc2.BackColor = Color.Transparent;

      // Overlays go onto the device or gateway picture instead, so their transparent parts show
      // that picture. From then on they move with it, which is why the hide and show methods do
      // not move them.
      location = _imageOverlayGw1.Parent.PointToScreen(_imageOverlayGw1.Location);
      location = _pbGw1.PointToClient(location);
      _imageOverlayGw1.Parent = _pbGw1;
      _imageOverlayGw1.Location = location;
      _imageOverlayGw1.BackColor = Color.Transparent;

      location = _imageOverlayGw2.Parent.PointToScreen(_imageOverlayGw2.Location);
      location = _pbGw2.PointToClient(location);
      _imageOverlayGw2.Parent = _pbGw2;
      _imageOverlayGw2.Location = location;
      _imageOverlayGw2.BackColor = Color.Transparent;

      location = _imageOverlayPlc1.Parent.PointToScreen(_imageOverlayPlc1.Location);
      location = _pbPlc1.PointToClient(location);
      _imageOverlayPlc1.Parent = _pbPlc1;
      _imageOverlayPlc1.Location = location;
      _imageOverlayPlc1.BackColor = Color.Transparent;

      location = _imageOverlayPlc2.Parent.PointToScreen(_imageOverlayPlc2.Location);
      location = _pbPlc2.PointToClient(location);
      _imageOverlayPlc2.Parent = _pbPlc2;
      _imageOverlayPlc2.Location = location;
      _imageOverlayPlc2.BackColor = Color.Transparent;

      // Measured only on the first call, from the layout that holds at that moment.
      if (_nDiffLocation == -1)
      {
        _nDiffLocation = _pbPlc1.Location.X - _pbGw1.Location.X;
      }
    }

    /// <summary>
    /// Switches to the layout without gateways: it hides the gateway pictures, swaps the background
    /// and moves every PLC control up by 72 pixels. Repainting is suspended meanwhile. ShowGateways
    /// undoes exactly this.
    /// </summary>
    private void HideGateways()
    {
      // The flag keeps the 72-pixel shift from being applied twice.
      if (_bGatwaysHidden)
      {
        return;
      }

      try
      {
        // Gateway overlays and underlays are hidden separately, because only the overlays are
        // children of the gateway pictures.
        _pbGw1.Hide();
        _imageOverlayGw1.Hide();
        _imageUnderlayGw1.Hide();

        _pbGw2.Hide();
        _imageOverlayGw2.Hide();
        _imageUnderlayGw2.Hide();

        // Reading Handle creates the window if it does not exist yet. Each moved control stops
        // repainting here until the finally block.
        SendMessage(_imageConnection.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_pbPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_imageOverlayPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_imageUnderlayPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_switchoverPlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_synchronizePlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_activatePlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_simulationPlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbRedundancyStatePlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbInfoPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

        SendMessage(_pbPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_imageOverlayPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_imageUnderlayPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_switchoverPlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_synchronizePlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_activatePlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_simulationPlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbRedundancyStatePlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbInfoPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

        // Background variant drawn without the gateway row.
        _imageConnection.Image = Properties.Resources.ImageBackgroundWithoutGw;

        // The PLC overlays are not in this list. As children of _pbPlc1 and _pbPlc2 they follow
        // those boxes.
        _pbPlc1.Location = new Point(_pbPlc1.Location.X, _pbPlc1.Location.Y - 72);
        _imageUnderlayPlc1.Location = new Point(_imageUnderlayPlc1.Location.X, _imageUnderlayPlc1.Location.Y - 72);
        _switchoverPlc1Button.Location = new Point(_switchoverPlc1Button.Location.X, _switchoverPlc1Button.Location.Y - 72);
        _synchronizePlc1Button.Location = new Point(_synchronizePlc1Button.Location.X, _synchronizePlc1Button.Location.Y - 72);
        _activatePlc1Button.Location = new Point(_activatePlc1Button.Location.X, _activatePlc1Button.Location.Y - 72);
        _simulationPlc1Button.Location = new Point(_simulationPlc1Button.Location.X, _simulationPlc1Button.Location.Y - 72);
        _lbPlc1.Location = new Point(_lbPlc1.Location.X, _lbPlc1.Location.Y - 72);
        _lbRedundancyStatePlc1.Location = new Point(_lbRedundancyStatePlc1.Location.X, _lbRedundancyStatePlc1.Location.Y - 72);
        _lbInfoPlc1.Location = new Point(_lbInfoPlc1.Location.X, _lbInfoPlc1.Location.Y - 72);
        _pbPlc2.Location = new Point(_pbPlc2.Location.X, _pbPlc2.Location.Y - 72);
        _imageUnderlayPlc2.Location = new Point(_imageUnderlayPlc2.Location.X, _imageUnderlayPlc2.Location.Y - 72);
        _switchoverPlc2Button.Location = new Point(_switchoverPlc2Button.Location.X, _switchoverPlc2Button.Location.Y - 72);
        _synchronizePlc2Button.Location = new Point(_synchronizePlc2Button.Location.X, _synchronizePlc2Button.Location.Y - 72);
        _activatePlc2Button.Location = new Point(_activatePlc2Button.Location.X, _activatePlc2Button.Location.Y - 72);
        _simulationPlc2Button.Location = new Point(_simulationPlc2Button.Location.X, _simulationPlc2Button.Location.Y - 72);
        _lbPlc2.Location = new Point(_lbPlc2.Location.X, _lbPlc2.Location.Y - 72);
        _lbRedundancyStatePlc2.Location = new Point(_lbRedundancyStatePlc2.Location.X, _lbRedundancyStatePlc2.Location.Y - 72);
        _lbInfoPlc2.Location = new Point(_lbInfoPlc2.Location.X, _lbInfoPlc2.Location.Y - 72);
      }
      finally
      {
        // Repainting is turned back on for every suspended control even if something above threw.
        SendMessage(_imageConnection.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_pbPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_imageOverlayPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_imageUnderlayPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_switchoverPlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_synchronizePlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_activatePlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_simulationPlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbRedundancyStatePlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbInfoPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

        SendMessage(_pbPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_imageOverlayPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_imageUnderlayPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_switchoverPlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_synchronizePlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_activatePlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_simulationPlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbRedundancyStatePlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbInfoPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

        // Forces one full repaint, because the redraw suspension kept earlier invalidations from
        // drawing.
        this.Refresh();

        // Set in the finally, so the page counts as gateway-less even if an earlier step failed.
        _bGatwaysHidden = true;
      }
    }

    /// <summary>
    /// Reverse of HideGateways: it shows the gateway pictures, restores the background with
    /// gateways and moves every PLC control down by 72 pixels again.
    /// </summary>
    private void ShowGateways()
    {
      if (!_bGatwaysHidden)
      {
        return;
      }

      try
      {
        _pbGw1.Show();
        _imageOverlayGw1.Show();
        _imageUnderlayGw1.Show();

        _pbGw2.Show();
        _imageOverlayGw2.Show();
        _imageUnderlayGw2.Show();

        // Repainting is suspended for the same controls HideGateways suspends.
        SendMessage(_imageConnection.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_pbPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_imageOverlayPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_imageUnderlayPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_switchoverPlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_synchronizePlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_activatePlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_simulationPlc1Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbRedundancyStatePlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbInfoPlc1.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

        SendMessage(_pbPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_imageOverlayPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_imageUnderlayPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_switchoverPlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_synchronizePlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_activatePlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_simulationPlc2Button.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbRedundancyStatePlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);
        SendMessage(_lbInfoPlc2.Handle, WM_SETREDRAW, 0, IntPtr.Zero);

        _imageConnection.Image = Properties.Resources.ImageBackgroundWithGw;

        // Each move is the exact inverse of the matching -72 in HideGateways. Changing one offset
        // without the other would shift the layout further on every toggle.
        _pbPlc1.Location = new Point(_pbPlc1.Location.X, _pbPlc1.Location.Y + 72);
        _imageUnderlayPlc1.Location = new Point(_imageUnderlayPlc1.Location.X, _imageUnderlayPlc1.Location.Y + 72);
        _switchoverPlc1Button.Location = new Point(_switchoverPlc1Button.Location.X, _switchoverPlc1Button.Location.Y + 72);
        _synchronizePlc1Button.Location = new Point(_synchronizePlc1Button.Location.X, _synchronizePlc1Button.Location.Y + 72);
        _activatePlc1Button.Location = new Point(_activatePlc1Button.Location.X, _activatePlc1Button.Location.Y + 72);
        _simulationPlc1Button.Location = new Point(_simulationPlc1Button.Location.X, _simulationPlc1Button.Location.Y + 72);
        _lbPlc1.Location = new Point(_lbPlc1.Location.X, _lbPlc1.Location.Y + 72);
        _lbRedundancyStatePlc1.Location = new Point(_lbRedundancyStatePlc1.Location.X, _lbRedundancyStatePlc1.Location.Y + 72);
        _lbInfoPlc1.Location = new Point(_lbInfoPlc1.Location.X, _lbInfoPlc1.Location.Y + 72);

        _pbPlc2.Location = new Point(_pbPlc2.Location.X, _pbPlc2.Location.Y + 72);
        _imageUnderlayPlc2.Location = new Point(_imageUnderlayPlc2.Location.X, _imageUnderlayPlc2.Location.Y + 72);
        _switchoverPlc2Button.Location = new Point(_switchoverPlc2Button.Location.X, _switchoverPlc2Button.Location.Y + 72);
        _synchronizePlc2Button.Location = new Point(_synchronizePlc2Button.Location.X, _synchronizePlc2Button.Location.Y + 72);
        _activatePlc2Button.Location = new Point(_activatePlc2Button.Location.X, _activatePlc2Button.Location.Y + 72);
        _simulationPlc2Button.Location = new Point(_simulationPlc2Button.Location.X, _simulationPlc2Button.Location.Y + 72);
        _lbPlc2.Location = new Point(_lbPlc2.Location.X, _lbPlc2.Location.Y + 72);
        _lbRedundancyStatePlc2.Location = new Point(_lbRedundancyStatePlc2.Location.X, _lbRedundancyStatePlc2.Location.Y + 72);
        _lbInfoPlc2.Location = new Point(_lbInfoPlc2.Location.X, _lbInfoPlc2.Location.Y + 72);
      }
      finally
      {
        SendMessage(_imageConnection.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_pbPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_imageOverlayPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_imageUnderlayPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_switchoverPlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_synchronizePlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_activatePlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_simulationPlc1Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbRedundancyStatePlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbInfoPlc1.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

        SendMessage(_pbPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_imageOverlayPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_imageUnderlayPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_switchoverPlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_synchronizePlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_activatePlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_simulationPlc2Button.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbRedundancyStatePlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);
        SendMessage(_lbInfoPlc2.Handle, WM_SETREDRAW, 1, IntPtr.Zero);

        // One full repaint after redraw is turned back on.
        this.Refresh();

        _bGatwaysHidden = false;
      }
    }

    /// <summary>
    /// Maps gateway 1's state to one image that both the overlay and the underlay share. DontKnow
    /// and any other value show the unknown image.
    /// </summary>
    private void UpdateControlStatesGw1()
    {
      Image stateImage;
      switch (_onlineStateGw1)
      {
        case GatewayOnlineState.Offline:
          stateImage = Properties.Resources.GatewayStateBad;         
          break;
        case GatewayOnlineState.Online:
          stateImage = Properties.Resources.GatewayStateOk;         break;
        default:
          stateImage = Properties.Resources.GatewayStateUnknown;         break;
      }
      // The two pictures have different parents, so both must be set to stay in step.
      _imageOverlayGw1.Image = stateImage;
      _imageUnderlayGw1.Image = stateImage;
    }

    private void UpdateControlStatesGw2()
    {
      Image stateImage;
      switch (_onlineStateGw2)
      {
        case GatewayOnlineState.Offline:
          stateImage = Properties.Resources.GatewayStateBad;         
          break;
        case GatewayOnlineState.Online:
          stateImage = Properties.Resources.GatewayStateOk;          break;
        default:
          stateImage = Properties.Resources.GatewayStateUnknown;         break;
      }
      _imageOverlayGw2.Image = stateImage;
      _imageUnderlayGw2.Image = stateImage;
    }

    /// <summary>
    /// Sets image, text, tooltip and the four PLC1 buttons from _onlineStatePlc1. The enabled
    /// buttons match what the click handlers accept: switchover only when active, simulation only
    /// when standby, activate only in the two simulation states, and synchronize in standalone,
    /// simulation and error states.
    /// </summary>
    private void UpdateControlStatesPlc1()
    {
      Image stateImage;
      string stateText;
      switch (_onlineStatePlc1)
      {
        // Standalone can only be synchronized.
        case RedundancyState.RS_CYCLE_STANDALONE:
          stateImage = Properties.Resources.RedundancyStateStandalone;
          stateText = Properties.Resources.RedundancyStateStandaloneText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = true;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        // Active is the only state that allows a switchover.
        case RedundancyState.RS_CYCLE_ACTIVE:
          stateImage = Properties.Resources.RedundancyStateActive;
          stateText = Properties.Resources.RedundancyStateActiveText;
          _switchoverPlc1Button.Enabled = true;
          _synchronizePlc1Button.Enabled = false;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        // The standby state uses the "passive" image and text. It is the only state that allows
        // entering simulation.
        case RedundancyState.RS_CYCLE_STANDBY:
          stateImage = Properties.Resources.RedundancyStatePassive;
          stateText = Properties.Resources.RedundancyStatePassiveText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = false;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = true;
          break;
        // Simulation allows synchronizing or activating. OnActivatePlc1ButtonClick decides what
        // activation does.
        case RedundancyState.RS_SIMULATION:
          stateImage = Properties.Resources.RedundancyStateSimulation;
          stateText = Properties.Resources.RedundancyStateSimulationText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = true;
          _activatePlc1Button.Enabled = true;
          _simulationPlc1Button.Enabled = false;
          break;
        // RS_SIMULATION_START looks like RS_SIMULATION on screen, but the activate button runs a
        // different command for each; see OnActivatePlc1ButtonClick.
        case RedundancyState.RS_SIMULATION_START:
          stateImage = Properties.Resources.RedundancyStateSimulation;
          stateText = Properties.Resources.RedundancyStateSimulationText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = true;
          _activatePlc1Button.Enabled = true;
          _simulationPlc1Button.Enabled = false;
          break;
        // The three error states share the error image and differ only in text. Each allows
        // synchronizing.
        case RedundancyState.RS_BOOTUP_ERROR:
          stateImage = Properties.Resources.RedundancyStateError;
          stateText = Properties.Resources.RedundancyStateBootupErrorText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = true;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        case RedundancyState.RS_SYNCHRO_ERROR:
          stateImage = Properties.Resources.RedundancyStateError;
          stateText = Properties.Resources.RedundancyStateSynchroErrorText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = true;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        case RedundancyState.RS_CYCLE_ERROR:
          stateImage = Properties.Resources.RedundancyStateError;
          stateText = Properties.Resources.RedundancyStateCycleErrorText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = true;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        // States without any command: component missing, startup, synchronizing and no license.
        // All four buttons are disabled.
        case RedundancyState.COMPONENT_NOT_LOADED:
          stateImage = Properties.Resources.RedundancyStateNone;
          stateText = Properties.Resources.RedundancyStateComponentNotLoadedText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = false;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        case RedundancyState.RS_START:
          stateImage = Properties.Resources.RedundancyStateNone;
          stateText = Properties.Resources.RedundancyStateStartupText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = false;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        case RedundancyState.RS_SYNCHRO:
          stateImage = Properties.Resources.RedundancyStateNone;
          stateText = Properties.Resources.RedundancyStateSynchroText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = false;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        case RedundancyState.RS_NO_LICENSE:
          stateImage = Properties.Resources.RedundancyStateError;
          stateText = Properties.Resources.RedundancyStateNoLicenseText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = false;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
        // UNKNOWN and any value not listed above disable every button, so no command is offered
        // without a known state.
        default:
          stateImage = Properties.Resources.RedundancyStateUnknown;
          stateText = Properties.Resources.RedundancyStateUnknownText;
          _switchoverPlc1Button.Enabled = false;
          _synchronizePlc1Button.Enabled = false;
          _activatePlc1Button.Enabled = false;
          _simulationPlc1Button.Enabled = false;
          break;
      }
      // Overlay and underlay get the same image because they are separate controls on different
      // parents.
      _imageOverlayPlc1.Image = stateImage;
      _imageUnderlayPlc1.Image = stateImage;
      // The state text is filled into the RedundancyState format resource. The label and the
      // tooltips therefore show the same wording.
      _lbRedundancyStatePlc1.Text = string.Format(Properties.Resources.RedundancyState, stateText);
      _redundancyStatePlc1ToolTip.SetToolTip(_imageOverlayPlc1, stateText);
      _redundancyStatePlc1ToolTip.SetToolTip(_imageUnderlayPlc1, stateText);
    }

    /// <summary>
    /// Same mapping as UpdateControlStatesPlc1, applied to PLC2's state and controls.
    /// </summary>
    private void UpdateControlStatesPlc2()
    {
      Image stateImage;
      string stateText;
      switch (_onlineStatePlc2)
      {
        case RedundancyState.RS_CYCLE_STANDALONE:
          stateImage = Properties.Resources.RedundancyStateStandalone;
          stateText = Properties.Resources.RedundancyStateStandaloneText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = true;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_CYCLE_ACTIVE:
          stateImage = Properties.Resources.RedundancyStateActive;
          stateText = Properties.Resources.RedundancyStateActiveText;
          _switchoverPlc2Button.Enabled = true;
          _synchronizePlc2Button.Enabled = false;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_CYCLE_STANDBY:
          stateImage = Properties.Resources.RedundancyStatePassive;
          stateText = Properties.Resources.RedundancyStatePassiveText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = false;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = true;
          break;
        case RedundancyState.RS_SIMULATION:
          stateImage = Properties.Resources.RedundancyStateSimulation;
          stateText = Properties.Resources.RedundancyStateSimulationText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = true;
          _activatePlc2Button.Enabled = true;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_SIMULATION_START:
          stateImage = Properties.Resources.RedundancyStateSimulation;
          stateText = Properties.Resources.RedundancyStateSimulationText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = true;
          _activatePlc2Button.Enabled = true;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_BOOTUP_ERROR:
          stateImage = Properties.Resources.RedundancyStateError;
          stateText = Properties.Resources.RedundancyStateBootupErrorText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = true;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_SYNCHRO_ERROR:
          stateImage = Properties.Resources.RedundancyStateError;
          stateText = Properties.Resources.RedundancyStateSynchroErrorText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = true;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_CYCLE_ERROR:
          stateImage = Properties.Resources.RedundancyStateError;
          stateText = Properties.Resources.RedundancyStateCycleErrorText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = true;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.COMPONENT_NOT_LOADED:
          stateImage = Properties.Resources.RedundancyStateNone;
          stateText = Properties.Resources.RedundancyStateComponentNotLoadedText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = false;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_START:
          stateImage = Properties.Resources.RedundancyStateNone;
          stateText = Properties.Resources.RedundancyStateStartupText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = false;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_SYNCHRO:
          stateImage = Properties.Resources.RedundancyStateNone;
          stateText = Properties.Resources.RedundancyStateSynchroText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = false;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        case RedundancyState.RS_NO_LICENSE:
          stateImage = Properties.Resources.RedundancyStateError;
          stateText = Properties.Resources.RedundancyStateNoLicenseText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = false;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
        default:
          stateImage = Properties.Resources.RedundancyStateUnknown;
          stateText = Properties.Resources.RedundancyStateUnknownText;
          _switchoverPlc2Button.Enabled = false;
          _synchronizePlc2Button.Enabled = false;
          _activatePlc2Button.Enabled = false;
          _simulationPlc2Button.Enabled = false;
          break;
      }
      _imageOverlayPlc2.Image = stateImage;
      _imageUnderlayPlc2.Image = stateImage;
      _lbRedundancyStatePlc2.Text = string.Format(Properties.Resources.RedundancyState, stateText);
      _redundancyStatePlc2ToolTip.SetToolTip(_imageOverlayPlc2, stateText);
      _redundancyStatePlc2ToolTip.SetToolTip(_imageUnderlayPlc2, stateText);
    }

    /// <summary>
    /// Returns true when an online device for PLC1 is available. It first drops the cached device
    /// if the settings changed, then looks it up again if needed. The click handlers and
    /// UpdateOnlineStatePlc1 call it.
    /// </summary>
    private bool GetOnlineDevicePlc1()
    {
      // The flag is cleared before disconnecting, so a failing disconnect does not cause a retry.
      if (_bCommunicationSettingsPlc1Changed)
      {
        _bCommunicationSettingsPlc1Changed = false;
        try
        {
          if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
            _onlineDevicePlc1.SharedDisconnect(this);
        }
        catch { }
        finally
        {
          _onlineDevicePlc1 = null;
        }
      }

      // The lookup is keyed by PLC1's object GUID through the online manager, so it picks up
      // whatever path is now configured.
      if (_onlineDevicePlc1 == null)
      {
        IMetaObject metaObject = _editorFrame.GetMetaObject(false);
        IDeviceObject6 deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(metaObject.ProjectHandle, _guidPlc1).Object as IDeviceObject6;
        // The device object is not null-checked here. A missing object throws, and
        // UpdateOnlineStatePlc1 catches that and uses a placeholder result.
        _onlineDevicePlc1 = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
      }

      return _onlineDevicePlc1 != null;
    }

    /// <summary>
    /// Same as GetOnlineDevicePlc1 for PLC2. The frame's device may be null, and then this returns
    /// false without throwing.
    /// </summary>
    private bool GetOnlineDevicePlc2()
    {
      if (_bCommunicationSettingsPlc2Changed)
      {
        _bCommunicationSettingsPlc2Changed = false;
        try
        {
          if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
            _onlineDevicePlc2.SharedDisconnect(this);
        }
        catch { }
        finally
        {
          _onlineDevicePlc2 = null;
        }
      }

      if (_onlineDevicePlc2 == null)
      {
        IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);
        if (deviceObject != null)
        {
          _onlineDevicePlc2 = APEnvironment.OnlineMgr.GetOnlineDevice(deviceObject.MetaObject.ObjectGuid) as IOnlineDevice8;
        }
      }

      return _onlineDevicePlc2 != null;
    }

    /// <summary>
    /// Completion for a PLC1 read, called by the service or directly after a synchronous or
    /// placeholder start. It records the read state or UNKNOWN. The finally clears the pending
    /// result, stamps completion time for the one-second spacing and repaints while refresh is on.
    /// </summary>
    private void CBReadRedundancyStatePlc1(IAsyncResult asyncResult)
    {
      try
      {
        // Null for placeholder results, whose AsyncState is null. That is harmless, because their
        // branch does not use it.
        IRedundancyServiceHandler2 redundancyServiceHandler = asyncResult.AsyncState as IRedundancyServiceHandler2;
        // A result that is not the tracked one is only ended, and its state is thrown away.
        if (asyncResult != _asyncResultPlc1)
        {
          redundancyServiceHandler.EndReadRedundancyState(asyncResult);
          return;
        }
        else if (asyncResult is ConnectFailedAsyncRes)
        {
          // Connect failed, so no state can be known.
          _onlineStatePlc1 = RedundancyState.UNKNOWN;
          return;
        }
        else
        {
          // The only path that stores a real state read from the PLC.
          _onlineStatePlc1 = redundancyServiceHandler.EndReadRedundancyState(asyncResult);
          return;
        }
      }
      catch
      {           
        _onlineStatePlc1 = RedundancyState.UNKNOWN;
        return;
      }
      finally
      {
        // Clearing this lets the next read start one second after the time stamped below.
        _asyncResultPlc1 = null;
        _dtLastStatusUpdatePlc1 = DateTime.Now;
        // Painting is skipped while refresh is off, so a late result does not replace the unknown
        // display.
        if (_refreshButton.Checked)
        {
          UpdateControlStatesPlc1();
        }
      }
    }

    /// <summary>
    /// Same completion logic as CBReadRedundancyStatePlc1, for PLC2's fields.
    /// </summary>
    private void CBReadRedundancyStatePlc2(IAsyncResult asyncResult)
    {
      try
      {
        IRedundancyServiceHandler2 redundancyServiceHandler = asyncResult.AsyncState as IRedundancyServiceHandler2;
        if (asyncResult != _asyncResultPlc2)
        {
          redundancyServiceHandler.EndReadRedundancyState(asyncResult);
          return;
        }
        else if (asyncResult is ConnectFailedAsyncRes)
        {
          _onlineStatePlc2 = RedundancyState.UNKNOWN;
          return;
        }
        else
        {
          _onlineStatePlc2 = redundancyServiceHandler.EndReadRedundancyState(asyncResult);
          return;
        }
      }
      catch
      {
        _onlineStatePlc2 = RedundancyState.UNKNOWN;
        return;
      }
      finally
      {
        _asyncResultPlc2 = null;
        _dtLastStatusUpdatePlc2 = DateTime.Now;
        if (_refreshButton.Checked)
        {
          UpdateControlStatesPlc2();
        }
      }
    }
    #endregion

    #region IRedundancyEditorPage Members

    /// <summary>
    /// The page is its own control. There is no separate child view.
    /// </summary>
    public Control Control
    {
      get { return this; }
    }

    /// <summary>
    /// No tab icon for this page.
    /// </summary>
    public Icon Icon
    {
      get { return null; }
    }

    public string PageName
    {
      get { return Properties.Resources.RedundancyStatePageName; }
    }

    public string PageIdentifier
    {
      get { return PAGE_IDENTIFIER; }
    }

    public bool HasOnlineMode
    {
      get { return true; }
    }

    /// <summary>
    /// This page has no sub-pages and lists itself as its only page.
    /// </summary>
    public IRedundancyEditorPage[] Pages
    {
      get { return new IRedundancyEditorPage[] { this }; }
    }

    /// <summary>
    /// Full refresh of the display from cached data. Images and parents come first, then the
    /// gateway layout, then states and labels. The order matters, because HideGateways relies on
    /// the overlays already being children of the device pictures.
    /// </summary>
    public void Reload()
    {
      // Must come before SetGatwayVisibility, so the 72-pixel shift acts on controls that already
      // have _imageConnection as parent.
      InitializeImages();
      SetGatwayVisibility();
      UpdateControlStatesGw1();
      UpdateControlStatesGw2();
      UpdateControlStatesPlc1();
      UpdateControlStatesPlc2();
      UpdateInfoLabelPlc1();
      UpdateInfoLabelPlc2();
    }

    /// <summary>
    /// The page edits nothing in the project. It acts only on online devices, so there is nothing
    /// to save.
    /// </summary>
    public void Save(bool bCommit)
    {
    }

    /// <summary>
    /// Gateways are shown only when both PLCs have data and their gateway GUIDs are different and
    /// both non-empty. Example: G1 and G2 shows them, while G1 and G1, G1 and empty, or empty and
    /// empty hides them. Any null PlcData also hides them.
    /// </summary>
    private void SetGatwayVisibility()
    {
      // Covers every case where at least one side has no PlcData.
      if ((_dataPlc1 == null && _dataPlc2 == null) ||
          (_dataPlc1 == null && _dataPlc2 != null) ||
          (_dataPlc1 != null && _dataPlc2 == null))
      {
        HideGateways();
      }
      else if (_dataPlc1 != null && _dataPlc2 != null)
      {
        // Equal GUIDs include both being empty, so two gateway-less devices also hide the gateway
        // row.
        if (_dataPlc1.Gateway == _dataPlc2.Gateway ||
            (_dataPlc1.Gateway == Guid.Empty && _dataPlc2.Gateway != Guid.Empty) ||
            (_dataPlc1.Gateway != Guid.Empty && _dataPlc2.Gateway == Guid.Empty))
        {
          HideGateways();
        }
        else
        {
          ShowGateways();
        }
      } else
      {
        ShowGateways();
      }
    }

    /// <summary>
    /// Builds PLC1's multi-line info text: a "Gateway:" block with the gateway name and each driver
    /// parameter, then a "Device:" block with the device entries from CreatePlcData. Without data
    /// it shows the not-configured resource text.
    /// </summary>
    private void UpdateInfoLabelPlc1()
    {
      string text;
      if (_dataPlc1 != null)
      {
        // The headers and the "Gateway Name" caption are fixed English strings, while the property
        // captions come from resources.
        text = "Gateway:" + Environment.NewLine + Environment.NewLine;
        if (!string.IsNullOrWhiteSpace(_dataPlc1.GatewayName))
        {
          text += "   Gateway Name:" + Environment.NewLine;
          text += "   " + _dataPlc1.GatewayName + Environment.NewLine + Environment.NewLine;
        }
        // Each name-value pair becomes two indented lines followed by a blank line.
        foreach (Tuple<string, string> entry in _dataPlc1.DescriptionsGw)
        {
          text += "   " + entry.Item1 + ":" + Environment.NewLine;
          text += "   " + entry.Item2 + Environment.NewLine + Environment.NewLine;
        }
        text += "Device:" + Environment.NewLine + Environment.NewLine;
        // Device entries are left out when the stored mode is Simulation. Only the "Device:"
        // header remains then.
        if (_dataPlc1.AddDeviceMode != DeviceTrackingMode.Simulation)
        {
          foreach (Tuple<string, string> entry in _dataPlc1.DescriptionsPlc)
          {
            text += "   " + entry.Item1 + ":" + Environment.NewLine;
            text += "   " + entry.Item2 + Environment.NewLine + Environment.NewLine;
          }
        }
      }
      else
      {
        // Null data means CreatePlcData found no usable communication settings.
        text = Properties.Resources.NoDeviceConfigured;
      }
      _lbInfoPlc1.Text = text;
    }

    /// <summary>
    /// Same text layout as UpdateInfoLabelPlc1, built from _dataPlc2.
    /// </summary>
    private void UpdateInfoLabelPlc2()
    {
      string text;
      if (_dataPlc2 != null)
      {
        text = "Gateway:" + Environment.NewLine + Environment.NewLine;
        if (!string.IsNullOrWhiteSpace(_dataPlc2.GatewayName))
        {
          text += "   Gateway Name:" + Environment.NewLine;
          text += "   " + _dataPlc2.GatewayName + Environment.NewLine + Environment.NewLine;
        }
        foreach (Tuple<string, string> entry in _dataPlc2.DescriptionsGw)
        {
          text += "   " + entry.Item1 + ":" + Environment.NewLine;
          text += "   " + entry.Item2 + Environment.NewLine + Environment.NewLine;
        }
        text += "Device:" + Environment.NewLine + Environment.NewLine;
        if (_dataPlc2.AddDeviceMode != DeviceTrackingMode.Simulation)
        {
          foreach (Tuple<string, string> entry in _dataPlc2.DescriptionsPlc)
          {
            text += "   " + entry.Item1 + ":" + Environment.NewLine;
            text += "   " + entry.Item2 + Environment.NewLine + Environment.NewLine;
          }
        }
      }
      else
      {
        text = Properties.Resources.NoDeviceConfigured;
      }
      _lbInfoPlc2.Text = text;
    }

    /// <summary>
    /// Returns null in three cases: the device or its communication settings are missing, the
    /// settings are not ICommunicationSettings5, or they have neither scan information nor an
    /// address. OnObjectModified compares the ElreviaAddress built here to detect a path change.
    /// </summary>
    private static PlcData CreatePlcData(IDeviceObject deviceObject)
    {
      // Stays null unless one of the two PlcData constructions below is reached.
      PlcData data = null;

      // Filled from the gateway setting and passed as PlcData's first argument, which
      // OnObjectModified and SetGatwayVisibility read back as Gateway.
      Guid guidPlc = Guid.Empty;
      string stDeviceNamePlc = string.Empty;
      var listDescriptionGw = new LList<Tuple<string, string>>() { };
      string stAddressPlc = string.Empty;
      string stElreviaAddressPlc = string.Empty;
      var listDescriptionPlc = new LList<Tuple<string, string>>() { };
      // Auto unless the settings report a tracking mode. The branches below may rewrite it.
      DeviceTrackingMode addDeviceMode = DeviceTrackingMode.Auto;

      if (deviceObject != null && deviceObject.CommunicationSettings != null)
      {
        // Set when ICommunicationSettings5 has no scan information, so the plain address path
        // below is tried instead.
        bool bTryPlain = false;

        guidPlc = deviceObject.CommunicationSettings.Gateway;
        
        // Gateway details are optional. An unknown gateway leaves the name empty and the gateway
        // list empty.
        IGateway gateway = APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);
        if (gateway != null)
        {
          stDeviceNamePlc = gateway.Name;
          if (gateway.Driver != null)
          {
            try
            {
              // Only parameters where both the value text and the name are non-blank are listed.
              // Any exception stops the loop and keeps the entries collected so far.
              IGatewayParamDescription[] paramDescs = gateway.Driver.GetParameterDescriptions();
              if (paramDescs != null)
              {
                foreach (IGatewayParamDescription paramDesc in paramDescs)
                {
                  // Parameter values are looked up by description id, so each shown value belongs
                  // to the driver's own parameter set.
                  string stParam = gateway.DriverParameters[paramDesc.Id].ToString();
                  if (!string.IsNullOrWhiteSpace(stParam) &&
                      !string.IsNullOrWhiteSpace(paramDesc.Name))
                  {
                    Tuple<string, string> entry = new Tuple<string, string>(paramDesc.Name, stParam);
                    listDescriptionGw.Add(entry);
                  }
                }
              }
            }
            catch
            {
            }
          }
        }

        // Settings that do not implement ICommunicationSettings5 get no PlcData, because bTryPlain
        // stays false.
        if (deviceObject.CommunicationSettings is ICommunicationSettings5)
        {
          // The tracking mode stored in the settings may be overridden below, depending on what
          // scan information exists.
          addDeviceMode = ((ICommunicationSettings5)deviceObject.CommunicationSettings).TrackingMode;
          IScanInformation scanInfo = ((ICommunicationSettings5)deviceObject.CommunicationSettings).ScanInformation;
          // With scan information, the PLC entries come from the scanned node: name, address, IP,
          // target id, type, vendor and version, each added only if present.
          if (scanInfo != null)
          {
            Tuple<string, string> entry = new Tuple<string, string>(Properties.Resources.PropertyNodeName, scanInfo.DeviceName);
            listDescriptionPlc.Add(entry);
            // A null address leaves stAddressPlc empty, so the Auto branch below produces the
            // bracketed empty text "[]".
            if (deviceObject.CommunicationSettings.Address != null)
            {              
              stAddressPlc = deviceObject.CommunicationSettings.Address.ToString();
              entry = new Tuple<string, string>(Properties.Resources.PropertyAddress, stAddressPlc);
              listDescriptionPlc.Add(entry);
            }
            // A scanned IP and port takes priority over the stored mode. The mode becomes Tcp and
            // that text becomes the ElreviaAddress.
            if (!string.IsNullOrWhiteSpace(scanInfo.IPAddressAndPort))
            {
              addDeviceMode = DeviceTrackingMode.Tcp;
              stElreviaAddressPlc = scanInfo.IPAddressAndPort;
              entry = new Tuple<string, string>(Properties.Resources.PropertyIPAddress, scanInfo.IPAddressAndPort);
              listDescriptionPlc.Add(entry);
            }
            else if (addDeviceMode == DeviceTrackingMode.Auto ||
                addDeviceMode == DeviceTrackingMode.Simulation)
            {
              // Auto and Simulation both get the bracketed address and are stored as Auto.
              // Example: address text "X" gives "[X]".
              stElreviaAddressPlc = stElreviaAddressPlc = "[" + stAddressPlc + "]";
              addDeviceMode = DeviceTrackingMode.Auto;
            }
            else if (addDeviceMode == DeviceTrackingMode.Ignore)
            {
              // Ignore mode uses the settings' name as its address text. Other modes without an IP
              // keep an empty ElreviaAddress.
              stElreviaAddressPlc = ((ICommunicationSettings2)deviceObject.CommunicationSettings).Name;
            }
            // Target details only feed the info label. They do not affect the address or the mode.
            if (!string.IsNullOrWhiteSpace(scanInfo.TargetID))
            {
              entry = new Tuple<string, string>(Properties.Resources.PropertyTargetId, scanInfo.TargetID);
              listDescriptionPlc.Add(entry);
            }
            if (!string.IsNullOrWhiteSpace(scanInfo.TargetType))
            {
              entry = new Tuple<string, string>(Properties.Resources.PropertyTargetType, scanInfo.TargetType);
              listDescriptionPlc.Add(entry);
            }
            if (!string.IsNullOrWhiteSpace(scanInfo.TargetVendor))
            {
              entry = new Tuple<string, string>(Properties.Resources.PropertyTargetVendor, scanInfo.TargetVendor);
              listDescriptionPlc.Add(entry);
            }
            if (!string.IsNullOrWhiteSpace(scanInfo.TargetVersion))
            {
              entry = new Tuple<string, string>(Properties.Resources.PropertyTargetVersion, scanInfo.TargetVersion);
              listDescriptionPlc.Add(entry);
            }

            // Built only inside the scan-information branch. Without scan information, data comes
            // only from the plain path below.
            data = new PlcData(guidPlc, stDeviceNamePlc, listDescriptionGw, 
                stAddressPlc, stElreviaAddressPlc, listDescriptionPlc, addDeviceMode);
          }
          else
          {
            bTryPlain = true;
          }
        }
        // Plain path: without scan information the configured address alone is used, in the same
        // bracketed form with mode Auto. A null address here gives no PlcData.
        if (bTryPlain)
        {
          if (deviceObject.CommunicationSettings.Address != null)
          {
            stElreviaAddressPlc = "[" + deviceObject.CommunicationSettings.Address.ToString() + "]";
            stAddressPlc = deviceObject.CommunicationSettings.Address.ToString();
            addDeviceMode = DeviceTrackingMode.Auto;
            // The node-name entry is added only when the settings also implement
            // ICommunicationSettings2.
            if (deviceObject.CommunicationSettings is ICommunicationSettings2)
            {
              Tuple<string, string> entry = new Tuple<string, string>(Properties.Resources.PropertyNodeName, ((ICommunicationSettings2)deviceObject.CommunicationSettings).Name);
              listDescriptionPlc.Add(entry);
            }
            data = new PlcData(guidPlc, stDeviceNamePlc, listDescriptionGw, 
                stAddressPlc, stElreviaAddressPlc, listDescriptionPlc, addDeviceMode);
          }
        }
      }
      // Null whenever no branch produced data. Callers treat that as "no device configured".
      return data;
    }

    /// <summary>
    /// Sets PLC2's active path through SetActivePath and then refreshes everything that shows PLC2.
    /// On success it tells the editor the path changed. The PLC2 and gateway 2 states are reset to
    /// unknown before and after, so no state from the old path is shown.
    /// </summary>
    internal bool TriggerActivePath(bool bInteractive, Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, string stVolatileNodeName)
    {
      // The reset happens before the call, so any repaint during the command shows unknown.
      _onlineStateGw2 = GatewayOnlineState.DontKnow;
      _onlineStatePlc2 = RedundancyState.UNKNOWN;
      try
      {
        Exception exception;
        // The exception from SetActivePath is not used here. Callers only see true or false.
        if (SetActivePath(bInteractive, guidGateway, stIdentifier, trackingMode, stVolatileNodeName, out exception))
        {
          IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);
          if (deviceObject != null)
          {
            _onlineStateGw2 = GatewayOnlineState.DontKnow;
            _onlineStatePlc2 = RedundancyState.UNKNOWN;
          }
          ((RedundancyEditor)_editorFrame).TriggerActivePathChanged();
          // The finally still repaints before this value reaches the caller.
          return true;
        }
        else
        {
          _onlineStateGw2 = GatewayOnlineState.DontKnow;
          _onlineStatePlc2 = RedundancyState.UNKNOWN;
          return false;
        }
      }
      finally
      {
        // Runs on success, on failure and on an exception, so the display always matches the reset
        // states and the current _dataPlc2.
        UpdateControlStatesGw2();
        UpdateControlStatesPlc2();
        UpdateInfoLabelPlc2();
      }
    }

    /// <summary>
    /// Stops PLC2 polling and releases its online device, then runs the set-active-path command for
    /// PLC2's device object. Errors come back through the out parameter. The poll timer is
    /// restarted in every outcome.
    /// </summary>
    internal bool SetActivePath(bool bInteractive, Guid guidGateway, string stIdentifier, DeviceTrackingMode trackingMode, string stVolatileNodeName, out Exception exception)
    {
      exception = null;
      // Stops polling so no read runs on the old connection while the path is being changed.
      _updateTimerPlc2.Stop();
      try
      {
        if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
          _onlineDevicePlc2.SharedDisconnect(this);
      }
      catch { }
      finally
      {
        // Dropping the device makes the next read fetch it again with the new path.
        _onlineDevicePlc2 = null;
      }
      try
      {
        IDeviceObject deviceObject = _editorFrame.GetDeviceObject(false);
        // Reading AllowScanInfoUpdate here may be the first access, which hooks the project-switch
        // handler.
        if (!SetActivePathPlc2Command.SetActivePath((RedundancyEditor)(object)_editorFrame, bInteractive, AllowScanInfoUpdate,
            deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid, guidGateway, stIdentifier, trackingMode, stVolatileNodeName, out exception))
        {
          return false;
        }
      }
      catch (Exception ex)
      {
        // A thrown exception becomes the out value, so callers do not need their own try.
        exception = ex;
        return false;
      }
      finally
      {
        // The timer restarts even if polling was off before. The tick handler still does nothing
        // while refresh is unchecked or the page is not visible.
        _updateTimerPlc2.Start();
      }
      return true;
    }
    #endregion

    /// <summary>
    /// Sends a switchover to PLC1, but only while the last read state is active. This matches the
    /// only state in which the button is enabled, and guards against a state that changed since the
    /// last repaint.
    /// </summary>
    private void OnSwitchoverPlc1ButtonClick(object sender, EventArgs e)
    {
      if (!GetOnlineDevicePlc1())
      {
        return;
      }
      // The cached state may be up to about a second old. A click in any other state does nothing.
      if (_onlineStatePlc1 == RedundancyState.RS_CYCLE_ACTIVE)
      {
        SwitchActiveToPassiveCommand.SwitchActiveToPassive(_onlineDevicePlc1);
      }
    }

    /// <summary>
    /// Synchronizes PLC1 from any of the listed states. Startup is accepted here although
    /// UpdateControlStatesPlc1 disables the button in that state.
    /// </summary>
    private void OnSynchronizePlc1ButtonClick(object sender, EventArgs e)
    {
      if (!GetOnlineDevicePlc1())
      {
        return;
      }
      // Any state not listed, such as active or standby, ignores the click.
      if (_onlineStatePlc1 == RedundancyState.RS_START ||
          _onlineStatePlc1 == RedundancyState.RS_BOOTUP_ERROR ||
          _onlineStatePlc1 == RedundancyState.RS_SYNCHRO_ERROR ||
          _onlineStatePlc1 == RedundancyState.RS_CYCLE_ERROR ||
          _onlineStatePlc1 == RedundancyState.RS_SIMULATION ||
          _onlineStatePlc1 == RedundancyState.RS_SIMULATION_START ||
          _onlineStatePlc1 == RedundancyState.RS_CYCLE_STANDALONE)
      {
        SynchronizeCommand.Synchronize(_onlineDevicePlc1);
      }
    }

    /// <summary>
    /// Leaves simulation for PLC1. Which command is sent depends on which of the two simulation
    /// states was last read.
    /// </summary>
    private void OnActivatePlc1ButtonClick(object sender, EventArgs e)
    {
      if (!GetOnlineDevicePlc1())
      {
        return;
      }
      // RS_SIMULATION leads to Active, and RS_SIMULATION_START leads to Standalone.
      if (_onlineStatePlc1 == RedundancyState.RS_SIMULATION)
      {
        SwitchSimulationToActiveCommand.SwitchSimulationToActive(_onlineDevicePlc1);
      }
      else if (_onlineStatePlc1 == RedundancyState.RS_SIMULATION_START)
      {
        SwitchSimulationToStandaloneCommand.SwitchSimulationToStandalone(_onlineDevicePlc1);
      }
    }

    /// <summary>
    /// Sends PLC1 from standby into simulation. Any other cached state ignores the click.
    /// </summary>
    private void OnSimulationModePlc1ButtonClick(object sender, EventArgs e)
    {
      if (!GetOnlineDevicePlc1())
      {
        return;
      }
      if (_onlineStatePlc1 == RedundancyState.RS_CYCLE_STANDBY)
      {
        SwitchPassiveToSimulationCommand.SwitchPassiveToSimulation(_onlineDevicePlc1);
      }
    }

    /// <summary>
    /// Switchover for PLC2, with the same active-only check as for PLC1.
    /// </summary>
    private void OnSwitchoverPlc2ButtonClick(object sender, EventArgs e)
    {
      if (!GetOnlineDevicePlc2())
      {
        return;
      }
      if (_onlineStatePlc2 == RedundancyState.RS_CYCLE_ACTIVE)
      {
        SwitchActiveToPassiveCommand.SwitchActiveToPassive(_onlineDevicePlc2);
      }
    }

    /// <summary>
    /// Synchronize for PLC2, accepting the same states as for PLC1.
    /// </summary>
    private void OnSynchronizePlc2ButtonClick(object sender, EventArgs e)
    {
      if (!GetOnlineDevicePlc2())
      {
        return;
      }
      if (_onlineStatePlc2 == RedundancyState.RS_START ||
          _onlineStatePlc2 == RedundancyState.RS_BOOTUP_ERROR ||
          _onlineStatePlc2 == RedundancyState.RS_SYNCHRO_ERROR ||
          _onlineStatePlc2 == RedundancyState.RS_CYCLE_ERROR ||
          _onlineStatePlc2 == RedundancyState.RS_SIMULATION ||
          _onlineStatePlc2 == RedundancyState.RS_SIMULATION_START ||
          _onlineStatePlc2 == RedundancyState.RS_CYCLE_STANDALONE)
      {
        SynchronizeCommand.Synchronize(_onlineDevicePlc2);
      }
    }

    /// <summary>
    /// Leaves simulation for PLC2. Simulation leads to active, and simulation start leads to
    /// standalone, as for PLC1.
    /// </summary>
    private void OnActivatePlc2ButtonClick(object sender, EventArgs e)
    {
      if (!GetOnlineDevicePlc2())
      {
        return;
      }
      if (_onlineStatePlc2 == RedundancyState.RS_SIMULATION)
      {
        SwitchSimulationToActiveCommand.SwitchSimulationToActive(_onlineDevicePlc2);
      }
      else if (_onlineStatePlc2 == RedundancyState.RS_SIMULATION_START)
      {
        SwitchSimulationToStandaloneCommand.SwitchSimulationToStandalone(_onlineDevicePlc2);
      }
    }

    /// <summary>
    /// Sends PLC2 from standby into simulation.
    /// </summary>
    private void OnSimulationModePlc2ButtonClick(object sender, EventArgs e)
    {
      if (!GetOnlineDevicePlc2())
      {
        return;
      }
      if (_onlineStatePlc2 == RedundancyState.RS_CYCLE_STANDBY)
      {
        SwitchPassiveToSimulationCommand.SwitchPassiveToSimulation(_onlineDevicePlc2);
      }
    }

    /// <summary>
    /// Opens PLC1's own device editor and brings its communication page to the front. The toolbar
    /// button is disabled meanwhile so a second click cannot start a second open.
    /// </summary>
    private void OnSelectDevicePlc1ButtonClick(object sender, EventArgs e)
    {
      try
      {
        // Re-enabled in the finally, including after the early return inside the loop.
        _btSelectPlc1.Enabled = false;
        IMetaObject metaObject = _editorFrame.GetMetaObject(false);
        // A missing object gives a null stub, and nothing is opened.
        var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, _guidPlc1);
        if (stub != null)
        {
          var editorView = APEnvironment.Engine.Frame.OpenEditorView(stub, Guid.Empty, string.Empty);
          try
          {
            // The editor must manage tabs and is then also used as IDeviceEditorFrame2. If that
            // cast fails, the inner catch ignores it and the editor stays open on its default tab.
            if (editorView != null && editorView.Editor != null && editorView.Editor is IEditorTabManager)
            {
              // The first page that is a communication editor is selected, and the search stops
              // there.
              foreach (var baseDeviceEditor in ((IDeviceEditorFrame2)editorView.Editor).BaseDeviceEditors)
              {
                foreach (var page in baseDeviceEditor.Pages)
                {
                  if (page is IDeviceCommunicationEditor)
                  {
                    ((IEditorTabManager)editorView.Editor).SelectEditorTab(page.PageName);
                    return;
                  }
                }
              }
            }
          }
          catch { }
        }
      }
      finally
      {
        _btSelectPlc1.Enabled = true;
      }
    }

    /// <summary>
    /// Lets the user pick a device for PLC2 in a selection dialog and applies the choice as PLC2's
    /// active path. A custom selection provider is used when one exists. Failures show one error
    /// message.
    /// </summary>
    private void OnSelectDevicePlc2ButtonClick(object sender, EventArgs e)
    {
      try
      {
        _btSelectPlc2.Enabled = false;
        ISelectDeviceService2 selectDeviceService = null;
        // The custom provider is used only when it implements ISelectDeviceService2. Otherwise the
        // standard service is created.
        if (SetActivePathPlc2Command.GetCustomSelectDeviceProvider() is ISelectDeviceService2 customSelectDeviceProvider)
        {
          selectDeviceService = customSelectDeviceProvider;
        }
        if (selectDeviceService == null)
        {
          selectDeviceService = APEnvironment.CreateSelectDeviceService();
        }
        // The frame is passed as a UserControl, which is presumably the dialog's owner.
        selectDeviceService.Invoke((UserControl)_editorFrame, out string gatewayName, out IDeviceAddress address, out IDeviceIdentification deviceId);
        // All three outputs null is treated as a cancelled dialog, and nothing happens.
        if (gatewayName != null || address != null || deviceId != null)
        {
          Guid gatewayGuid;
          // The gateway is matched by name and the first match wins. If no gateway has that name,
          // the choice is dropped without a message.
          foreach (var gateway in APEnvironment.OnlineMgr.GetGateways())
          {
            if (gateway.Name == gatewayName)
            {
              gatewayGuid = gateway.GatewayGuid;
              // Same bracketed form as the ElreviaAddress that CreatePlcData builds from an
              // address.
              string stAddress = "[" + address.ToString() + "]";
              // The tracking mode is derived from the bracketed address text. A null address
              // throws at the bracket step just above, and the outer catch then shows the error.
              DeviceTrackingMode trackingMode = SetActivePathPlc2Command.DetermineAddDeviceMode(stAddress);
              string stVolatileNodeName = string.Empty;
              // Missing volatile node names are passed as an empty string instead of null.
              if (address is IDeviceAddress2 && ((IDeviceAddress2)address).VolatileNodeName != null)
              {
                stVolatileNodeName = ((IDeviceAddress2)address).VolatileNodeName;
              }
              // Interactive mode, so the command may ask the user. A false result only shows the
              // generic failure message.
              if (!TriggerActivePath(true, gatewayGuid, stAddress, trackingMode, stVolatileNodeName))
              {
                APEnvironment.Engine.MessageService.Error(Properties.Resources.ErrorSetActivePathPlc2Failed);
              }
              break;
            }
          }
        }
      }
      catch
      {
        // Any exception from the dialog, the lookup or the path change ends here with the same
        // message as a failed path change.
        APEnvironment.Engine.MessageService.Error(Properties.Resources.ErrorSetActivePathPlc2Failed);
      }
      finally
      {
        _btSelectPlc2.Enabled = true;
      }
    }

    /// <summary>
    /// The refresh toggle starts or stops all polling. Turning it on while visible starts both
    /// timers. Turning it on while hidden, or turning it off, stops them and releases the shared
    /// connections. Turning it off also resets every indicator to unknown.
    /// </summary>
    private void OnRefreshButtonCheckedChanged(object sender, EventArgs e)
    {
      // Reached only through a change of Checked, because CheckOnClick flips it on each click.
      if (_refreshButton.Checked)
      {
        if (this.Visible)
        {
          _updateTimerPlc1.Start();
          _updateTimerPlc2.Start();
        }
        else
        {
          // Checked but not visible: polling would do nothing anyway, so connections are released
          // here too.
          _updateTimerPlc1.Stop();
          _updateTimerPlc2.Stop();
          try
          {
            if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
              _onlineDevicePlc1.SharedDisconnect(this);
          }
          catch { }
          try
          {
            if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
              _onlineDevicePlc2.SharedDisconnect(this);
          }
          catch { }
        }
      }
      else
      {
        // The device fields are kept, so a later read reconnects the same devices through
        // SharedConnect.
        _updateTimerPlc1.Stop();
        _updateTimerPlc2.Stop();
        try
        {
          if (_onlineDevicePlc1 != null && _onlineDevicePlc1.IsConnected)
            _onlineDevicePlc1.SharedDisconnect(this);
        }
        catch { }
        try
        {
          if (_onlineDevicePlc2 != null && _onlineDevicePlc2.IsConnected)
            _onlineDevicePlc2.SharedDisconnect(this);
        }
        catch { }
        // All four states are reset and repainted together, so the page never shows old results
        // while refresh is off. The callbacks skip repainting while unchecked, so these values
        // stay on screen.
        _onlineStateGw1 = GatewayOnlineState.DontKnow;
        _onlineStateGw2 = GatewayOnlineState.DontKnow;
        _onlineStatePlc1 = RedundancyState.UNKNOWN;
        _onlineStatePlc2 = RedundancyState.UNKNOWN;
        UpdateControlStatesGw1();
        UpdateControlStatesGw2();
        UpdateControlStatesPlc1();
        UpdateControlStatesPlc2();
      }
    }
  }
}
