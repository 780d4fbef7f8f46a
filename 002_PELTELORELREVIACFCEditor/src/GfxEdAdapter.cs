/*
 * Connects a graphical editor control to the CFC implementation held by a host. The constructor
 * wires the control's mouse, keyboard, drag, scroll, zoom and paint events, along with option,
 * attribute, language-model, project-load and breakpoint events, to handlers. It also creates one
 * command executor per editing command, each given this adapter. Most handlers either stamp a
 * scroll time and adjust the inline monitoring area, or clear routing paths and then invalidate
 * and revalidate all items. Breakpoints that carry code to execute fill a cache that maps an input
 * pin id to the id of the variable text assigned in that code, and GetCells walks the cell tree
 * depth first in item order.
 */
using PELTELOR.ElreVia.CFCObject;
using KindOfCall = PELTELOR.ElreVia.CFCObject.KindOfCall;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Compile;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ControlsContrib.CommandBar;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Settings;
using PELTELOR.ElreVia.Breakpoints;
using System.Threading;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Online;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
    {
        private LDictionary<long, IGfxCell> _cells = new LDictionary<long, IGfxCell>();
        private long[] _cachedSelection;
        private RoutingTable _routingTable;
        /// <summary>
        /// The value -1 is what OnAttributsChanged writes when attributes change, which marks the
        /// cached grid size as no longer current.
        /// </summary>
        private int _cachedGridSize = -1;
        private Rectangle _dragLimitRect;
        private bool _duringValidate;
        private int _updateCount;

        /// <summary>
        /// Ids of items and connections marked invalid. _allItemsAreInvalid covers the case where
        /// every item is invalid at once.
        /// </summary>
        private LHashSet<long> _invalidItems = new LHashSet<long>();
        private LHashSet<long> _invalidConnections = new LHashSet<long>();
        private bool _allItemsAreInvalid;
        internal bool IgnoreItemChangedEvents { get; set; }
        private Rectangle _lastVisibleCanvas = Rectangle.Empty;
        private ToolTip _toolTip;
        private Rectangle _toolTipRectangle = Rectangle.Empty;
        private bool _windowInFront = false;
        private bool _hovered;
        private long _hoverStartTicks = 0;
        private System.Drawing.Point _currentMousePosition = System.Drawing.Point.Empty;
        private System.Drawing.Point _currentHoverPosition = System.Drawing.Point.Empty;
        private bool _visible;
        private bool _visibilityChangeNotificationEnabled;
        private Size _pageSize;
        private int _pageMarginWidth;
        /// <summary>
        /// Allocated once for each adapter instance.
        /// </summary>
        private readonly Font _cfcDefaultFont = new Font(FontFamily.GenericSansSerif, 8.25f);

        private LHashSet<long> _selectedUnroutableConnnections = new LHashSet<long>();
        private CommandBarContextMenu _routingContextMenu;
        private ICFCLineSegment _lineSegment;
        private Point _mousePosition;
        private long[] _collisionIds;
        private bool _bPaintRubberline;
        private Guid? _nSelectedGroup;
        private LDictionary<TypeClass, Color> _lineColors;
        private Hashtable _connectionColorTable;
        /// <summary>
        /// Null until the first scroll, mouse wheel, option change, project load or signature
        /// change. Each of those events sets it to the current time.
        /// </summary>
        private DateTime? _scrollTime = null;
        private bool _bRefreshColors;
        private ICFCRoutingImplementationObject _printImpl;
        private bool _bShowGridPoints = false;
        /// <summary>
        /// Maps an input pin id to the id of the text that a breakpoint's code assigns to it.
        /// RebuildForcedValueCache fills it, and ForcedValueCache exposes it.
        /// </summary>
        private LDictionary<long, long> _forceValueCache = new LDictionary<long, long>();

        internal bool _bAdviseUserDialogShownDuringValidate;
        /// <summary>
        /// Four caches, one for each side, each mapping an int key to a list of long ids.
        /// </summary>
        private LDictionary<int, IList<long>> _leftConnectionIndexCache = new LDictionary<int, IList<long>>();
        private LDictionary<int, IList<long>> _rightConnectionIndexCache = new LDictionary<int, IList<long>>();
        private LDictionary<int, IList<long>> _topConnectionIndexCache = new LDictionary<int, IList<long>>();
        private LDictionary<int, IList<long>> _bottomConnectionIndexCache = new LDictionary<int, IList<long>>();
        private PaintColorItems _paintColorItems = new PaintColorItems();
        private Point _dndRearrangeBoxPinsStart = Point.Empty;
        private Point _dndRearrangeBoxPinsEnd = Point.Empty;
        private long? _nAddPinToComplexElementId;
        private bool _bFontChangedHandled;
        private bool _bDuringSelectionChanged;
        private bool _shouldSuppressSelectionChangedEvent;
        private CFCTextCell _editOnMouseUp;

        internal PaintColorItems CstPaintColorItems => _paintColorItems;

        /// <summary>
        /// These brushes are created once per adapter and are not recreated on each paint.
        /// </summary>
        Brush _pageMarginsBrush = new SolidBrush(System.Drawing.Color.LightGray);
        Brush _pageEditAreaBrush = new SolidBrush(System.Drawing.Color.White);
        Brush _standardBrush = new SolidBrush(Color.Black);

        ContextMenuStrip _contextMenuStrip = new ContextMenuStrip();
        System.Drawing.Point _lastContextMenuOpenPoint = System.Drawing.Point.Empty;
        System.Drawing.Point _replacementHintPoint = System.Drawing.Point.Empty;
        string _replacementHintString = String.Empty;
        private readonly List<IBP> _breakpointsToRefresh = new List<IBP>();



        /// <summary>
        /// The steps run in this order: check the arguments, hook the control's events, set the
        /// mode flags, build the executors, hook the global events, and finally load the
        /// option-driven state.
        /// </summary>
        public GfxEdAdapter(IHost host, GfxEdControl control,
            bool bPrintMode, bool bPaintRoutingButton,
            bool bPaintToggleNamespaceVisibilityButton,
            bool readOnly)
        {
            // Both arguments are checked before any event is hooked, so a failed construction
            // leaves no handler attached to the control or to global sources.
            if (host == null)
                throw new ArgumentNullException("host");
            if (control == null)
                throw new ArgumentNullException("control");

            Host = host;
            // The cast throws an InvalidCastException if the control is not a CFCGfxEdControl.
            Control = (CFCGfxEdControl)control;

            Control.AdditionalPaint += OnAdditionalPaint;
            Control.AdditionalPaintBelow += OnAdditionalPaintBelow;
            Control.SelectionChanged += OnSelectionChanged;

            Control.MouseDown += OnMouseDown;
            Control.MouseUp += OnMouseUp;
            Control.MouseMove += OnMouseMove;
            Control.MouseLeave += OnMouseLeave;
            Control.KeyDown += OnKeyDown;
            Control.KeyPress += OnKeyPress;
            Control.DragDrop += OnDragDrop;
            // This is a property assignment, not an event subscription, so it replaces any handler
            // the control already had.
            Control.NeighborCellHandler = MyNeighborCellHandler;

            //Do not set AllowDrop, but use Control_Drag-Functions instead.

            Control.DragEnter += OnDragEnter;
            Control.DragOver += OnDragOver;
            // Scroll gets two handlers, OnScroll here and OnControlScroll below, and both run on
            // every scroll.
            Control.Scroll += OnScroll;
            Control.SizeChanged += OnSizeChanged;

            Control.PaintOverlay += OnPaintOverlay;
            Control.DoubleClick += OnDoubleClick;

            Control.Click += OnControlClick;
            Control.Scroll += OnControlScroll;
            Control.ZoomFactorChanged += OnControlZoomFactorChanged;
            Control.MouseWheel += OnControlMouseWheel;

            // These subscriptions are on shared sources outside the control, so the adapter stays
            // referenced by them for as long as they are attached.
            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;
            Attrs.AttributsChanged += OnAttributsChanged;

            PrintMode = bPrintMode;
            DrawRoutingButton = bPaintRoutingButton;
            DrawToggleNamespaceVisibilityButton = bPaintToggleNamespaceVisibilityButton;
            ReadOnly = readOnly;

            CutExecutor = new CutExecutorImpl(this);
            CopyExecutor = new CopyExecutorImpl(this);
            PasteExecutor = new PasteExecutorImpl(this);
            DeleteExecutor = new DeleteExecutorImpl(this);
            NegateExecutor = new NegateExecutorImpl(this);
            ConnectSelectedPinsExecutor = new ConnectSelectedPinsExecutorImpl(this);
            EnEnoExecutor = new EnEnoExecutorImpl(this);
            SetResetRefExecutor = new SetResetRefExecutorImpl(this);
            MoveUpExecutor = new MoveUpExecutorImpl(this);
            MoveDownExecutor = new MoveDownExecutorImpl(this);
            SendToFrontExecutor = new SendToFrontExecutorImpl(this);
            SendToBackExecutor = new SendToBackExecutorImpl(this);
            OrderByDataFlowExecutor = new OrderByDataFlowExecutorImpl(this);
            OrderByTopologyExecutor = new OrderByTopologyExecutorImpl(this);
            EditWorkingSheetExecutor = new EditWorkingSheetExecutorImpl(this);
            EditPageSizeExecutor = new EditPageSizeExecutorImpl(this);
            SetExecutionOrderExecutor = new SetExecutionOrderExecutorImpl(this);
            EditParametersExecutor = new EditParametersExecutorImpl(this);
            ResetPinsExecutor = new ResetPinsExecutorImpl(this);
            RemoveUnusedPinsExecutor = new RemoveUnusedPinsExecutorImpl(this);
            ConnectionMarkExecutor = new ConnectionMarkExecutorImpl(this);
            RoutedConnectionMarkExecutor = new RoutedConnectionMarkExecutorImpl(this);
            SelectConnectedPinsExecutor = new SelectConnectedPinsExecutorImpl(this);
            AddInputPinToComplexElementExecutor = new AddInputPinToComplexElementExecutorImpl(this);
            AddOutputPinToComplexElementExecutor = new AddOutputPinToComplexElementExecutorImpl(this);
            IncurPreparedParametersExecutor = new IncurPreparedParametersExecutorImpl(this);
            ClearPreparedParametersExecutor = new ClearPreparedParametersExecutorImpl(this);
            // This executor is the only one given an extra argument. It receives the prompt
            // callback so it can ask the user whether to continue when a signature has a
            // reflection attribute.
            PrepareBoxForForceExecutor = new PrepareBoxForForceExecutorImpl(this, PromptReflectionAttributeDetected);
            UseDefinedStructureValueExecutor = new UseDefinedStructureValueExecutorImpl(this);
            SetStartFeedbackExecutor = new SetStartFeedbackExecutorImpl(this);
            HideNamespacesExecutor = new HideNamespacesExecutorImpl(this);
            _toolTip = new ToolTip();

            // -1 serves as the starting value before any position is set.
            CurrentPositionId = -1;

            APEnvironment.LanguageModelMgr.SignatureChanged += OnLMMSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureInserted += OnLMMSignatureChanged;
            APEnvironment.LanguageModelMgr.SignatureDeleted += OnLMMSignatureChanged;
            APEnvironment.ObjectMgr.ProjectLoadFinished += OnObjectMgrProjectLoadFinished;
            // The breakpoint manager may be absent, and then no breakpoint events are hooked. When
            // it exists, set and cleared events share one handler.
            if (APEnvironment.BPMgrOrNull != null)
            {
                APEnvironment.BPMgrOrNull.BreakpointSet += OnBreakpointSet;
                APEnvironment.BPMgrOrNull.BreakpointCleared += OnBreakpointSet;
            }

            // Line colors and ShowBoxIcon are read here, before UpdateOptions runs. That way
            // UpdateOptions finds ShowBoxIcon already equal to the option and skips its
            // clear-invalidate-validate step during construction.
            _lineColors = OptionsHelper.LineColors;
            this.ShowBoxIcon = OptionsHelper.ShowBoxIcon;
            _contextMenuStrip.Items?.Clear();
            RefreshThemedDrawingItems();
            UpdateOptions();
        }

        /// <summary>
        /// Unless the host is a CFC editor in compare view, any click hides the execution order
        /// overlay. The click then toggles a watch box if one was hit and repaints at once.
        /// </summary>
        private void OnControlClick(object sender, EventArgs e)
        {
            if (Host is CFCEditor cfcEditor && !cfcEditor.IsForCompareView)
            {
                ((CFCEditor)Host).ShowExecutionOrderOverlay = false;
            }

            ExpandOrCollapseWatchbox();
            Control.Refresh();
        }

        /// <summary>
        /// The current screen mouse position is converted to client and then to canvas coordinates.
        /// A box is toggled only when the click landed on its expand/collapse area and the box has
        /// an item, and the new state is passed to CacheSingleWatchBoxState.
        /// </summary>
        private void ExpandOrCollapseWatchbox()
        {
            if (InlineMonitoring != null)
            {
                Point pointInControl = Control.PointToClient(System.Windows.Forms.Control.MousePosition);
                Point pointInCanvas = Control.PointToCanvas(pointInControl);
                WatchBox watchBoxAtPoint = InlineMonitoring.GetWatchBoxAt(pointInCanvas, out bool clickedExpandCollapse);
                if (watchBoxAtPoint != null && clickedExpandCollapse && watchBoxAtPoint.Item != null)
                {
                    // toggle expanded state
                    watchBoxAtPoint.IsExpanded = !watchBoxAtPoint.IsExpanded;
                    // store current value in persistence cache
                    InlineMonitoring.CacheSingleWatchBoxState(watchBoxAtPoint);
                }
            }
        }

        /// <summary>
        /// The prompt defaults to Yes and returns true only when the answer is Yes.
        /// </summary>
        private bool PromptReflectionAttributeDetected(string stType)
        {
            var choice = APEnvironment.MessageService.Prompt(string.Format(Strings.Error_SignatureContainsReflectionAttribute, stType),
                PromptChoice.YesNo, PromptResult.Yes, "PrompRefectionBroken");
            return choice == PromptResult.Yes;
        }

        private void OnBreakpointSet(object sender, BPEventArgs e)
        {
            UpdateBreakpoints(e.Breakpoint);
        }

        internal void UpdateBreakpoints(IBP breakpoint)
        {
            // Breakpoints from any other project or object are ignored.
            if (breakpoint.ProjectHandle == Host.ProjectHandle && breakpoint.ObjectGuid == Host.ObjectGuid)
            {
                // A breakpoint that is not an IBP4 counts as a non-watchpoint, and non-watchpoints
                // do not change the online mode here.
                bool isWatchpoint = (breakpoint as IBP4)?.Watchpoint ?? false;
                if (isWatchpoint)
                    AdaptOnlineMode();
            }
        }

        internal IDictionary<long, long> ForcedValueCache => _forceValueCache;

        /// <summary>
        /// The cache is cleared first, so stale entries are dropped even when the project or object
        /// no longer exists or no breakpoint manager is present.
        /// </summary>
        private void RebuildForcedValueCache()
        {
            _forceValueCache.Clear();

            try
            {
                // Both the project and the object must exist before the application guid is looked
                // up.
                if (APEnvironment.ObjectMgr.ExistsProject(Host.ProjectHandle) &&
                    APEnvironment.ObjectMgr.ExistsObject(Host.ProjectHandle, Host.ObjectGuid))
                {
                    Guid appGuid = Common.GetApplicationGuid(Host.ProjectHandle, Host.ObjectGuid);

                    // If the breakpoint manager is missing, breakpoints is null and the cache
                    // stays empty.
                    var breakpoints = APEnvironment.BPMgrOrNull?.GetBreakpoints(appGuid, Host.ProjectHandle,
                        Host.ObjectGuid);
                    if (breakpoints != null)
                    {
                        foreach (var bp in breakpoints)
                        {
                            var bp4 = bp as IBP4;
                            // Only breakpoints that are IBP4 and have non-empty code to execute
                            // are considered.
                            if (!string.IsNullOrEmpty(bp4?.CodeToExecute))
                            {
                                var elem = Host.ImplementationObject.Find(bp.Position) as ICFCElement;
                                // Only elements at the breakpoint position with KindOfCall.Call
                                // are examined, and then only their input pins.
                                if (elem != null && elem.KindOfCall == KindOfCall.Call)
                                {
                                    foreach (ICFCPin pin in elem.Inputs)
                                    {
                                        // The statement is cut from the found pin text up to the
                                        // next ';'. For example, with code "x := 5; y := 1;" and
                                        // pin text "y", the text is found at 8 and ';' at 14,
                                        // giving "y := 1;". That contains ":=", so the pin is
                                        // cached. With "a := x;" and pin text "x", the cut is only
                                        // "x;", which has no ":=", so nothing is cached.
                                        var varText = Common.GetTextForPin(pin);
                                        if (bp4.CodeToExecute.Contains(varText.Text))
                                        {
                                            // position of search text
                                            int iSearchPos = bp4.CodeToExecute.IndexOf(varText.Text,
                                                System.StringComparison.InvariantCultureIgnoreCase);
                                            // end of including statement
                                            int iSearchEnd = bp4.CodeToExecute.IndexOf(';', iSearchPos);
                                            // Either search can return -1, for instance when no
                                            // ';' follows the pin text, and then the pin is
                                            // skipped.
                                            if (iSearchPos >= 0 && iSearchEnd >= 0)
                                            {
                                                // search only in current statement
                                                var statement = bp4.CodeToExecute
                                                    .Substring(iSearchPos, iSearchEnd - iSearchPos + 1)
                                                    .TrimEnd();
                                                if (statement.Contains(":="))
                                                {
                                                    // we found something we should put into cache
                                                    _forceValueCache[pin.Id] = varText.Id;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
                // ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
        }

        private void OnControlZoomFactorChanged(object sender, EventArgs e)
        {
            AdjustMonitoringArea();
        }

        /// <summary>
        /// Returns all cells of current implementation.
        /// </summary>
        public IEnumerable<IGfxCell> Cells => GetCells();

        /// <summary>
        /// Returns all cells of current implementation.
        /// </summary>
        public IEnumerable<IGfxCell> GetCells()
        {
            // Top-level cells are pushed in reverse item order so the first item pops first.
            // Children are pushed reversed as well, which gives a pre-order depth-first walk. For
            // items A and B, where A has children A1 and A2, the order is A, A1, A2, B.
            Stack<IGfxCell> s = new Stack<IGfxCell>();
            for (int i = Host.ImplementationObject.Items.Count - 1; i >= 0; --i)
            {
                var item = Host.ImplementationObject.Items[i];
                // Null items, and items for which GetCellForItem returns no IGfxCell, are skipped.
                IGfxCell cell = item != null ? GetCellForItem(item.Id) as IGfxCell : null;
                if (cell != null)
                {
                    s.Push(cell);
                }
            }

            // The body is a lazy iterator, so Items is read when enumeration starts, not when
            // GetCells is called.
            while (s.Count > 0)
            {
                IGfxCell cell = s.Pop();
                yield return cell;

                if (cell.Cells != null)
                {
                    foreach (IGfxCell child in cell.Cells.Reverse())
                    {
                        s.Push(child);
                    }
                }
            }
        }

        public bool ShowBoxIcon { get; private set; }

        private void OnAttributsChanged(object sender, EventArgs e)
        {
            // Nothing happens if the control is disposed or the host does not allow modification.
            if (!Control.IsDisposed && Host.AttemptToModify())
            {
                // The grid size cache is reset and all routing paths are cleared before the whole
                // view is invalidated and then validated.
                _cachedGridSize = -1;
                Host.RoutingImplementationObject.RoutingPaths.Clear();
                InvalidateAll();
                Validate();
            }
        }

        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            // Only changes to this editor's own option key are handled, and only while the control
            // is alive.
            if (e.OptionKey.Name == OptionsHelper.OptionKey.Name && !Control.IsDisposed)
            {
                UpdateOptions();
            }
        }

        /// <summary>
        /// This method reloads grid, color and icon settings from the options. It is called both
        /// from the constructor and on option changes.
        /// </summary>
        private void UpdateOptions()
        {
            _bShowGridPoints = OptionsHelper.DisplayGrid;
            _lineColors = OptionsHelper.LineColors;
            // This flag only marks that colors need refreshing. No drawing objects are rebuilt
            // here.
            _bRefreshColors = true;
            // When inline monitoring is active, it is refilled from the host and its area is
            // readjusted.
            if (InlineMonitoring != null)
            {
                InlineMonitoring.Refill(Host, true);
                AdjustMonitoringArea();
            }
            // A change in ShowBoxIcon alters box geometry, so routing paths are cleared and
            // everything is invalidated and validated. This happens only if the host allows
            // modification, and otherwise the old value is kept.
            if (this.ShowBoxIcon != OptionsHelper.ShowBoxIcon && Host.AttemptToModify())
            {
                this.ShowBoxIcon = OptionsHelper.ShowBoxIcon;
                Host.RoutingImplementationObject.RoutingPaths.Clear();
                InvalidateAll();
                Validate();
            }

            // Update attributes.
            Attrs.Update();

            // Update Monitor View
            _scrollTime = DateTime.Now;

        }

        /// <summary>
        /// Once a project has loaded, breakpoint code can be resolved, so the forced-value cache is
        /// rebuilt here.
        /// </summary>
        private void OnObjectMgrProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            RebuildForcedValueCache();
            _scrollTime = DateTime.Now;
        }

        /// <summary>
        /// Signature changes only stamp the scroll time. They do not invalidate any items.
        /// </summary>
        private void OnLMMSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            _scrollTime = DateTime.Now;
        }

        /// <summary>
        /// Wheel, scroll and zoom events all readjust the monitoring area, because each of them can
        /// change the visible canvas.
        /// </summary>
        private void OnControlMouseWheel(object sender, MouseEventArgs e)
        {
            _scrollTime = DateTime.Now;
            AdjustMonitoringArea();
        }

        private void OnControlScroll(object sender, ScrollEventArgs e)
        {
            _scrollTime = DateTime.Now;
            AdjustMonitoringArea();
        }

        /// <summary>
        /// A double click prepares a value only when it lands on a watch box whose item is an
        /// ICFCElement. Boxes for other items are left alone.
        /// </summary>
        private void OnDoubleClick(object sender, EventArgs e)
        {
            if (InlineMonitoring != null)
            {
                Point pointInControl = Control.PointToClient(System.Windows.Forms.Control.MousePosition);
                Point pointInCanvas = Control.PointToCanvas(pointInControl);
                WatchBox currentWatchBox = InlineMonitoring.GetWatchBoxAt(pointInCanvas, out bool placeExpandCollapse);
                var parent = Control.Parent;
                if (currentWatchBox != null
                    && currentWatchBox.Item is ICFCElement)
                {
                    currentWatchBox.PrepareValue();
                }
            }
        }

        /// <summary>
        /// This method paints the optional explicit-routing and namespace-toggle buttons over the
        /// canvas.
        /// </summary>
        private void OnPaintOverlay(object sender, PaintEventArgs e)
        {
            if (DrawRoutingButton)
            {
                // FilterRect is set to the routing button's bounds only while that button is
                // drawn, and it is reset to null when the button is hidden.
                Control.FilterRect = ExplicitRoutingButtonBounds;
                var icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(ExplictRoutingCommand),
                    "PELTELOR.ElreVia.CFCEditor.Resources.ExplicitRoutingSmallBackground.ico");

                // The background is light green when there are no collision connections and red
                // otherwise. The collision ids are stored in _collisionIds on every paint.
                _collisionIds = _routingTable.GetCollisionConnectionIds().ToArray();
                Brush b = (_collisionIds?.Count() ?? 0) == 0 ? Brushes.LightGreen : Brushes.Red;

                // The background extends 2 px beyond the button on every side. For example, a
                // 20x20 button at (100,10) gets a 24x24 fill at (98,8).
                var rectf = new RectangleF(ExplicitRoutingButtonBounds.X - 2, ExplicitRoutingButtonBounds.Y - 2,
                    ExplicitRoutingButtonBounds.Width + 4, ExplicitRoutingButtonBounds.Height + 4);
                e.Graphics.FillRectangle(b, rectf);

                ControlPaint.DrawButton(e.Graphics, ExplicitRoutingButtonBounds, ButtonState.Flat);
                // The icon is centred on the assumption that it is 16 px square. With a button
                // width of 24, it is drawn 4 px in from the left edge.
                e.Graphics.DrawIcon(icon,
                    ExplicitRoutingButtonBounds.Left + (ExplicitRoutingButtonBounds.Width - 16) / 2,
                    ExplicitRoutingButtonBounds.Top + (ExplicitRoutingButtonBounds.Height - 16) / 2);
            }
            else
            {
                Control.FilterRect = null;
            }
            if (DrawToggleNamespaceVisibilityButton)
            {
                // The background is filled with the control's back color, 2 px larger than the
                // button on every side, so nothing drawn underneath shows around it.
                e.Graphics.FillRectangle(new SolidBrush(Control.BackColor), ToggleNamespaceVisibilityButtonBounds.X - 2, ToggleNamespaceVisibilityButtonBounds.Y - 2,
                                    ToggleNamespaceVisibilityButtonBounds.Width + 4, ToggleNamespaceVisibilityButtonBounds.Height + 4);
                ControlPaint.DrawButton(e.Graphics, ToggleNamespaceVisibilityButtonBounds, ButtonState.Flat);

                using (Brush brush = new SolidBrush(Control.ForeColor))
                using (System.Drawing.Pen p = new Pen(Control.ForeColor))
                {
                    Rectangle rect = ToggleNamespaceVisibilityButtonBounds;
                    // Three horizontal lines are drawn from quarter and half offsets of the width.
                    // For width 20, off is 5 and half is 10, so the lines span x+5 to x+15 at y+5,
                    // y+10 and y+15.
                    int off = ToggleNamespaceVisibilityButtonBounds.Width / 4;
                    int half = ToggleNamespaceVisibilityButtonBounds.Width / 2;

                    e.Graphics.DrawLine(p, new Point(rect.X + off, rect.Y + half - off), new Point(rect.X + half + off, rect.Y + half - off));
                    e.Graphics.DrawLine(p, new Point(rect.X + off, rect.Y + half), new Point(rect.X + half + off, rect.Y + half));
                    e.Graphics.DrawLine(p, new Point(rect.X + off, rect.Y + half + off), new Point(rect.X + half + off, rect.Y + half + off));
                }
            }
        }

        /// <summary>
        /// The current screen mouse position is converted to client, then canvas, then grid
        /// coordinates.
        /// </summary>
        private System.Drawing.Point GetGridPointMousePosition()
        {
            Point mousePosition = System.Windows.Forms.Control.MousePosition;
            Point controlMousePosition = Control.PointToClient(mousePosition);
            Point canvasMousePosition = Control.PointToCanvas(controlMousePosition);
            return PixelToGrid(canvasMousePosition);
        }

        /// <summary>
        /// Both values come from the shared drag-and-drop singleton, so they describe whichever
        /// host started the current drag.
        /// </summary>
        internal IHost SourceHost => DragAndDropHelper.Singleton.DnDSourceHost;

        internal Guid SourceHostObjectID => DragAndDropHelper.Singleton.DnDBeginDragObjectGuid;

        internal IHost Host { get; private set; }

        public CFCGfxEdControl Control { get; private set; }

        internal bool DrawRoutingButton { get; set; }
        internal bool DrawToggleNamespaceVisibilityButton { get; set; }
        internal bool ReadOnly { get; set; }
        internal bool PrintMode { get; private set; }

        /// <summary>
        /// Every executor listed here, except IncurPreparedParametersAllObjectsExecutor, is created
        /// once in the constructor and receives this adapter.
        /// </summary>
        internal ICommandExecutor CutExecutor { get; private set; }
        internal ICommandExecutor CopyExecutor { get; private set; }
        internal ICommandExecutor PasteExecutor { get; private set; }
        internal ICommandExecutor DeleteExecutor { get; private set; }
        internal ICommandExecutor NegateExecutor { get; private set; }
        internal ICommandExecutor ConnectSelectedPinsExecutor { get; private set; }
        internal ICommandExecutor EnEnoExecutor { get; private set; }
        internal ICommandExecutor<SetResetRef> SetResetRefExecutor { get; private set; }
        internal ICommandExecutor MoveUpExecutor { get; private set; }
        internal ICommandExecutor MoveDownExecutor { get; private set; }
        internal ICommandExecutor SendToFrontExecutor { get; private set; }
        internal ICommandExecutor SendToBackExecutor { get; private set; }
        internal ICommandExecutor OrderByDataFlowExecutor { get; private set; }
        internal ICommandExecutor OrderByTopologyExecutor { get; private set; }
        internal ICommandExecutor<object[]> EditWorkingSheetExecutor { get; private set; }
        internal ICommandExecutor<int[]> EditPageSizeExecutor { get; private set; }
        internal ICommandExecutor<int> SetExecutionOrderExecutor { get; private set; }
        internal ICommandExecutor<long> EditParametersExecutor { get; private set; }
        internal ICommandExecutor ResetPinsExecutor { get; private set; }
        internal ICommandExecutor RemoveUnusedPinsExecutor { get; private set; }
        internal ICommandExecutor ConnectionMarkExecutor { get; private set; }
        internal ICommandExecutor RoutedConnectionMarkExecutor { get; private set; }
        internal ICommandExecutor SelectConnectedPinsExecutor { get; private set; }
        internal ICommandExecutor AddInputPinToComplexElementExecutor { get; private set; }
        internal ICommandExecutor AddOutputPinToComplexElementExecutor { get; private set; }
        internal ICommandExecutor IncurPreparedParametersExecutor { get; private set; }
        internal ICommandExecutor IncurPreparedParametersAllObjectsExecutor { get; private set; }
        internal ICommandExecutor ClearPreparedParametersExecutor { get; private set; }
        internal ICommandExecutor PrepareBoxForForceExecutor { get; private set; }
        internal ICommandExecutor UseDefinedStructureValueExecutor { get; private set; }
        internal ICommandExecutor SetStartFeedbackExecutor { get; private set; }
        internal ICommandExecutor HideNamespacesExecutor { get; private set; }

        /// <summary>
        /// The click, double-click and option handlers check this for null before using it.
        /// </summary>
        internal InlineMonitoring InlineMonitoring { get; private set; }
        /// <summary>
        /// Set to -1 by the constructor.
        /// </summary>
        internal long CurrentPositionId { get; private set; }
        internal IRefactoringUpdatePinsContext RefactoringUpdatePinsContext { get; set; }



        /// <summary>
        /// The canvas settings are applied only when the object changed and supports
        /// ICFCImplementationObject2.
        /// </summary>
        internal void HandleCurrentImplementationObjectReplaced(ICFCImplementationObject implObj, bool changed)
        {
            if (changed && implObj is ICFCImplementationObject2 implObj2)
            {
                // With auto-size on, the canvas size from the object is ignored. With auto-size
                // off, that size is converted from grid units to pixels and applied.
                Control.AutoUpdateCanvasSize = implObj2.AutoSizeCanvas;
                if (!Control.AutoUpdateCanvasSize)
                {
                    Control.CanvasSize = GridToPixel(implObj2.CanvasSize);
                }
            }
        }
    }
}
