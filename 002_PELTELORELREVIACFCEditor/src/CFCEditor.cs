/*
 * Hosts a graphical CFC diagram editor inside a WinForms user control, together with an optional
 * page list for page-oriented diagrams. The diagram model (the implementation object) is fetched
 * through a provider from the parent editor's read or modify object and cached. The cached model's
 * item events are forwarded to a UI adaptation layer that drives the graphics adapter. Editing
 * commands run through executors inside PerformActions, which brackets them with update batching,
 * an undo compound action and repainting. Initialize must run before the model, ReadOnly, Equals
 * or ObjectGuid are used. OnHandleCreated and OnHandleDestroyed subscribe to and unsubscribe from
 * the same environment events.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ProjectLocalization;

#endregion

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// This is the implementation of the CFCEditor.
	/// </summary>
	[TypeGuid("{44136842-C994-41fb-84C3-9324748D94B3}")]
	public class CFCEditor : UserControl
		, ICFCEditor
        , IEditorView
		, IHasToolBoxItems
		, IHasOnlineMode3 
		, IHasBookmarks
		, IInputAssistantTarget
		, IPrintableEx
		, INotifyOnVisibilityChanged
		, IHost
        , ISupportsMultiSelection
        , IHasAssociatedOnlineHelpTopic
        , IEditorBasedFindReplace
        , ISupportsUpdatePins
        , ILocalizableEditor
        , ISupportOnlineInstancePreselection
        , ISupportThemes
        , ICFCEditorTester
    {
        #region Fields

        /// <summary>
        /// Owning editor that supplies the project handle, the object guid and the read and modify
        /// meta objects. It is set only in Initialize, and Equals, GetHashCode, ObjectGuid and
        /// ProjectHandle dereference it, so they need Initialize to have run.
        /// </summary>
        private IEditor _parentEditor;
        /// <summary>
        /// Maps a meta object's content to a CFC implementation object. It stays null until
        /// Initialize, and GetImplementationObject throws InvalidOperationException while it is
        /// null.
        /// </summary>
        private ICFCImplementationObjectProvider _implementationObjectProvider;
        /// <summary>
        /// Cached model. Null means the next ImplementationObject access fetches it again; Reload,
        /// Save and OnHandleDestroyed reset it to null. It is only assigned through
        /// SetImplementationObject (except for those resets), so the item event handlers are
        /// attached exactly while it is set.
        /// </summary>
        private ICFCImplementationObject _currentImplementationObject;
        /// <summary>
        /// Toolbox view. It is opened in OnHandleCreated unless the editor is read-only, adopted
        /// from OnFrameViewOpened when none is held yet, and dropped when that view closes. While
        /// it is null, the selected toolbox item reads as ItemType.None.
        /// </summary>
        private IToolBoxView _toolBoxView;
        /// <summary>
        /// Online target of this editor. Offline compares its OnlineApplication with Guid.Empty,
        /// and the instance path is matched against the debugger's current statement.
        /// </summary>
        private OnlineState _onlineState;
        /// <summary>
        /// Set first thing in OnHandleDestroyed; Reload returns immediately once it is set.
        /// </summary>
        private bool _handleDestroyed;
        private LList<IToolBoxItem> _toolBoxItems;
        /// <summary>
        /// Result of the routing-advice evaluation that AttemptToModify runs on every call; it is
        /// read through AdviseRoutingMode.
        /// </summary>
        private AdviseToRoutingMode _bAdviseToRoutingMode;
        private System.Windows.Forms.ListView _pageSelectionListView;
        private System.Windows.Forms.ImageList _pageSelectionImageList;
        /// <summary>
        /// Item type of an insertion started by command. InsertItemByCommand and
        /// LaunchInputAssistantFromCommand set it, and InsertItemByCommand sets it back to
        /// ItemType.None once the insertion ends.
        /// </summary>
        private ItemType _commandSelectedToolboxItem;
        /// <summary>
        /// Designer timer: enabled, 200 ms interval, ticking OnTimerTick.
        /// </summary>
        private System.Windows.Forms.Timer _timer;
        private System.Windows.Forms.Panel _pageSelectionPanel;
        private System.Windows.Forms.Splitter _pageSelectionSplitter;
        private bool _bFlowControlEnabled;
        /// <summary>
        /// True between PrepareOperation and Perform of an update-pins refactoring. While it is
        /// true, Select switches to the page that owns the target item.
        /// </summary>
        private bool _bInRefactorungUpdatePinsOperation;
        /// <summary>
        /// Localized meta object shown while localization is active; in that mode the editor never
        /// hands out a modifiable object.
        /// </summary>
        private IMetaObject _localizedObject;
        /// <summary>
        /// Cached neutral meta object for GetNeutralImplementationObject. It is reset whenever the
        /// online state or the localized object changes.
        /// </summary>
        private IMetaObject _neutralObject;
        private CFCGfxEdControl _gfxEdControl;
        private bool _bLocalizationActive;
        /// <summary>
        /// Fixed by the compare-view constructor. When true, the execution-order banner and the
        /// reload after language-model generation are skipped.
        /// </summary>
        private readonly bool _bProjectCompareView;
        private bool _areEditorElementsSpaceOptimized;
        /// <summary>
        /// Guard set while RepairMiswiredInputPins runs, so OnVisibilityChanged does not start a
        /// second repair prompt when views are closed or shown during the repair.
        /// </summary>
        private bool _duringRepairMiswiredPins;
        /// <summary>
        /// Deferred request from MaybeUpdateRoutingForSpaceoptimizedItems. The next timer tick
        /// consumes it.
        /// </summary>
        private bool _delayedRefreshGfxAdapterForSpaceOptimizedItems;

        /// <summary>
        /// Adaptation layer that holds the graphics adapter, the page selection adapter, the
        /// selection and the command executors. Most of the editor's work is delegated to it.
        /// </summary>
        private UIAdaptionLayer _uial = new UIAdaptionLayer();
        /// <summary>
        /// One undo manager per editor instance. It is cleared whenever GetImplementationObject
        /// detects that the model was replaced or became unavailable.
        /// </summary>
        private IUndoManager _undoMgr = APEnvironment.CreateUndoMgr();
        private string _commandSelectedInputAssistantText = string.Empty;
        private string _stLastAutoName = string.Empty;
        private bool _bRoutingWithTimeout = true;
        /// <summary>
        /// Last page selection that SelectedPageIds reported. It starts as a one-element array
        /// holding 0, so a first assignment of null or of any other content raises
        /// SelectedPageIdChanged, while an assignment of {0} does not.
        /// </summary>
        private long[] _lastSelectedPagesIds = new long[1];
        internal bool _themesEnabled = true;
        private ThemeHelper _themeHelper = new ThemeHelper();
        private bool _enableThemes = true;

        /// <summary>
        /// Created in the constructor, initialized in OnHandleCreated and uninitialized in
        /// OnHandleDestroyed.
        /// </summary>
        public MessageIndicationController MessageIndicationController { get; private set; }

        internal ThemeHelper EditorThemeHelper
        {
            get { return _themeHelper; }
        }

        internal bool IsForCompareView
        {
            get { return _bProjectCompareView; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new instance of the CFCEditor.
        /// </summary>
        public CFCEditor()
        {
            // InitializeComponent creates _gfxEdControl, which UpdateColorsToTheme writes to.
            // UpdateColorsToTheme only touches the adapter and the page list when they are set, so
            // it can run here before Initialize.
            InitializeComponent();
            UpdateColorsToTheme();
            MessageIndicationController = new MessageIndicationController(this);
        }

        /// <summary>
        /// Constructor for the project compare view. The default constructor runs first, so the
        /// theme setup and the controller creation are the same in both cases.
        /// </summary>
        public CFCEditor(bool bProjectCompareView)
            : this()
        {
            _bProjectCompareView = bProjectCompareView;
        }

        /// <summary>
        /// When true (set by SetSartOfFeedback), every finished asynchronous language-model
        /// generation reloads the editor, except in the compare view.
        /// </summary>
        internal bool ShowExecutionOrderOverlay { get; set; }

        /// <summary>
        /// Marks that routing for space-optimized elements has been handled. It is set by
        /// MaybeUpdateRoutingForSpaceoptimizedItems and by UpdateRoutingForSpaceoptimizedItems.
        /// </summary>
        internal bool AreEditorElementsSpaceOptimized
        {
            get { return _areEditorElementsSpaceOptimized; }
            private set { _areEditorElementsSpaceOptimized = value; }
        }

        #endregion

        #region CFCEditor Implementation

        /// <summary>
        /// Runs when the control is first loaded, so Initialize must already have supplied the
        /// parent editor that ObjectGuid reads. The zoom factor saved per object by
        /// OnZoomFactorChanged is restored, the execution-order banner is decided, and a routing
        /// refresh may be scheduled for the timer.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // read zoom factor
            _gfxEdControl.ZoomFactor = OptionsEditorView.GetZoomFactor(ObjectGuid);

            ShowExecutionOrderNotificationsIfNeccessary();
            MaybeUpdateRoutingForSpaceoptimizedItems();
        }

        /// <summary>
        /// Orders a clone by data flow and leaves the given object untouched. Ordering is
        /// restricted to the clone's first page when one exists; otherwise the page list is null.
        /// The owner is copied onto the clone so the ordering service and the comparison see it as
        /// embedded in the same object. The flag is true when any element's execution order differs
        /// between the original and the ordered clone.
        /// </summary>
        private ICFCImplementationObject OrderByDataFlow(ICFCImplementationObject impl, out bool bExecutionOrderHasChanged)
        {
            bExecutionOrderHasChanged = false;
            ICFCImplementationObject orderdImplementationObject = ((ICloneable)impl).Clone() as ICFCImplementationObject;

            ICFCOrderByDataFlowService svc = APEnvironment.CreateCFCOrderByDataFlowService();
            ICFCPage page = orderdImplementationObject.Items.OfType<ICFCPage>().FirstOrDefault();
            svc.Initialize(orderdImplementationObject, (page != null) ? new long[] { page.Id } : null);
            svc.OrderByDataFlow();

            ((IEmbeddedObject)orderdImplementationObject).OwnerObject = ((IEmbeddedObject)impl).OwnerObject;

            // The comparison runs after the owner is set, so both objects are compared in the same
            // context.
            bExecutionOrderHasChanged = !svc.ExecutionOrdersAreEqual(impl, orderdImplementationObject);

            return orderdImplementationObject;
        }

        /// <summary>
        /// Decides whether the execution-order banner is shown; it never does so in the compare
        /// view or for an empty diagram. When automatic ordering is possible and the legacy order
        /// is in use, a changed order always shows the banner. An unchanged order shows it only
        /// once per object, tracked in AlreadyRemindedObjects. Any exception from the ordering
        /// attempt is swallowed, so the editor still loads without a banner. When the conditions no
        /// longer hold, an existing banner is hidden rather than removed.
        /// </summary>
        internal void ShowExecutionOrderNotificationsIfNeccessary()
        {
            if (!_bProjectCompareView)
            {
                // An existing banner is reused, so repeated calls never stack more than one
                // banner.
                NotifyExecutionOrderControl ctrl = this.Controls.OfType<NotifyExecutionOrderControl>().FirstOrDefault();

                if (this.ImplementationObject != null && this.ImplementationObject.Items.Count > 0)
                {
                    if (Common.CanUseAutomaticOrderByDataFlow(this.ProjectHandle, this.ObjectGuid)
                        && Common.UseLegacyExecutionOrder(this.ProjectHandle, this.ObjectGuid))
                    {
                        try
                        {
                            bool bExecutionOrderHasChanged = false;
                            OrderByDataFlow(this.ImplementationObject, out bExecutionOrderHasChanged);
                            if (bExecutionOrderHasChanged)
                            {
                                if (ctrl == null)
                                {
                                    ctrl = new NotifyExecutionOrderControl(ProjectHandle, ObjectGuid, bExecutionOrderHasChanged);
                                    Controls.Add(ctrl);
                                }
                            }
                            else if (!bExecutionOrderHasChanged && !OptionsHelper.AlreadyRemindedObjects.Contains(ObjectGuid) && ctrl == null)
                            {
                                ctrl = new NotifyExecutionOrderControl(ProjectHandle, ObjectGuid, false);
                                Controls.Add(ctrl);
                                OptionsHelper.AlreadyRemindedObjects.Add(ObjectGuid);
                            }
                            if (ctrl != null)
                            {
                                ctrl.Location = Point.Empty;
                                // Page-oriented diagrams use DisplayRectangle's width, while other
                                // diagrams span the control's full Width.
                                ctrl.Width = (this.ImplementationObject is ICFCSupportsPages) ? this.DisplayRectangle.Width : this.Width;
                                ctrl.Visible = true;
                                ctrl.BringToFront();
                                ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                            }
                        }
                        catch
                        { }
                    }
                    else
                    {
                        if (ctrl != null)
                        {
                            ctrl.Visible = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the original's elements and looks each one up by id in the ordered object. A
        /// missing element, or any differing execution order, returns false at once. Elements that
        /// exist only in the ordered object are not examined. Both arguments must be non-null.
        /// </summary>
        private bool ExecutionOrdersAreEqual(ICFCImplementationObject orderdImplementationObject, ICFCImplementationObject originalImplementationObject)
        {
            if (orderdImplementationObject == null)
            {
                throw new ArgumentNullException("orderdImplementationObject");
            }
            if (originalImplementationObject == null)
            {
                throw new ArgumentNullException("originalImplementationObject");
            }

            foreach (ICFCElement element in originalImplementationObject.Items.OfType<ICFCElement>())
            {
                int nOriginalOrder = originalImplementationObject.GetExecutionOrder(element);
                ICFCItem item = orderdImplementationObject.Find(element.Id);
                if (item == null)
                {
                    return false;
                }
                if (nOriginalOrder != orderdImplementationObject.GetExecutionOrder(item))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Raised with the page indices, not the ids, that are current when the event fires.
        /// </summary>
        protected virtual void OnSelectedPageIdChanged()
        {
            if (SelectedPageIdChanged != null)
            {
                SelectedPageIdChanged(this, new SelectedPageChangedEventArgs(SelectedPageIndices));
            }
        }

        public event SelectedPageIdChangedEventHandler SelectedPageIdChanged;

        protected virtual void OnSelectionChanged(CFCSelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        protected virtual void OnItemAdded(CFCItemEventArgs e)
        {
            if (ItemAdded != null)
            {
                ItemAdded(this, e);
            }
        }

        protected virtual void OnItemRemoved(CFCItemEventArgs e)
        {
            if (ItemRemoved != null)
            {
                ItemRemoved(this, e);
            }
        }

        protected virtual void OnOnlineStateChanged(EventArgs e)
        {
            if (OnlineStateChanged != null)
            {
                OnlineStateChanged(this, e);
            }
        }

        public event EventHandler<CFCSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<CFCItemEventArgs> ItemAdded;
        public event EventHandler<CFCItemEventArgs> ItemRemoved;
        public event EventHandler<EventArgs> OnlineStateChanged;

        /// <summary>
        /// Null or empty id arrays are ignored. Each id is invalidated individually with its second
        /// argument false.
        /// </summary>
        private void InvalidateItems(long[] ids)
        {
            if (ids != null && ids.Count() > 0)
            {
                foreach (long id in ids)
                {
                    _uial.GfxEdAdapter.Invalidate(id, false);
                }
            }
        }

        private void InvalidateAllItems()
        {
            _uial.GfxEdAdapter.InvalidateAll();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Two editor instances count as equal when they show the same object of the same project
        /// in an equal online state, regardless of instance identity. Both must have been
        /// initialized.
        /// </summary>
        public override bool Equals(object obj)
        {
            CFCEditor other = obj as CFCEditor;

            return other != null
                && _parentEditor.ProjectHandle == other._parentEditor.ProjectHandle
                && _parentEditor.ObjectGuid == other._parentEditor.ObjectGuid
                && _onlineState.Equals(other._onlineState);
        }

        /// <summary>
        /// Combines the same three values as Equals, so equal editors produce equal hash codes.
        /// </summary>
        public override int GetHashCode()
        {
            return _parentEditor.ProjectHandle.GetHashCode()
                ^ _parentEditor.ObjectGuid.GetHashCode()
                ^ _onlineState.GetHashCode();
        }

        #endregion

        #region Initialization Interface

        /// <summary>
        /// Initializes the CFC editor.
        /// </summary>
        /// <param name="parentEditor">Parent editor.</param>
        /// <param name="implementationObjectProvider">Associated CFC implementation object.</param>
        /// <param name="pageOriented">True if CFC is page oriented - false otherwise.</param>
        /// <param name="adapter">Concrete GfxEdAdapter to use.</param>
        internal void Initialize(IEditor parentEditor, ICFCImplementationObjectProvider implementationObjectProvider, bool pageOriented, GfxEdAdapter adapter)
        {
            if (parentEditor == null)
            {
                throw new ArgumentNullException("parentEditor");
            }
            if (implementationObjectProvider == null)
            {
                throw new ArgumentNullException("implementationObjectProvider");
            }

            _parentEditor = parentEditor;
            _implementationObjectProvider = implementationObjectProvider;

            // Page switching before undo and redo is only available when the manager implements
            // IUndoManager5. OnHandleDestroyed removes these handlers under the same check.
            if (_undoMgr is IUndoManager5)
            {
                ((IUndoManager5)_undoMgr).BeforeActionRedo += OnUndoMgrBeforeAction;
                ((IUndoManager5)_undoMgr).BeforeActionUndo += OnUndoMgrBeforeAction;
            }

            // The adapter's control replaces the designer's one. The children are cleared and
            // re-added in the designer's order (splitter, graphics control, panel), so the docking
            // layout stays as designed.
            _uial.Initalize(adapter);
            _gfxEdControl = adapter.Control;
            Controls.Clear();
            Controls.Add(_pageSelectionSplitter);
            Controls.Add(_gfxEdControl);
            Controls.Add(_pageSelectionPanel);
            // we are only interested in the button in the explicit routing crossover point
            _gfxEdControl.FilterRect = _uial.GfxEdAdapter.ExplicitRoutingButtonBounds;

            // The page list and its splitter exist in both modes but are visible only for
            // page-oriented diagrams.
            _pageSelectionPanel.Visible = pageOriented;
            _pageSelectionSplitter.Visible = pageOriented;

            // Custom items from every registered provider are appended after the built-in items in
            // ToolBoxItems.
            IEnumerable<ICFCCustomToolBoxItem> customToolBoxItems = APEnvironment.CreateCFCCustomToolBoxItemProviders().SelectMany(p => p.CustomToolBoxItems);

            // Both lists share the same shared static items in the same order. Only the
            // page-oriented list includes the page item, and only that mode gets a page selection
            // adapter; otherwise the adapter is set to null.
            if (pageOriented)
            {
                _toolBoxItems = new LList<IToolBoxItem>() { 
                    CFCEditor.s_pointerToolBoxItem
                    , CFCEditor.s_controlpointPointerToolBoxItem
                    , CFCEditor.s_pageToolBoxItem
					, CFCEditor.s_inputToolBoxItem
					, CFCEditor.s_outputToolBoxItem
					, CFCEditor.s_boxToolBoxItem
					, CFCEditor.s_boxEnEnoToolBoxItem
					, CFCEditor.s_jumpToolBoxItem
					, CFCEditor.s_labelToolBoxItem
					, CFCEditor.s_returnToolBoxItem
					, CFCEditor.s_composerToolBoxItem
					, CFCEditor.s_selectorToolBoxItem
					, CFCEditor.s_commentToolBoxItem
					, CFCEditor.s_sourceConnectionMarkToolBoxItem
					, CFCEditor.s_sinkConnectionMarkToolBoxItem
					, CFCEditor.s_inputPinToolBoxItem
					, CFCEditor.s_outputPinToolBoxItem
				};
                _uial.PageSelectionAdapter = new PageSelectionAdapter(this, _pageSelectionListView);
            }
            else
            {
                _toolBoxItems = new LList<IToolBoxItem>() { 
                    CFCEditor.s_pointerToolBoxItem
                    , CFCEditor.s_controlpointPointerToolBoxItem
					, CFCEditor.s_inputToolBoxItem
					, CFCEditor.s_outputToolBoxItem
					, CFCEditor.s_boxToolBoxItem
					, CFCEditor.s_boxEnEnoToolBoxItem
					, CFCEditor.s_jumpToolBoxItem
					, CFCEditor.s_labelToolBoxItem
					, CFCEditor.s_returnToolBoxItem
					, CFCEditor.s_composerToolBoxItem
					, CFCEditor.s_selectorToolBoxItem
					, CFCEditor.s_commentToolBoxItem
					, CFCEditor.s_sourceConnectionMarkToolBoxItem
					, CFCEditor.s_sinkConnectionMarkToolBoxItem
					, CFCEditor.s_inputPinToolBoxItem
					, CFCEditor.s_outputPinToolBoxItem
				};
                _uial.PageSelectionAdapter = null;
            }

            _toolBoxItems.AddRange(customToolBoxItems);
        }

        /// <summary>
        /// Before an undo or redo, switches to the pages that the action reports as affected and
        /// repaints, so the change happens on the visible page. The arrays are compared by
        /// reference, so any different array triggers the switch. The SelectedPageIds setter then
        /// compares contents to decide whether to raise its event.
        /// </summary>
        private void OnUndoMgrBeforeAction(object sender, UndoEventArgs e)
        {
            if (SelectedPageIds != null
                && e.Action is IPageAffectedAction
                && ((IPageAffectedAction)e.Action).AffectedPageIds != null
                && SelectedPageIds != ((IPageAffectedAction)e.Action).AffectedPageIds
                )
            {
                 SelectedPageIds = ((IPageAffectedAction)e.Action).AffectedPageIds;
                 this.Refresh();
            }
        }

        /// <summary>
        /// Convenience overload that builds the adapter on the designer-created control and passes
        /// readOnly through to it.
        /// </summary>
        internal void Initialize(IEditor parentEditor, ICFCImplementationObjectProvider implementationObjectProvider, bool pageOriented, bool readOnly)
        {
            GfxEdAdapter adapter = new GfxEdAdapter(this, _gfxEdControl, false, true, true, readOnly);
            this.Initialize(parentEditor, implementationObjectProvider, pageOriented, adapter);
        }

        #endregion

        #region ICFCEditor Members

        /// <summary>
        /// Gets the current ICFCImplementationObject.
        /// </summary>
        public ICFCImplementationObject ImplementationObject
        {
            // Lazily fetches the read object's model on first access or after a reset. It can
            // still be null when no read object is available; the assertion only flags that case
            // in debug builds.
            get
            {
                if (_currentImplementationObject == null)
                {
                    this.GetImplementationObject(false);
                }

                Debug.Assert(_currentImplementationObject != null);
                return _currentImplementationObject;
            }
        }

        internal GfxEdControl GfxEdControl
        {
            get { return _gfxEdControl; }
        }

        /// <summary>
        /// Detaches the editor's handlers from the current implementation object, if there is one.
        /// </summary>
        private void DetachImplementationObject()
        {
            if (_currentImplementationObject != null)
            {
                _currentImplementationObject.ItemAdded -= OnImplementationObjectItemAdded;
                _currentImplementationObject.ItemChanged -= OnImplementationObjectItemChanged;
                _currentImplementationObject.ItemRemoved -= OnImplementationObjectItemRemoved;
                if (_currentImplementationObject is ICFCOrderedImplementationObject)
                {
                    ((ICFCOrderedImplementationObject)_currentImplementationObject).AsyncLanguageModelGenerationFinished -= OnLanguageModelGenerationFinished;
                }
            }
        }

        /// <summary>
        /// Moves the editor's item, change, removal and generation handlers from the old model to
        /// the new one. It returns true only when a previous model existed and does not equal the
        /// new one. The first assignment therefore returns false, and GetImplementationObject does
        /// not clear undo history on first load.
        /// </summary>
        internal bool SetImplementationObject(ICFCImplementationObject impl)
        {
            Debug.Assert(impl != null);

            DetachImplementationObject();

            bool bRet = _currentImplementationObject != null && !_currentImplementationObject.Equals(impl);
            _currentImplementationObject = impl;

            _currentImplementationObject.ItemAdded += OnImplementationObjectItemAdded;
            _currentImplementationObject.ItemChanged += OnImplementationObjectItemChanged;
            _currentImplementationObject.ItemRemoved += OnImplementationObjectItemRemoved;
			
			if (_currentImplementationObject is ICFCOrderedImplementationObject)
			{
				((ICFCOrderedImplementationObject)_currentImplementationObject).AsyncLanguageModelGenerationFinished += OnLanguageModelGenerationFinished;
			}
			return bRet;
        }

	    /// <summary>
	    /// Reloads while the execution-order overlay is shown, so its numbers follow the
	    /// regenerated language model; the compare view is excluded.
	    /// </summary>
	    private void OnLanguageModelGenerationFinished(object sender, EventArgs e)
	    {
	        if (ShowExecutionOrderOverlay && !_bProjectCompareView)
	        {
	            Reload();
	        }
	    }

        /// <summary>
        /// With no page selection, returns the full model. With exactly one selected page, a
        /// visitor collects that page's items into a reduced object (includePage also adds the page
        /// itself). Any other selection, including an empty array, yields an empty reduced object
        /// with page id -1.
        /// </summary>
        public ICFCImplementationObject GetReducedImplementationObject(bool includePage)
        {
            if (SelectedPageIds == null)
            {
                return this.ImplementationObject;
            }
            else if (SelectedPageIds.Length == 1)
            {
                ReducedCFCImplementationObjectBuilder visitor = new ReducedCFCImplementationObjectBuilder(SelectedPageIds[0], includePage);
                this.ImplementationObject.Accept(visitor);

                return new ReducedCFCImplementationObject(
                    this.ImplementationObject
                    , visitor.Items
                    , SelectedPageIds[0]
                    , includePage);
            }
            else
            {
                return new ReducedCFCImplementationObject(
                    this.ImplementationObject
                    , new LList<ICFCItem>()
                    , -1
                    , includePage);
            }
        }

        /// <summary>
        /// Returns whether a modifiable model can be obtained, which is false online, read-only or
        /// while localized. Any exception also gives false. Each call also re-evaluates the routing
        /// advice when AdviseAdvancedRouting is on: a single selected page advises when the whole
        /// model has more than one item and permanently clears the option when it has exactly one.
        /// Without a single page, any item advises and zero items clears the option. Example: one
        /// page selected, 1 item, option on gives None and switches the option off for later calls.
        /// </summary>
        public bool AttemptToModify()
        {
            try
            {
                ICFCImplementationObject impl = this.GetImplementationObject(true);
                if (SelectedPageIds != null && SelectedPageIds.Count() == 1 && OptionsHelper.AdviseAdvancedRouting)
                {
                    if (impl != null && impl.Items.Count > 1)
                    {
                        _bAdviseToRoutingMode = AdviseToRoutingMode.AdviseUser;
                    }
                    else if (impl != null && impl.Items.Count > 1 && OptionsHelper.AdviseAdvancedRouting)
                    {
                        _bAdviseToRoutingMode = AdviseToRoutingMode.AdviseUser;
                    }
                    else if (impl != null && impl.Items.Count == 1 && OptionsHelper.AdviseAdvancedRouting)
                    {
                        _bAdviseToRoutingMode = AdviseToRoutingMode.None;
                        OptionsHelper.AdviseAdvancedRouting = false;
                    }
                    else
                    {
                        _bAdviseToRoutingMode = AdviseToRoutingMode.None;
                    }
                }
                else
                {
                    if (OptionsHelper.AdviseAdvancedRouting)
                    {
                        if (impl != null && impl.Items.Count > 0)
                        {
                            _bAdviseToRoutingMode = AdviseToRoutingMode.AdviseUser;
                        }
                        else if (impl != null && impl.Items.Count > 0 && OptionsHelper.AdviseAdvancedRouting)
                        {
                            _bAdviseToRoutingMode = AdviseToRoutingMode.AdviseUser;
                        }
                        else if (impl != null && impl.Items.Count == 0 && OptionsHelper.AdviseAdvancedRouting)
                        {
                            _bAdviseToRoutingMode = AdviseToRoutingMode.None;
                            OptionsHelper.AdviseAdvancedRouting = false;
                        }
                        else
                        {
                            _bAdviseToRoutingMode = AdviseToRoutingMode.None;
                        }
                    }
                    else
                    {
                        _bAdviseToRoutingMode = AdviseToRoutingMode.None;
                    }
                }
                // A null model (read-only, online or localized) reports the editor as not
                // modifiable.
                return (impl != null);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Picks the meta object. Localization uses the localized object and returns null at once
        /// for modification, before the finally block runs. Otherwise modification is allowed only
        /// offline and not read-only, and reading uses the parent's read object. A model that
        /// differs from the cache is installed through SetImplementationObject. ReadOnly reads the
        /// adapter, so this needs Initialize.
        /// </summary>
        internal ICFCImplementationObject GetImplementationObject(bool toModify, bool bDuringReload = false)
        {
            if (_implementationObjectProvider == null)
            {
                throw new InvalidOperationException("This editor has not been initialized yet.");
            }

            IMetaObject metaObject;
            bool bInvalidated = false;
            if (_bLocalizationActive)
            {
                metaObject = _localizedObject;
                if (toModify)
                    return null;    // LocalizedObject aren't modifiable in the editor
            }
            else
            {
                if (toModify)
                {
                    if (Offline && !this.ReadOnly)
                    {
                        metaObject = _parentEditor.GetObjectToModify();
                    }
                    else
                    {
                        metaObject = null;
                    }
                }
                else
                {
                    metaObject = _parentEditor.GetObjectToRead();
                }
            }

            try
            {
                if (metaObject != null)
                {
                    ICFCImplementationObject impl = _implementationObjectProvider.GetCFCImplementationObject(metaObject.Object);
                    if (impl != _currentImplementationObject)
                    {
                        bInvalidated = SetImplementationObject(impl);
                    }
                    return impl;
                }
                else
                {
                    // An unavailable object counts as invalidated. Example: calling with toModify
                    // while online returns null, and the finally block clears the undo history.
                    bInvalidated = true;
                    return null;
                }
            }
            finally
            {
                // The adapter is always told about the current cached model. It rebuilds when the
                // model was replaced or when Reload requested it through bDuringReload.
                _uial.HandleCurrentImplementationObjectReplaced(_currentImplementationObject, bInvalidated || bDuringReload);

                if (bInvalidated)
                {
                    _undoMgr.Clear();
                }
            }
        }

        /// <summary>
        /// Uses this editor's provider on another editor's read object. The result is not cached
        /// and no handlers are attached to it.
        /// </summary>
        public ICFCImplementationObject GetImplementationObjectFromEditor(IEditor editor)
        {
            IMetaObject metaObject = editor.GetObjectToRead();
            return _implementationObjectProvider.GetCFCImplementationObject(metaObject.Object);
        }

        /// <summary>
        /// The adapter is updated before the public event fires, so subscribers see the graphics
        /// already reflecting the added item.
        /// </summary>
        void OnImplementationObjectItemAdded(object sender, CFCItemEventArgs e)
        {
            _uial.HandleItemAdded(e);
            OnItemAdded(e);
        }

        void OnImplementationObjectItemChanged(object sender, CFCItemChangedEventArgs e)
        {
            _uial.HandleItemChanged(e);
        }

        /// <summary>
        /// The adapter drops the item before ItemRemoved is raised.
        /// </summary>
        void OnImplementationObjectItemRemoved(object sender, CFCItemEventArgs e)
        {
            _uial.HandleItemRemoved(e);
            OnItemRemoved(e);
        }
        #endregion

        #region Disposal

        /// <summary>
        /// Disposes the object and its members.
        /// </summary>
        /// <param name="disposing">Indicates if all disposable object should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // OnHandleDestroyed is invoked explicitly, so environment unsubscription, model
            // detachment and adapter disposal happen during disposal.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                OnHandleDestroyed(EventArgs.Empty);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region CFC Methods

        /// <summary>
        /// The first format is checked for a custom toolbox item. Any exception here, including a
        /// null data object or no formats, is ignored and the search continues. Built-in items then
        /// match by their runtime type in list order, and the first match wins. Null data or no
        /// match gives ItemType.None.
        /// </summary>
        public ItemType ToolBoxItemFromDataObject(IDataObject dataObject)
        {
            try
            {
                string stFirstFormat = dataObject.GetFormats().GetValue(0).ToString();
                object data = dataObject.GetData(stFirstFormat);

                if (data is ICFCCustomToolBoxItem)
                {
                    return ItemType.CustomToolBoxItems;
                }
            }
            catch
            {
            }

            if (dataObject != null)
            {
                foreach (IToolBoxItem item in _toolBoxItems)
                {
					if (dataObject.GetDataPresent(item.GetType()))
					{
						AbstractCFCToolBoxItem abstractCfcToolBoxItem = item as AbstractCFCToolBoxItem;
						if (abstractCfcToolBoxItem != null)
							return abstractCfcToolBoxItem.ItemType;
					}
				}
                return ItemType.None;
            }
            else
            {
                return ItemType.None;
            }
        }

        /// <summary>
        /// Determines the currently selected tool box item - no evaluation against the selection is done.
        /// </summary>
        public ItemType SelectedToolBoxItem
        {
            // Built-in items report their own ItemType and custom items report CustomToolBoxItems.
            // No toolbox view, no selection or another item type gives None.
            get
            {
                if (_toolBoxView != null)
                {
					AbstractCFCToolBoxItem abstractItem = _toolBoxView.SelectedItem as AbstractCFCToolBoxItem;
					if (abstractItem != null)
						return abstractItem.ItemType;

                    if (_toolBoxView.SelectedItem != null && _toolBoxView.SelectedItem is ICFCCustomToolBoxItem)
                    {
                        return ItemType.CustomToolBoxItems;
                    }
                }

                return ItemType.None;
            }
        }

        /// <summary>
        /// Inserts an item by command into the CFC diagram.
        /// </summary>
        /// <param name="itemType">The type of the item to insert.</param>
        public void InsertItemByCommand(ItemType itemType)
        {
            // InsertByCommandItem is set during the insertion, so the adapter can tell a command
            // insertion from a drag. The new element gets "???" as its initial text and is
            // selected and focused when an id comes back.
            InsertByCommandItem = itemType;

            bool bIsBoxExtensible;
            ICFCText tmp;
            // The position comes from FindUnusedSpaceForInsert, which steps past occupied cells.
            Point ptNewPosition = FindUnusedSpaceForInsert(_uial.GfxEdAdapter, itemType);
            long? iId = _uial.GfxEdAdapter.InsertNewObject(itemType, ptNewPosition, out tmp, out bIsBoxExtensible, "???");

            if (iId != null)
            {
                _uial.GfxEdAdapter.SelectAndFocusNewlyInsertedId((long)iId);
            }

            InsertByCommandItem = ItemType.None;
        }

        /// <summary>
        /// Starts at the grid point under canvas point (GridSize, GridSize) of the visible area. On
        /// a single selected page, page width and margin (with defaults when not positive) are
        /// multiplied by GridSize. Input connectors move one grid step right, output connectors go
        /// at least to width minus margin plus one step, other items at least to margin plus two
        /// steps, and Y goes at least three steps down. Example: GridSize 10, width 100, margin 5:
        /// an output connector gets X of at least 1000-50+10=960.
        /// </summary>
        private Point FindUnusedSpaceForInsert(GfxEdAdapter adapter, ItemType itemType)
        {
            bool boxTypeForContact = false;
            Point positionInGrid = adapter.PixelToGrid(adapter.Control.PointToCanvas(new Point(adapter.GridSize, adapter.GridSize)));
            if (adapter.Host.SelectedPageIds != null && (adapter.Host.SelectedPageIds.Length == 1))
            {
                ICFCPage page = adapter.Host.ImplementationObject.Find(adapter.Host.SelectedPageIds[0]) as ICFCPage;
                Debug.Assert(page != null);
                int nPageWidth = ((ICFCItem)page).Bounds.Size.Width;
                if (nPageWidth <= 0)
                {
                    nPageWidth = OptionsHelper.DefaultPageWidth;
                }
                nPageWidth = nPageWidth * adapter.GridSize;
                int marginWidth = page.MarginWidth;
                if (marginWidth <= 0)
                {
                    marginWidth = OptionsHelper.DefaultMarginWidth;
                }
                marginWidth = marginWidth * adapter.GridSize;
                if (itemType == ItemType.InputConnector)
                {
                    positionInGrid.X = positionInGrid.X + adapter.GridSize;
                }
                else if (itemType == ItemType.OutputConnector)
                {
                    positionInGrid.X = Math.Max(nPageWidth - marginWidth + adapter.GridSize, positionInGrid.X);
                }
                else
                {
                    positionInGrid.X = Math.Max(marginWidth + 2 * adapter.GridSize, positionInGrid.X);
                }
                positionInGrid.Y = Math.Max(3 * adapter.GridSize, positionInGrid.Y);
                if (itemType == ItemType.InputConnector || itemType == ItemType.OutputConnector)
                {
                    boxTypeForContact = true;
                }
            }
            else
            {
                // Without a single page, the start is simply shifted one grid step right and down.
                positionInGrid.X = positionInGrid.X + adapter.GridSize;
                positionInGrid.Y = positionInGrid.Y + adapter.GridSize;
            }

            Point ptNewPosition = positionInGrid;
            ICFCItem item;
            // While the probe point lies on an item, the probe moves one grid step down and,
            // except for page connectors, also one step right. Example: an input connector on a
            // page stays in its column and slides down until a free cell is found.
            do
            {
                CFCCell cell = adapter.Control.GetCellAt(adapter.Control.PointToCanvas(ptNewPosition)) as CFCCell;

                if (cell != null)
                {
                    // Nested cells (pins, texts) are climbed to their top-level cell, so the whole
                    // element counts as occupied.
                    while (cell.Parent is CFCCell)
                    {
                        cell = cell.Parent as CFCCell;
                    }
                }

                item = cell != null ? adapter.Host.ImplementationObject.Find(cell.ItemId) : null;

                if (item != null)
                {
                    if (!boxTypeForContact)
                    {
                        ptNewPosition.X = ptNewPosition.X + adapter.GridSize;
                    }
                    ptNewPosition.Y = ptNewPosition.Y + adapter.GridSize;
                }
            } while (item != null);
            return ptNewPosition;
        }

        public ItemType InsertByCommandItem
        {
            get { return _commandSelectedToolboxItem; }
            set { _commandSelectedToolboxItem = value; }
        }

        public string InsertByCommandInputAssistantText
        {
            get { return _commandSelectedInputAssistantText; }
            set { _commandSelectedInputAssistantText = value; }
        }

        /// <summary>
        /// Gets the currently selected custom ToolBoxItem or returns null.
        /// </summary>
        public ICFCCustomToolBoxItem SelectedCustomToolBoxItem
        {
            get
            {
                if (_toolBoxView != null)
                {
                    return _toolBoxView.SelectedItem as ICFCCustomToolBoxItem;
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// With considerCtrlKey and Ctrl held, the current tool stays selected, so the same item
        /// type can be placed repeatedly.
        /// </summary>
        public void SelectPointerTool(bool considerCtrlKey)
        {
            if (considerCtrlKey
                && Control.ModifierKeys.HasFlag(Keys.Control))
            {
                return;
            }

            if (_toolBoxView != null)
            {
                _toolBoxView.SelectedItem = CFCEditor.s_pointerToolBoxItem;
            }
        }

        /// <summary>
        /// Undo and redo are offered only offline, in addition to the manager's own state.
        /// </summary>
        private bool CanUndo
        {
            get
            {
                return this.Offline && _undoMgr.CanUndo;
            }
        }

        /// <summary>
        /// Fetching the modifiable model first makes undo work on the writable copy; a null result
        /// skips undoing. A long[] result reselects and invalidates those ids. Any exception
        /// (including a non-array result failing the cast) is swallowed and leaves ids null, so
        /// everything is invalidated. BeginUpdate and EndUpdate always pair, even on failure.
        /// </summary>
        private void Undo()
        {
            long[] ids = null;

            try
            {
                _uial.BeginUpdate(true);

                if (GetImplementationObject(true) != null)
                {
                    Debug.Assert(_undoMgr.CanUndo);
                    ids = (long[])_undoMgr.Undo();
                }
            }
            catch
            {
            }
            finally
            {
                _uial.EndUpdate(true);
            }

            if (ids != null)
            {
                _uial.DeselectAll();
                _uial.Select(ids, true);
                InvalidateItems(ids);
            }
            else
            {
                InvalidateAllItems();
            }
        }

        private bool CanRedo
        {
            get
            {
                return this.Offline && _undoMgr.CanRedo;
            }
        }

        /// <summary>
        /// Same flow as Undo, using the manager's redo stack.
        /// </summary>
        private void Redo()
        {
            long[] ids = null;

            try
            {
                _uial.BeginUpdate(true);

                if (GetImplementationObject(true) != null)
                {
                    Debug.Assert(_undoMgr.CanRedo);

                    ids = (long[])_undoMgr.Redo();
                }
            }
            catch
            {
            }
            finally
            {
                _uial.EndUpdate(true);
            }

            if (ids != null)
            {
                _uial.DeselectAll();
                _uial.Select(ids, true);
                InvalidateItems(ids);
            }
            else
            {
                InvalidateAllItems();
            }
        }

        /// <summary>
        /// Executors flagged OfflineOnly are refused while online; all others decide for
        /// themselves.
        /// </summary>
        private bool Can(ICommandExecutor executor)
        {
            if (!this.Offline && executor.OfflineOnly)
            {
                return false;
            }

            return executor.Can();
        }

        private bool Can<T>(ICommandExecutor<T> executor, T data)
        {
            if (!this.Offline && executor.OfflineOnly)
            {
                return false;
            }

            return executor.Can(data);
        }

        /// <summary>
        /// Is queries an executor's toggle state without any online check.
        /// </summary>
        private bool Is(ICommandExecutor executor)
        {
            return executor.Is();
        }

        private bool Is<T>(ICommandExecutor<T> executor, T data)
        {
            return executor.Is(data);
        }

        /// <summary>
        /// Returns without doing anything when recording is requested but the model is not
        /// modifiable. Recorded runs are wrapped in one compound action, so the executor's actions
        /// undo as a single step. Each action re-acquires the modifiable model before executing and
        /// records itself when recording is on. Ids returned by the actions are collected. Example:
        /// actions returning {4,7} and {9} end with items 4, 7 and 9 selected and invalidated
        /// unless restoreOldSelection is set. With no ids, everything is invalidated.
        /// </summary>
        public void PerformActions(ICommandExecutor executor, bool bRecordForUndo, bool restoreOldSelection)
        {
            if (bRecordForUndo && !AttemptToModify())
            {
                return;
            }

            LList<long> ids = new LList<long>();

            try
            {
                Cursor = Cursors.WaitCursor;
                _uial.BeginUpdate(true);

                if (bRecordForUndo)
                {
                    BeginCompoundAction();
                }

                executor.Do(delegate(IUndoableAction action)
                {
                    // When the model can no longer be modified, this action is skipped and
                    // recording is switched off for the rest of the run.
                    if (!AttemptToModify())
                    {
                        bRecordForUndo = false;
                        return;
                    }

                    object result = action.Redo();

                    if (result is long[])
                    {
                        ids.AddRange((long[])result);
                    }

                    if (bRecordForUndo)
                    {
                        _undoMgr.AddAction(action);
                    }
                });
            }
            finally
            {
                if (bRecordForUndo)
                {
                    EndCompoundAction();
                }

                _uial.EndUpdate(true);
                Cursor = Cursors.Default;

                if (ids.Count > 0)
                {
                    if (!restoreOldSelection)
                    {
                        _uial.DeselectAll();
                        _uial.Select(ids.ToArray(), true);
                    }

                    InvalidateItems(ids.ToArray());
                }
                else
                {
                    InvalidateAllItems();
                }
            }
        }

        /// <summary>
        /// Typed variant that passes data to the executor. Here a failed modifiability check only
        /// skips that action and leaves recording as it is.
        /// </summary>
        private void PerformActions<T>(ICommandExecutor<T> executor, T data, bool bRecordForUndo, bool restoreOldSelection)
        {
            if (bRecordForUndo && !AttemptToModify())
            {
                return;
            }

            LList<long> ids = new LList<long>();

            try
            {
                Cursor = Cursors.WaitCursor;
                _uial.BeginUpdate(true);

                if (bRecordForUndo)
                {
                    this.BeginCompoundAction();
                }

                executor.Do(data, delegate(IUndoableAction action)
                {
                    if (!AttemptToModify())
                    {
                        return;
                    }

                    object result = action.Redo();

                    if (result is long[])
                    {
                        ids.AddRange((long[])result);
                    }

                    if (bRecordForUndo)
                    {
                        _undoMgr.AddAction(action);
                    }
                });
            }
            finally
            {
                if (bRecordForUndo)
                {
                    this.EndCompoundAction();
                }

                _uial.EndUpdate(true);
                Cursor = Cursors.Default;

                if (ids.Count > 0)
                {
                    if (!restoreOldSelection)
                    {
                        _uial.DeselectAll();
                        _uial.Select(ids.ToArray(), true);
                    }

                    InvalidateItems(ids.ToArray());
                }
                else
                {
                    InvalidateAllItems();
                }
            }
        }

        private bool CanCut
        {
            get
            {
                return Can(_uial.CutExecutor);
            }
        }

        /// <summary>
        /// Recorded for undo, and the returned ids replace the selection.
        /// </summary>
        private void Cut()
        {
            PerformActions(_uial.CutExecutor, true, false);
        }

        private bool CanCopy
        {
            get
            {
                return Can(_uial.CopyExecutor);
            }
        }

        /// <summary>
        /// Not recorded, so copying needs no modifiable model and leaves the undo history
        /// untouched.
        /// </summary>
        private void Copy()
        {
            PerformActions(_uial.CopyExecutor, false, false);
        }

        private bool CanPaste
        {
            get
            {
                return Can(_uial.PasteExecutor);
            }
        }

        private void Paste()
        {
            PerformActions(_uial.PasteExecutor, true, false);
        }

        private bool CanDelete
        {
            get
            {
                return Can(_uial.DeleteExecutor);
            }
        }

        private void Delete()
        {
            PerformActions(_uial.DeleteExecutor, true, false);
        }

        internal bool CanNegate
        {
            get
            {
                return Can(_uial.NegateExeutor);
            }
        }

        internal bool IsNegated
        {
            get
            {
                return Is(_uial.NegateExeutor);
            }
        }

        internal void Negate()
        {
            PerformActions(_uial.NegateExeutor, true, false);
        }

        internal bool CanConnectSelectedPins
        {
            get
            {
                return Can(_uial.ConnectSelectedPinsExecutor);
            }
        }

        internal void ConnectSelectedPins()
        {
            PerformActions(_uial.ConnectSelectedPinsExecutor, true, false);
        }

        internal bool CanEnEno
        {
            get
            {
                return this.Can(_uial.EnEnoExecutor);
            }
        }

        internal bool IsEnEno
        {
            get
            {
                return Is(_uial.EnEnoExecutor);
            }
        }

        internal void EnEno()
        {
            PerformActions(_uial.EnEnoExecutor, true, false);
        }

        internal bool CanSetResetRef(SetResetRef srr)
        {
            return this.Can(_uial.SetResetRefExecutor, srr);
        }

        internal bool IsSetResetRef(SetResetRef srr)
        {
            return this.Is(_uial.SetResetRefExecutor, srr);
        }

        internal void SetResetRef(SetResetRef srr)
        {
            this.PerformActions(_uial.SetResetRefExecutor, srr, true, false);
        }

        internal bool HideNamespaces
        {
            get
            {
                return this.Is(_uial.HideNamespacesExecutor);
            }
        }

        /// <summary>
        /// restoreOldSelection is true, so toggling namespace display keeps the current selection.
        /// </summary>
        internal void ToggleHideNamespaces()
        {
            PerformActions(_uial.HideNamespacesExecutor, true, true);
        }

        internal bool CanMoveUp
        {
            get
            {
                return Can(_uial.MoveUpExecutor);
            }
        }

        internal void MoveUp()
        {
            PerformActions(_uial.MoveUpExecutor, true, false);
        }

        internal bool CanMoveDown
        {
            get
            {
                return Can(_uial.MoveDownExecutor);
            }
        }

        internal void MoveDown()
        {
            PerformActions(_uial.MoveDownExecutor, true, false);
        }

        internal bool CanSendToFront
        {
            get
            {
                return Can(_uial.SendToFrontExecutor);
            }
        }

        internal void SendToFront()
        {
            PerformActions(_uial.SendToFrontExecutor, true, false);
        }

        internal bool CanSendToBack
        {
            get
            {
                return Can(_uial.SendToBackExecutor);
            }
        }

        internal void SendToBack()
        {
            PerformActions(_uial.SendToBackExecutor, true, false);
        }

        internal bool CanOrderByDataFlow
        {
            get
            {
                return Can(_uial.OrderByDataFlowExecutor);
            }
        }

        /// <summary>
        /// The page selection is captured before the run and restored afterwards, but only when
        /// there was one.
        /// </summary>
        internal void OrderByDataFlow()
        {
            long[] tmp = _uial.SelectedPageIds;

            PerformActions(_uial.OrderByDataFlowExecutor, true, true);

            // restore the selected pages (PerformActions needs them to calculate the new execution order...)
            if (tmp != null)
            {
                _uial.SelectedPageIds = tmp;
            }
        }

        internal bool CanOrderByTopology
        {
            get
            {
                return Can(_uial.OrderByTopologyExecutor);
            }
        }

        internal void OrderByTopology()
        {
            PerformActions(_uial.OrderByTopologyExecutor, true, true);
        }

        /// <summary>
        /// Passing null asks the executor whether editing is possible at all, without concrete
        /// settings.
        /// </summary>
        internal bool CanEditWorkingSheet
        {
            get
            {
                return Can(_uial.EditWorkingSheetExecutor, null);
            }
        }

        internal void GetCurrentWorkingSheetSettings(
            out bool bAutoUpdate, out Size size, out Rectangle boundingRectangle)
        {
            _uial.GetCurrentWorkingSheetSettings(out bAutoUpdate, out size, out boundingRectangle);
        }

        internal void SetCurrentWorkingSheetSettings(
            bool bAutoUpdate, Size size, Point movement)
        {
            // The executor receives the settings as an object array in the order auto-update flag,
            // size, movement.
            PerformActions(_uial.EditWorkingSheetExecutor, new object[] { bAutoUpdate, size, movement }, true, true);
        }

        internal bool CanEditPageSize
        {
            get
            {
                return Can(_uial.EditPageSizeExecutor, null);
            }
        }

        internal void GetCurrentPageSize(
            out Size pageSize, out int marginWidth)
        {
            _uial.GetCurrentPageSize(out pageSize, out marginWidth);
        }

        internal void SetCurrentPageSize(Size pageSize, int marginWidth)
        {
            // Packed as width, height, margin in that order; both sizes and the margin travel in
            // one int array.
            PerformActions(_uial.EditPageSizeExecutor, new int[] { pageSize.Width, pageSize.Height, marginWidth }, true, true);
        }


        internal bool CanSetExecutionOrder
        {
            get
            {
                // -1 stands in as the data for the capability check, since no concrete order is
                // chosen yet.
                return Can(_uial.SetExecutionOrderExecutor, -1);
            }
        }

        internal int SelectExecutionOrder()
        {
            return _uial.SelectExecutionOrder();
        }

        internal void SetExecutionOrder(int nNewOrder)
        {
            PerformActions(_uial.SetExecutionOrderExecutor, nNewOrder, true, false);
        }

        internal bool CanEditParameters(long nItemId)
        {
            return Can(_uial.EditParametersExecutor, nItemId);
        }

        internal void EditParameters(long nItemId)
        {
            // Parameter editing is not recorded for undo and does not require a modifiable model
            // up front.
            PerformActions(_uial.EditParametersExecutor, nItemId, false, false);
        }

        internal bool CanResetPins
        {
            get
            {
                return Can(_uial.ResetPinsExecutor);
            }
        }

        /// <summary>
        /// The refactoring context is exposed on the adapter only for the duration of the run and
        /// is cleared afterwards; CmdResetPins passes null.
        /// </summary>
        internal void ResetPins(IRefactoringUpdatePinsContext context)
        {
            _uial.GfxEdAdapter.RefactoringUpdatePinsContext = context;
            PerformActions(_uial.ResetPinsExecutor, true, true);
            _uial.GfxEdAdapter.RefactoringUpdatePinsContext = null;

        }

        internal bool CanRemoveUnusedPins
        {
            get
            {
                return Can(_uial.RemoveUnusedPinsExecutor);
            }
        }

        internal void RemoveUnusedPins()
        {
            PerformActions(_uial.RemoveUnusedPinsExecutor, true, true);
        }

        internal bool IsConnectionMark
        {
            get
            {
                return Is(_uial.ConnectionMarkExecutor);
            }
        }

        internal bool CanConnectionMark
        {
            get
            {
                return Can(_uial.ConnectionMarkExecutor);
            }
        }

        internal void ConnectionMark()
        {
            PerformActions(_uial.ConnectionMarkExecutor, true, true);
        }

        /// <summary>
        /// The editor counts as offline when no online application is set.
        /// </summary>
        internal bool Offline
        {
            get
            {
                return _onlineState.OnlineApplication == Guid.Empty;
            }
        }

        /// <summary>
        /// Read from the adapter, so it is only valid after Initialize.
        /// </summary>
        private bool ReadOnly
        {
            get
            {
                return _uial.GfxEdAdapter.ReadOnly;
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Every subscription made here has a matching removal in OnHandleDestroyed. Bookmark and
        /// breakpoint managers may be absent and are then skipped. A read-only editor does not open
        /// the toolbox view but can still adopt one through OnFrameViewOpened.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            APEnvironment.OptionStorage.OptionChanged += OnOptionChanged;

            this.MessageIndicationController.Initialize();
            RoutedConnectionMarkHandler.Initialize(this);

            IBookmarkManager bpmgr = APEnvironment.BookmarkMgrOrNull;
            if (bpmgr != null)
            {
                bpmgr.BookmarkSet += OnBookmarkSet;
                bpmgr.BookmarkCleared += OnBookmarkCleared;
            }
            IBPManager bpm = APEnvironment.BPMgrOrNull;
            if (bpm != null)
            {
                bpm.BreakpointSet += OnBreakpointSet;
                bpm.BreakpointCleared += OnBreakpointCleared;
                bpm.BreakpointChanged += OnBreakpointChanged;
                bpm.CurrentStatementChanged += OnCurrentStatementChanged;
            }

            if (!ReadOnly)
            {
                _toolBoxView = APEnvironment.Engine.Frame.OpenView(Common.GUID_TOOLBOXVIEWFACTORY, null) as IToolBoxView;
            }
            APEnvironment.Engine.Frame.ViewOpened += OnFrameViewOpened;
            APEnvironment.Engine.Frame.ViewClosed += OnFrameViewClosed;

            _gfxEdControl.ZoomFactorChanged += OnZoomFactorChanged;
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged += new CompilerVersionChangedEventHandler(OnCompilerVersionChanged);
            if (_gfxEdControl != null)
            {
                _gfxEdControl.SizeChanged += OnGfxEdControlSizeChanged;
            }
        }

        /// <summary>
        /// Resizes of the graphics control are reported as resizes of the editor itself.
        /// </summary>
        private void OnGfxEdControlSizeChanged(object sender, EventArgs e)
        {
            OnSizeChanged(e);
        }

        /// <summary>
        /// A compiler version at or above the fixed threshold re-evaluates the execution-order
        /// banner; lower versions are ignored.
        /// </summary>
        private void OnCompilerVersionChanged(object sender, CompilerVersionChangedEventArgs args)
				{
					if (args.NewCompilerVersion >= new Version("3.5.15.0"))
					{
		        ShowExecutionOrderNotificationsIfNeccessary();
					}
        }

        /// <summary>
        /// The flag is set first, so a Reload triggered during teardown returns at once. All
        /// environment, manager, frame and undo subscriptions are removed, and the model handlers
        /// are detached even if another control still references the model. Finally the adaptation
        /// layer is disposed.
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            _handleDestroyed = true;

            base.OnHandleDestroyed(e);

            APEnvironment.OptionStorage.OptionChanged -= OnOptionChanged;

            if (MessageIndicationController != null)
            {
                MessageIndicationController.Uninitialize();
            }

            IBookmarkManager bpmgr = APEnvironment.BookmarkMgrOrNull;
            if (bpmgr != null)
            {
                bpmgr.BookmarkSet -= OnBookmarkSet;
                bpmgr.BookmarkCleared -= OnBookmarkCleared;
            }
            IBPManager bpm = APEnvironment.BPMgrOrNull;
            if (bpm != null)
            {
                bpm.BreakpointSet -= OnBreakpointSet;
                bpm.BreakpointCleared -= OnBreakpointCleared;
                bpm.BreakpointChanged -= OnBreakpointChanged;
                bpm.CurrentStatementChanged -= OnCurrentStatementChanged;
            }
            APEnvironment.Engine.Frame.ViewOpened -= OnFrameViewOpened;
            APEnvironment.Engine.Frame.ViewClosed -= OnFrameViewClosed;

            // cleanup events for implementation object even if an other control still has a reference to that object
            DetachImplementationObject();
            _currentImplementationObject = null;

            if (_undoMgr != null && _undoMgr is IUndoManager5)
            {
                ((IUndoManager5)_undoMgr).BeforeActionRedo -= OnUndoMgrBeforeAction;
                ((IUndoManager5)_undoMgr).BeforeActionUndo -= OnUndoMgrBeforeAction;
            }

            _gfxEdControl.ZoomFactorChanged -= OnZoomFactorChanged;
            // Removal with a new delegate instance works because delegate equality compares target
            // and method.
            APEnvironment.CompilerVersionMgr.CompilerVersionChanged -= new CompilerVersionChangedEventHandler(OnCompilerVersionChanged);
            if (_gfxEdControl != null)
            {
                _gfxEdControl.SizeChanged -= OnGfxEdControlSizeChanged;
            }

            _uial.Dispose();
        }

        /// <summary>
        /// Changes to the online display options only adapt the display mode. Changes to the text
        /// editor options recolor the editor and reload the adapter so the new colors are painted.
        /// </summary>
        private void OnOptionChanged(object sender, OptionEventArgs e)
        {
            if (e.OptionKey != null && e.OptionKey.Name == OnlineOptionsHelper.SUB_KEY)
            {
                _uial.AdaptGlobalDisplayMode();
            }

            if (e.OptionKey != null && e.OptionKey.Name == OptionsHelper.IECTextEditOptionKey.Name)
            {
                UpdateColorsToTheme();
                _uial?.GfxEdAdapter?.Reload();
            }
        }

        #endregion

        #region Component Designer generated code
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ColumnHeader columnHeader1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CFCEditor));
            this._timer = new System.Windows.Forms.Timer(this.components);
            this._pageSelectionPanel = new System.Windows.Forms.Panel();
            this._pageSelectionListView = new System.Windows.Forms.ListView();
            this._pageSelectionImageList = new System.Windows.Forms.ImageList(this.components);
            this._pageSelectionSplitter = new System.Windows.Forms.Splitter();
            this._gfxEdControl = new PELTELOR.ElreVia.CFCEditor.CFCGfxEdControl();
            columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this._pageSelectionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // columnHeader1
            // 
            resources.ApplyResources(columnHeader1, "columnHeader1");
            // 
            // _timer
            // 
            this._timer.Enabled = true;
            this._timer.Interval = 200;
            this._timer.Tick += new System.EventHandler(this.OnTimerTick);
            // 
            // _pageSelectionPanel
            // 
            this._pageSelectionPanel.Controls.Add(this._pageSelectionListView);
            resources.ApplyResources(this._pageSelectionPanel, "_pageSelectionPanel");
            this._pageSelectionPanel.Name = "_pageSelectionPanel";
            // 
            // _pageSelectionListView
            // 
            this._pageSelectionListView.AllowDrop = true;
            this._pageSelectionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1});
            resources.ApplyResources(this._pageSelectionListView, "_pageSelectionListView");
            this._pageSelectionListView.FullRowSelect = true;
            this._pageSelectionListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._pageSelectionListView.HideSelection = false;
            this._pageSelectionListView.LargeImageList = this._pageSelectionImageList;
            this._pageSelectionListView.MultiSelect = false;
            this._pageSelectionListView.Name = "_pageSelectionListView";
            this._pageSelectionListView.OwnerDraw = true;
            this._pageSelectionListView.ShowItemToolTips = true;
            this._pageSelectionListView.SmallImageList = this._pageSelectionImageList;
            this._pageSelectionListView.UseCompatibleStateImageBehavior = false;
            this._pageSelectionListView.View = System.Windows.Forms.View.Details;
            // 
            // _pageSelectionImageList
            // 
            this._pageSelectionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_pageSelectionImageList.ImageStream")));
            this._pageSelectionImageList.TransparentColor = System.Drawing.Color.Transparent;
            this._pageSelectionImageList.Images.SetKeyName(0, "Empty.bmp");
            // 
            // _pageSelectionSplitter
            // 
            resources.ApplyResources(this._pageSelectionSplitter, "_pageSelectionSplitter");
            this._pageSelectionSplitter.Name = "_pageSelectionSplitter";
            this._pageSelectionSplitter.TabStop = false;
            // 
            // _gfxEdControl
            // 
            this._gfxEdControl.AllowDrop = true;
            resources.ApplyResources(this._gfxEdControl, "_gfxEdControl");
            this._gfxEdControl.AutoUpdateCanvasSize = true;
            this._gfxEdControl.BackColor = System.Drawing.SystemColors.Window;
            this._gfxEdControl.CanvasSize = new System.Drawing.Size(32, 32);
            this._gfxEdControl.CellSelectionHandler = null;
            this._gfxEdControl.CenterPoint = new System.Drawing.Point(229, 232);
            this._gfxEdControl.DanglingCellsArea = null;
            this._gfxEdControl.FilterRect = null;
            this._gfxEdControl.FocusedCell = null;
            this._gfxEdControl.MinimumCanvasSize = new System.Drawing.Size(0, 0);
            this._gfxEdControl.MouseTool = PELTELOR.ElreVia.Controls.Controls.MouseTool.Pointer;
            this._gfxEdControl.Name = "_gfxEdControl";
            this._gfxEdControl.NeighborCellHandler = null;
            this._gfxEdControl.OppressRubberline = false;
            this._gfxEdControl.ZoomButtonVisible = true;
            this._gfxEdControl.ZoomFactor = 1F;
            // 
            // CFCEditor
            // 
            this.Controls.Add(this._pageSelectionSplitter);
            this.Controls.Add(this._gfxEdControl);
            this.Controls.Add(this._pageSelectionPanel);
            resources.ApplyResources(this, "$this");
            this.Name = "CFCEditor";
            this._pageSelectionPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region IEditorCD Members

        /// <summary>
        /// Positions pack an item id and a subposition. Two different items compare top to bottom,
        /// then left to right by their bounds. Positions in the same item compare by subposition.
        /// If either item is missing, the id difference is masked to 31 bits, so the result is
        /// never negative there. Example: ids 3 and 5 give -2 &amp; 0x7FFFFFFF = 2147483646.
        /// </summary>
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            long nItemId1;
            short nSubpos1;
            PositionHelper.SplitPosition(nPosition1, out nItemId1, out nSubpos1);
            long nItemId2;
            short nSubpos2;
            PositionHelper.SplitPosition(nPosition2, out nItemId2, out nSubpos2);

            ICFCImplementationObject implObject = GetImplementationObject(false);
            Debug.Assert(implObject != null);
            ICFCItem item1 = implObject.Find(nItemId1);
            ICFCItem item2 = implObject.Find(nItemId2);
            if (item1 != null && item2 != null)
            {
                if (item1 != item2)
                {
                    Point pt1 = item1.Bounds.Location;
                    Point pt2 = item2.Bounds.Location;
                    if (pt1.Y == pt2.Y)
                    {
                        return pt1.X - pt2.X;
                    }
                    else
                    {
                        return pt1.Y - pt2.Y;
                    }
                }
                else
                {
                    return nSubpos1 - nSubpos2;
                }
            }
            else
            {
                return (int)((nItemId1 - nItemId2) & 0x7FFFFFFF);
            }
        }

        public void GetSelection(out long nPosition, out int nLength)
        {
            _uial.GetSelection(out nPosition, out nLength);
        }

        /// <summary>
        /// During an update-pins refactoring with a single visible page, a target on another page
        /// first switches the page and then repeats the selection. The owning page is taken from
        /// the element itself or, for a text, from the element that owns the text. Outside that
        /// mode, the plain selection is all that happens.
        /// </summary>
        public void Select(long nPosition, int nLength)
        {
            _uial.Select(nPosition, nLength);

            if (_bInRefactorungUpdatePinsOperation && SelectedPageIds != null && SelectedPageIds.Length == 1)
            {
                long nItemId;
                short nSubpos;
                PositionHelper.SplitPosition(nPosition, out nItemId, out nSubpos);

                ICFCItem item = this.ImplementationObject.Find(nItemId);
                if (item is ICFCElement2 && (item as ICFCElement2).OwningPageId != SelectedPageIds[0])
                {
                    _uial.Select((item as ICFCElement2).OwningPageId, 0);
                    SelectedPageIds = new long[] { (item as ICFCElement2).OwningPageId };

                    _uial.Select(nPosition, nLength);
                    return;
                }

                if (item is ICFCText
                    && item.OwningList != null
                    && item.OwningList.Owner is ICFCElement2)
                {
                    _uial.Select((item.OwningList.Owner as ICFCElement2).OwningPageId, 0);
                    SelectedPageIds = new long[] { (item.OwningList.Owner as ICFCElement2).OwningPageId };

                    _uial.Select(nPosition, nLength);
                    return;
                }
            }

            
        }

        public IEnumerable<SourceRange> GetSelection()
        {
            return _uial.GetSelection();
        }

        public void Select(IEnumerable<SourceRange> selection)
        {
            _uial.Select(selection);
        }

        /// <summary>
        /// Marking is not supported; UnmarkAll and Mark have no effect.
        /// </summary>
        public void UnmarkAll(object tag)
        {
        }

        public IEditor Editor
        {
            get { return this; }
        }

        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        #endregion

        #region IEditorCommands Members

        /// <summary>
        /// Maps the six standard edit command guids to their Can properties; any other guid is
        /// reported as not executable.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Common.GUID_EDITUNDO)
            {
                return this.CanUndo;
            }
            else if (commandGuid == Common.GUID_EDITREDO)
            {
                return this.CanRedo;
            }
            else if (commandGuid == Common.GUID_EDITCUT)
            {
                return this.CanCut;
            }
            else if (commandGuid == Common.GUID_EDITCOPY)
            {
                return this.CanCopy;
            }
            else if (commandGuid == Common.GUID_EDITPASTE)
            {
                return this.CanPaste;
            }
            else if (commandGuid == Common.GUID_EDITDELETE)
            {
                return this.CanDelete;
            }

            return false;
        }

        /// <summary>
        /// Same mapping for execution; unknown guids are ignored.
        /// </summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Common.GUID_EDITUNDO)
            {
                this.Undo();
            }
            else if (commandGuid == Common.GUID_EDITREDO)
            {
                this.Redo();
            }
            else if (commandGuid == Common.GUID_EDITCUT)
            {
                this.Cut();
            }
            else if (commandGuid == Common.GUID_EDITCOPY)
            {
                this.Copy();
            }
            else if (commandGuid == Common.GUID_EDITPASTE)
            {
                this.Paste();
            }
            else if (commandGuid == Common.GUID_EDITDELETE)
            {
                this.Delete();
            }
        }

        internal void DeSelectAllCommand()
        {
            _uial.DeselectAll();
        }

        internal void SelectAllCommand()
        {
            _uial.SelectAll();
        }

        internal void SelectEverythingBelowCommand()
        {
            // The adapter decides the anchor, either the current selection or the last mouse
            // position set by CmdSelectEverythingBelow.
            _uial?.SelectEverythingBelow();
        }

        internal void ExpandAllWatches()
        {
            _uial?.GfxEdAdapter?.InlineMonitoring?.ExpandAllWatches();
        }

        internal void CollapseAllWatches()
        {
            _uial?.GfxEdAdapter?.InlineMonitoring?.CollapseAllWatches();
        }

        /// <summary>
        /// Sets the box type before invoking the assistant, so the adapter and assistant see a
        /// command insertion. A missing service or an empty result resets the adapter's
        /// insert-by-command mode. Otherwise the chosen text is kept in
        /// InsertByCommandInputAssistantText and a box is inserted at a free spot. Null categories
        /// are replaced by an empty array.
        /// </summary>
        internal void LaunchInputAssistantFromCommand(bool withEneno)
        {
            if (withEneno)
            {
                InsertByCommandItem = ItemType.BoxWithEnEno;
            }
            else
            {
                InsertByCommandItem = ItemType.Box;
            }

            IInputAssistantService svc = APEnvironment.CreateInputAssistantService();
					if (svc != null)
					{
						IInputAssistantCategory[] categories = GetInputAssistantCategories();
						if (categories == null)
						{
							categories = new IInputAssistantCategory[0];
						}
						InsertByCommandInputAssistantText = svc.Invoke(categories, EmptyInputAssistantArgumentsFormatter.SINGLETON, EmptyInputAssistantArgumentsFormatter.SINGLETON, EmptyInputAssistantArgumentsFormatter.SINGLETON, EmptyInputAssistantArgumentsFormatter.SINGLETON, EmptyInputAssistantArgumentsFormatter.SINGLETON, this.ProjectHandle, this.ObjectGuid, this);
					}
					else
					{
						InsertByCommandInputAssistantText = null;
					}

            if (string.IsNullOrEmpty(this.InsertByCommandInputAssistantText))
            {
                _uial?.GfxEdAdapter?.ResetInsertByCommandMode();
            }
            else
            {
                if (withEneno)
                {
                    InsertItemByCommand(ItemType.BoxWithEnEno);
                }
                else
                {
                    InsertItemByCommand(ItemType.Box);
                }
            }
        }

        #endregion

        #region IEditorView Members

        /// <summary>
        /// The page list comes first when visible, then the graphics control.
        /// </summary>
        public System.Windows.Forms.Control[] Panes
        {
            get
            {
                if (_pageSelectionListView.Visible)
                {
                    return new Control[] { _pageSelectionListView, _gfxEdControl };
                }
                else
                {
                    return new Control[] { _gfxEdControl };
                }
            }
        }

        public Control Control
        {
            get 
			{ 
                return this;
			}
        }

        public System.Drawing.Icon LargeIcon
        {
            get 
			{ 
                return this.SmallIcon;
			}
        }

        /// <summary>
        /// Caption is always empty, so the description begins with a line break followed by the
        /// online state text.
        /// </summary>
        public string Description
        {
            get { return string.Format("{0}\r\n{1}", Caption, StringHelper.GetOnlineStateString(_onlineState.OnlineApplication, _onlineState.InstancePath)); }
        }

        public string Caption
        {
            get { return string.Empty; }
        }

        public DockingPosition DefaultDockingPosition
        {
            get
            {
                return DockingPosition.Center;
            }
        }

        public System.Drawing.Icon SmallIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.CFCEditor.Resources.CFCSmall.ico");
            }
        }

        public DockingPosition PossibleDockingPositions
        {
            get
            {
                return DockingPosition.Memory
                    | DockingPosition.Float
                    | DockingPosition.Left
                    | DockingPosition.Right
                    | DockingPosition.Top
                    | DockingPosition.Center;
            }
        }

        #endregion

        #region IEditor Members

        public IMetaObject GetObjectToRead()
        {
			return _parentEditor.GetObjectToRead();
        }

        public Guid ObjectGuid
        {
            get { return _parentEditor.ObjectGuid; }
        }

        /// <summary>
        /// Ignored once the handle is destroyed. The cached model is dropped and fetched again with
        /// bDuringReload set, so the adapter rebuilds even when the same object comes back. The
        /// online display and the current-statement marker are then refreshed.
        /// </summary>
        public void Reload()
        {
            if (_handleDestroyed)
            {
                return;
            }
            DetachImplementationObject();
            _currentImplementationObject = null;
            this.GetImplementationObject(false, true);

            _uial.Reload();

            _uial.AdaptOnlineMode();
            InvokeHandleCurrentStatementChanged();
        }

        /// <summary>
        /// The object identity comes from the parent editor, so this call has no effect.
        /// </summary>
        public void SetObject(
            int nProjectHandle,
            Guid objectGuid)
        {
        }

        public int ProjectHandle
        {
            get { return _parentEditor.ProjectHandle; }
        }

        /// <summary>
        /// Only saves when the read object is flagged as being modified. The cache is cleared
        /// afterwards, so the next access fetches the saved state.
        /// </summary>
        public void Save(bool bCommit)
        {
            if (_parentEditor.GetObjectToRead().IsToModify)
            {
                _uial.Save(bCommit);
                _currentImplementationObject = null;
            }
        }

        public IMetaObject GetObjectToModify()
        {
			return _parentEditor.GetObjectToModify();
        }

        #endregion

        #region IHasToolBoxItems Members

        /// <summary>
        /// Returns a copy, so callers cannot change the editor's list.
        /// </summary>
        public IToolBoxItem[] ToolBoxItems
        {
            get { return _toolBoxItems.ToArray(); }
        }

        #endregion

        #region IHasBookmarks Members

        public long ModifyPositionForBookmark(long nPosition)
        {
            // can set a bookmark at any position
            return nPosition;
        }
	    
        #endregion

        #region IInputAssistantTarget Members

        /// <summary>
        /// The categories come from the adaptation layer and may be null;
        /// LaunchInputAssistantFromCommand replaces null by an empty array.
        /// </summary>
        public IInputAssistantCategory[] GetInputAssistantCategories()
        {
            return _uial.GetInputAssistantCategories();
        }

        public IInputAssistantArgumentsFormatter ActionArgumentsFormatter
        {
            get
            {
                return EmptyInputAssistantArgumentsFormatter.SINGLETON;
            }
        }

        public IInputAssistantArgumentsFormatter FunctionArgumentsFormatter
        {
            get
            {
                return EmptyInputAssistantArgumentsFormatter.SINGLETON;
            }
        }

        public IInputAssistantArgumentsFormatter FunctionBlockArgumentsFormatter
        {
            get
            {
                return EmptyInputAssistantArgumentsFormatter.SINGLETON;
            }
        }

        public IInputAssistantArgumentsFormatter MethodArgumentsFormatter
        {
            get
            {
                return EmptyInputAssistantArgumentsFormatter.SINGLETON;
            }
        }

        public IInputAssistantArgumentsFormatter ProgramArgumentsFormatter
        {
            get
            {
                return EmptyInputAssistantArgumentsFormatter.SINGLETON;
            }
        }

        public void InputAssistantCompleted(string stText)
        {
            _uial.InputAssistantCompleted(stText);
        }

        public bool IsEnabled
        {
            get
            {
                return _uial.IsInputAssistantEnabled;
            }
        }

        #endregion

        #region Frame View Close Event Handlers

        /// <summary>
        /// Only the first toolbox view is adopted; later ones are ignored while one is held. Null
        /// arguments throw.
        /// </summary>
        private void OnFrameViewOpened(object sender, ViewEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.View == null)
            {
                throw new ArgumentException("e.View is null.");
            }
            if (e.View is IToolBoxView && _toolBoxView == null)
            {
                _toolBoxView = (IToolBoxView)e.View;
            }
        }

        private void OnFrameViewClosed(object sender, ViewEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }
            if (e.View == null)
            {
                throw new ArgumentException("e.View is null.");
            }
            // Only the held toolbox view is released; other closing views are ignored.
            if (e.View == _toolBoxView)
            {
                _toolBoxView = null;
            }
        }

        #endregion Frame View Close Event Handler

        #region Event Handling methods

        #region IObjectCD

        /// <summary>
        /// Vetoes an edit with an exception whenever no modifiable model can be obtained.
        /// </summary>
        private void OnEditing(object sender, CancelEventArgsEx e)
        {
            if (!AttemptToModify())
            {
                e.Cancel(new ApplicationException("not modifiable"));
            }
        }
        #endregion
        #region IHasOnlineState Members

        public bool SelectOnlineState(IOnlineUIServices uiServices, out OnlineState onlineState)
        {
            if (uiServices == null)
            {
                throw new ArgumentNullException("uiServices");
            }

            // Delegates the choice to the online UI services for this project and object.
            return uiServices.SelectOnlineState(this.Editor.ProjectHandle, this.Editor.ObjectGuid, out onlineState);
        }

        public OnlineState OnlineState
        {
            get
            {
                return _onlineState;
            }
            // Changing the online state discards the cached neutral object, re-adapts the display,
            // refreshes the current-statement marker and raises OnlineStateChanged, in that order.
            set
            {
                _neutralObject = null;
                _onlineState = value;
                _uial.AdaptOnlineMode();
                InvokeHandleCurrentStatementChanged();
                OnOnlineStateChanged(EventArgs.Empty);
            }
        }

        #endregion IHasOnlineState Members

        #region IHasBookmarks (Event Handling)

        /// <summary>
        /// Any bookmark or breakpoint change repaints, whichever object it belongs to.
        /// </summary>
        private void OnBookmarkSet(object sender, BookmarkEventArgs e)
        {
            _gfxEdControl.Repaint();
        }

        private void OnBookmarkCleared(object sender, BookmarkEventArgs e)
        {
            _gfxEdControl.Repaint();
        }

        #endregion

        #region IHasBreakpoints Members

        private void OnBreakpointSet(object sender, BPEventArgs e)
        {
            _gfxEdControl.Repaint();
        }

        private void OnBreakpointCleared(object sender, BPEventArgs e)
        {
            _gfxEdControl.Repaint();
        }

        private void OnBreakpointChanged(object sender, BPEventArgs e)
        {
            _gfxEdControl.Repaint();
        }

        /// <summary>
        /// Asks the breakpoint manager for the current statement of this editor's online
        /// application. No statement, or one in another project, object or instance path, clears
        /// the marker with -1. Otherwise only the item id part of the position is marked.
        /// </summary>
        private void OnCurrentStatementChanged(object sender, EventArgs e)
        {
            IBPManager bpm = APEnvironment.BPMgrOrNull;
            if (bpm == null)
                return;

            int nProjectHandle;
            Guid objectGUID;
            long nPosition;
            int nOrigin;
            string stInstancePath;
            string stReserved;
            int nReservedInt;
            if (bpm.GetCurrentStatement(_onlineState.OnlineApplication, out nProjectHandle, out objectGUID, out nPosition, out nOrigin, out stInstancePath, out stReserved, out nReservedInt) == false ||
                nProjectHandle != this.Editor.ProjectHandle ||
                objectGUID != this.Editor.ObjectGuid ||
                stInstancePath != _onlineState.InstancePath)
            {
                _uial.HandleCurrentStatementChanged(-1);
                return;
            }

            long nItemId;
            short nSubpos;
            PositionHelper.SplitPosition(nPosition, out nItemId, out nSubpos);

            _uial.HandleCurrentStatementChanged(nItemId);
        }
        #endregion

        #endregion

        #region IPrintable Members
        /// <summary>
        /// Without a page selection, a clone of the model is painted by a temporary offscreen
        /// control and adapter, so printing never disturbs the visible editor. The clone gets the
        /// original's owner. A fit method of 1 prints divided by pages; every other value prints as
        /// a poster. With a page selection, a page-oriented painter works directly on this editor.
        /// </summary>
        public IPrintPainterEx CreatePrintPainter(long nPosition, int nLength)
        {
            if (SelectedPageIds == null)
            {
                ICFCImplementationObject copyOfImplementationObject = (ICFCImplementationObject)((ICloneable)GetImplementationObject(false)).Clone(); 
                (copyOfImplementationObject as IEmbeddedObject).OwnerObject = (GetImplementationObject(false) as IEmbeddedObject).OwnerObject;

                IMetaObject metaObject = _parentEditor.GetObjectToRead();
                CFCGfxEdControl control = new CFCGfxEdControl();
                GfxEdAdapter tmpAdapter = new GfxEdAdapter(this, control, true, false, false, false);
                tmpAdapter.HandleCurrentImplementationObjectReplaced(copyOfImplementationObject, true);
						float fScale = OptionsHelper.PrintScale;
						switch (OptionsHelper.PrintFitMethod)
						{
							case 0: // poster
								return new CFCPosterPrintPainter(tmpAdapter, fScale);
							case 1: // divide by pages
								return new CFCPrintPainter(tmpAdapter, fScale);
							default: // poster
								return new CFCPosterPrintPainter(tmpAdapter, fScale);
					}
            }
            else
            {
                return new PageOrientedCFCPrintPainter(this);
            }
        }
        #endregion

        #region IHost

        /// <summary>
        /// Drives the adapter's periodic work. The deferred routing update runs at most once,
        /// because the flag is cleared before the update.
        /// </summary>
        private void OnTimerTick(object sender, EventArgs e)
        {
            _uial?.HandleTimer();
            if (_delayedRefreshGfxAdapterForSpaceOptimizedItems)
            {
                _delayedRefreshGfxAdapterForSpaceOptimizedItems = false;
                UpdateRoutingForSpaceoptimizedItems();
            }
        }

        /// <summary>
        /// Becoming visible offline while listed as having invalid connections triggers the repair
        /// prompt, unless a repair is already in progress.
        /// </summary>
        public void OnVisibilityChanged(bool bVisible)
        {
            _uial.SetVisible(bVisible);

            _uial.AdaptOnlineMode();
            InvokeHandleCurrentStatementChanged();

            // The invalid-connections list is queried only after the cheaper checks pass, because
            // && short-circuits.
            if (!_duringRepairMiswiredPins && bVisible && OnlineState.OnlineApplication == Guid.Empty && APEnvironment.CFCCheckAndRepairConnections.GetObjectsWithInvalidConnections(ProjectHandle).Contains(ObjectGuid))
            {
                RepairMiswiredInputPins();
            }
        }

        public void EnableVisibilityChangeNotification()
        {
            _uial.EnableVisibilityChangedNotification();
        }

        internal bool CanSelectConnectedPins
        {
            get
            {
                return Can(_uial.SelectConnectedPinsExecutor);
            }
        }

        internal void SelectConnectedPins()
        {
            PerformActions(_uial.SelectConnectedPinsExecutor, true, false);
        }

        /// <summary>
        /// Must be paired with EndCompoundAction; PerformActions does this for recorded runs.
        /// </summary>
        public void BeginCompoundAction()
        {
            _undoMgr.BeginCompoundAction(string.Empty);
        }

        /// <summary>
        /// Grouping needs more than one selected item and none of them already in a group. Example:
        /// three selected items where one is grouped gives false.
        /// </summary>
        internal bool CanCreateElementGroup
        {
            get
            {
                bool bIgnoreItem = true;
                if (_uial.GfxEdAdapter.SelectedItems != null && _uial.GfxEdAdapter.SelectedItems.Count() > 1)
                {
                    foreach (long nId in _uial.GfxEdAdapter.SelectedItems)
                    {
                        ICFCItem5 item5 = ImplementationObject.Find(nId) as ICFCItem5;
                        if (item5 != null && item5.IsPartOfAGroup && bIgnoreItem)
                        {
                            bIgnoreItem = false;
                        }
                    }
                    return bIgnoreItem;
                }
                return false;
            }
        }

        internal bool CanUngroupElements
        {
            get
            {
                return SelectedGroup != null;
            }
        }

        /// <summary>
        /// Explicit routing needs at least one connection and no inline monitoring active.
        /// </summary>
        internal bool CanExplicitRouting
        {
            get
            {
                if (ImplementationObject.Items != null && ImplementationObject.Items.OfType<ICFCConnection>() != null && ImplementationObject.Items.OfType<ICFCConnection>().Count() > 0 && _uial.GfxEdAdapter.InlineMonitoring == null)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// A control point can be created where the last mouse-up grid point lies on a routed
        /// connection but not on a joint.
        /// </summary>
        internal bool CanCreateControlpoint
        {
            get
            {
                ICFCRoutingImplementationObject impl = GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
                if (impl != null && impl.RoutingPaths.Count > 0)
                {
                    Point posgrid = _uial.GfxEdAdapter.MousePositionOnUp;
                    if (_uial.GfxEdAdapter.RoutingTable.GetConnectionIds(posgrid.X, posgrid.Y).Count() > 0 && !_uial.GfxEdAdapter.RoutingTable.IsJoint(posgrid.X, posgrid.Y))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Removal needs an existing checkpoint exactly at the last mouse-up grid point.
        /// </summary>
        internal bool CanRemoveControlpoint
        {
            get
            {
                ICFCRoutingImplementationObject impl = GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
                if (impl != null && impl.RoutingPaths.Count > 0)
                {
                    Point pointGrid = _uial.GfxEdAdapter.MousePositionOnUp;
                    return _uial.GfxEdAdapter.RoutingTable.GetCeckpoints().Any(p => p.X == pointGrid.X && p.Y == pointGrid.Y);
                }
                return false;
            }
        }

        /// <summary>
        /// Clearing is offered whenever the reduced model supports routing, even with no control
        /// points present.
        /// </summary>
        internal bool CanClearControlpoints
        {
            get
            {
                if (GetReducedImplementationObject(false) is ICFCRoutingImplementationObject)
                {
                    return true;
                }
                else return false;
            }
        }

        internal void CreateControlpoint()
        {
            Point point = _uial.GfxEdAdapter.MousePositionOnUp;
            _uial.GfxEdAdapter.CreateControlPoint(point);
        }

        internal void RemoveControlpoint()
        {
            Point point = _uial.GfxEdAdapter.MousePositionOnUp;
            _uial.GfxEdAdapter.RemoveControlPoint(point);
        }

        /// <summary>
        /// The group action is recorded for undo. Afterwards the selected group is read, the
        /// selection cleared and that group selected again, so the whole new group ends up
        /// selected.
        /// </summary>
        internal void CreateElementGroup()
        {
            if (AttemptToModify())
            {
                PerformAction(new CreateElementGroupAction(this, _uial.GfxEdAdapter.SelectedItems), true, false);
                Guid? oldSelectedGroupId = SelectedGroup;
                _uial.GfxEdAdapter.DeselectAll();
                _uial.GfxEdAdapter.SelectGroup(oldSelectedGroupId);
            }
        }

        internal void UngroupElements()
        {
            if (AttemptToModify() && CanUngroupElements)
            {
                PerformAction(new UngroupElementsAction(this), true, false);
                _uial.GfxEdAdapter.SelectedGroup = null;
                _uial.GfxEdAdapter.DeselectAll();
            }
        }

        internal bool CanAddInputPin
        {
            get
            {
                return Can(_uial.AddInputPinToComplexElementExecutor);
            }
        }

        internal void AddInputPinToComplexElement()
        {
            PerformActions(_uial.AddInputPinToComplexElementExecutor, true, false);
        }

        internal bool CanAddOutputPin
        {
            get
            {
                return Can(_uial.AddOutputPinToComplexElementExecutor);
            }
        }

        internal void AddOutputPinToComplexElement()
        {
            PerformActions(_uial.AddOutputPinToComplexElementExecutor, true, false);
        }

        /// <summary>
        /// True when at least one selected connection has a locked routing entry on the single
        /// visible page, or in the page-less space when no single page is shown. An empty selection
        /// or no routed connections there gives false.
        /// </summary>
        internal bool CanUnlockConnections
        {
            get
            {
                long[] selectedConnectionIds = _uial.GfxEdAdapter.SelectedItems;
                ICFCConnectionPathTable cfcConnectionPath = RoutingImplementationObject.RoutingPaths;
                ICFCRoutingConnection[] connectionsToPageSpace = cfcConnectionPath.GetConnections(SelectedPageIds?.Length == 1 ? (long?)SelectedPageIds[0] : null);

                if (selectedConnectionIds == null || !selectedConnectionIds.Any())
                {
                    return false;
                }

                if (connectionsToPageSpace == null || !connectionsToPageSpace.Any())
                {
                    return false;
                }

                foreach (ICFCConnection selectedConnection in _uial.GfxEdAdapter.GetSelectedConnections())
                {
                    if (connectionsToPageSpace.FirstOrDefault(p => p.ConnectionId == selectedConnection.Id) is ICFCRoutingConnection2 routing
                        && routing.IsLocked)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        internal bool CanIncurPreparedParameters
        {
            get
            {
                return Can(_uial.IncurPreparedParametersExecutor);
            }
        }

        internal bool CanClearPreparedParameters
        {
            get
            {
                return Can(_uial.ClearPreparedParametersExecutor);
            }
        }

        internal bool CanForceValue
        {
            get
            {
                return Common.CanForceValue(_uial.GfxEdAdapter);
            }
        }

        /// <summary>
        /// The arguments are parsed as long, long, string and bool in that order; malformed input
        /// throws. The action is neither recorded nor treated as a structural change.
        /// </summary>
        internal void ForceValue(string[] args)
        {
            PerformAction(new ForceValueAction(this, _uial.GfxEdAdapter, long.Parse(args[0]), long.Parse(args[1]), args[2], bool.Parse(args[3])), false, false, false);
        }

        internal bool CanPrepareBoxForForce
        {
            get
            {
                return Can(_uial.PrepareBoxForForceExecutor);
            }
        }

        internal bool IsPrepareBoxForForce
        {
            get
            {
                return Is(_uial.PrepareBoxForForceExecutor);
            }
        }

        internal void PrepareBoxForForce()
        {
            PerformActions(_uial.PrepareBoxForForceExecutor, true, true);
        }

        internal void UnlockConnections()
        {
            _uial.GfxEdAdapter.UnlockConnections(_uial.GfxEdAdapter.GetSelectedConnections());
        }

        internal bool RoutingWithTimeout
        {
            get { return _bRoutingWithTimeout; }
            set { _bRoutingWithTimeout = value; }
        }

        private static bool _IsExcludedFromBuild(IMetaObject metaObject)
        {
            return APEnvironment.LanguageModelMgr.IsExcludedFromBuild(metaObject.ProjectHandle, metaObject.ObjectGuid);
        }

        /// <summary>
        /// An editor without a read object counts as not excluded.
        /// </summary>
        internal bool IsExcludedFromBuild
        {
            get
            {
                IMetaObject cfc = GetObjectToRead();
                return cfc != null && _IsExcludedFromBuild(cfc);
            }
        }

        public void EndCompoundAction()
        {
            _undoMgr.EndCompoundAction();
        }

        /// <summary>
        /// Runs a single action without checking modifiability, so callers check first.
        /// bStructuralChanges selects the update mode. The flag reads the other way round than in
        /// PerformActions: here true makes the returned ids the new selection. Returned ids limit
        /// invalidation; none invalidates everything.
        /// </summary>
        public void PerformAction(IUndoableAction action, bool recordForUndo = true, bool restoreOldSelection = false, bool bStructuralChanges = true)
        {
            long[] ids = null;

            try
            {
                Cursor = Cursors.WaitCursor;
                _uial.BeginUpdate(bStructuralChanges);
                object result = action.Redo();

                if (result is long[])
                {
                    ids = (long[])result;
                }

                if (recordForUndo)
                {
                    _undoMgr.AddAction(action);
                }
            }
            finally
            {
                _uial.EndUpdate(bStructuralChanges);
                Cursor = Cursors.Default;

                if (ids != null && ids.Length > 0)
                {
                    if (restoreOldSelection)
                    {
                        _uial.DeselectAll();
                        _uial.Select(ids, true);
                    }

                    InvalidateItems(ids);
                }
                else
                {
                    InvalidateAllItems();
                }
            }
        }

        /// <summary>
        /// The items are serialized with a binary archive writer, using Unicode for text, into
        /// memory. The bytes are stored under the given format, which ExtractFromDataObject reads
        /// back.
        /// </summary>
        public IDataObject CreateDataObject(ICFCItem[] items, string format)
        {
            CFCClipboardItemList itemList = new CFCClipboardItemList(items);

            // serialize the clip board item list
            IArchiveWriter writer = APEnvironment.CreateBinaryArchiveWriter();
            Debug.Assert(writer != null);
            ChunkedMemoryStream stm = new ChunkedMemoryStream();
            writer.Initialize(stm, System.Text.Encoding.Unicode);
            writer.Save(itemList);
            stm.Close();
            byte[] data = stm.ToArray();

            return new DataObject(format, data);
        }

        /// <summary>
        /// Returns null for a null data object, missing or non-byte data, or an archive that is not
        /// an item list.
        /// </summary>
        public ICFCItem[] ExtractFromDataObject(IDataObject dataObject, string format)
        {
            byte[] data = dataObject != null ? dataObject.GetData(format) as byte[] : null;
            if (data == null)
            {
                return null;
            }
            ChunkedMemoryStream stm = new ChunkedMemoryStream(data);
            IArchiveReader reader = APEnvironment.CreateBinaryArchiveReader();
            Debug.Assert(reader != null);
            reader.Initialize(stm);
            CFCClipboardItemList itemList = reader.Load() as CFCClipboardItemList;
            if (itemList == null)
            {
                return null;
            }
            else
            {
                return itemList.Items;
            }
        }

        /// <summary>
        /// The selection always goes to the adaptation layer. The event fires only when null-ness
        /// or content differs from the last reported value; the caller's array is then kept for the
        /// next comparison.
        /// </summary>
        public long[] SelectedPageIds
        {
            get
            {
                return _uial.SelectedPageIds;
            }
            set
            {
                _uial.SelectedPageIds = value;
                if ((_lastSelectedPagesIds == null && value != null)
                    || (_lastSelectedPagesIds != null && value == null)
                    || (_lastSelectedPagesIds != null && value != null && !_lastSelectedPagesIds.SequenceEqual(value)))
                {
                    OnSelectedPageIdChanged();
                    _lastSelectedPagesIds = value;
                }
            }
        }

        public int[] SelectedPageIndices
        {
            get { return _uial.SelectedPageIndices; }
            set { _uial.SelectedPageIndices = value; } 
        }

        public string LastAutoName
        {
            get { return _stLastAutoName; }
            set { _stLastAutoName = value; }
        }

        /// <summary>
        /// Uses the current selection to extract the content string at that position from the read
        /// object. A missing object or any exception gives null.
        /// </summary>
        public string GetOnlineHelpKeyword()
        {
            long nPosition;
            int nLength;
            this.GetSelection(out nPosition, out nLength);

            try
            {
                IMetaObject mo = GetObjectToRead();
                if (mo != null)
                {
                    return mo.Object.GetContentString(ref nPosition, ref nLength, true);
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

        }

        public string GetOnlineHelpUrl()
        {
            return null;
        }

        public ICFCRoutingImplementationObject RoutingImplementationObject
        {
            get { return (this.ImplementationObject as ICFCRoutingImplementationObject); }
        }

        public AdviseToRoutingMode AdviseRoutingMode
        {
            get { return _bAdviseToRoutingMode; }
        }

        public Guid? SelectedGroup
        {
            get
            {
                return _uial.GfxEdAdapter.SelectedGroup;
            }
            set
            {
                _uial.GfxEdAdapter.SelectedGroup = value;
            }
        }

        internal void RefreshListView()
        {
            if (_pageSelectionListView.Visible)
            {
                _pageSelectionListView.Invalidate();
            }
        }

        internal void ReloadListView()
        {
            if (_pageSelectionListView.Visible)
            {
                _uial.ReloadPageSelectionAdapter();
            }
        }

        /// <summary>
        /// The adapter is reloaded only when the value actually changes.
        /// </summary>
        public bool FlowControlEnabled
        {
            get { return _bFlowControlEnabled; }
            set
            {
                if (_bFlowControlEnabled != value)
                {
                    _uial.Reload();
                }

                _bFlowControlEnabled = value;
            }
        }

        public bool NotifyOnly()
        {
            return false;
        }

        /// <summary>
        /// Only queries the debugger when an instance path is set and the adapter currently shows
        /// no statement (id below 0).
        /// </summary>
        private void InvokeHandleCurrentStatementChanged()
        {
            if (_onlineState.InstancePath != null && _uial.GfxEdAdapter.CurrentPositionId < 0)
            {
                OnCurrentStatementChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The position is split into item id and character offset. Only modifiable texts are
        /// changed, through a recorded ChangeTextAction. Example: "ABCDEF", offset 2, length 3,
        /// replacement "x": Remove gives "ABF" and Insert gives "ABxF". Offsets outside the text
        /// throw.
        /// </summary>
        public bool UndoableReplace(long nPosition, int nLength, string stReplacement)
        {
            long nItemId;
            short nSubpos;
            bool bRet = false;
            PositionHelper.SplitPosition(nPosition, out nItemId, out nSubpos);
            ICFCText text = this.ImplementationObject.Find(nItemId) as ICFCText;
            if (text != null && text.Modifiable)
            {
                string stNewText = text.Text;
                stNewText = stNewText.Remove(nSubpos, nLength);
                stNewText = stNewText.Insert(nSubpos, stReplacement);
                PerformAction(new ChangeTextAction(this, nItemId, stNewText, true), true, false);
                bRet = true;
            }
            return bRet;
        }

        internal void ExplicitRouting()
        {
            _uial.GfxEdAdapter.ExplicitRouting();
        }

        internal void ClearCheckpoints()
        {
            _uial.GfxEdAdapter.ClearControlPoints();
        }

        public ICFCViewModel ViewModel
        {
            get
            {
                return _uial.GfxEdAdapter;
            }
        }

        /// <summary>
        /// Saves the new zoom per object and prunes stored zoom entries for objects that no longer
        /// exist in this project.
        /// </summary>
        private void OnZoomFactorChanged(object sender, EventArgs e)
        {
            float zoomFactor = _gfxEdControl.ZoomFactor;
            OptionsEditorView.SetZoomFactor(ObjectGuid, zoomFactor);

            // --> delete all editor views, which are not known anymore
            foreach (Guid g in OptionsEditorView.GetAllEditorViews)
            {
                if (!APEnvironment.ObjectMgr.ExistsObject(ProjectHandle, g))
                {
                    OptionsEditorView.RemoveObject(g);
                }
            }
        }

        /// <summary>
        /// Offers repairing this object (choice 0) or all affected objects (choice 1); any other
        /// answer just clears the guard. Affected editors are saved and closed first. Messages
        /// report the number of repaired connections, an incomplete repair, or that nothing was
        /// needed. Example: 0 repaired and a successful attempt gives only the no-problem message.
        /// </summary>
        public void RepairMiswiredInputPins()
        {
            _duringRepairMiswiredPins = true;
            IMetaObject metaObject = GetObjectToRead();
            
            string stQuestion = Strings.PromptRepairMiswiredConnections_Desc;
            string stButtonThisObject = string.Format(Strings.PromptRepairMiswiredConnections_Single_0, metaObject.Name);
            string stButtonAllObjects = Strings.PromptRepairMiswiredConnections_All;

            int nResult = APEnvironment.MessageService.MultipleChoicePrompt(stQuestion,
                new string[] { stButtonThisObject, stButtonAllObjects }, 
                0,
                true,
                "PromptRepairMiswiredConnections_Key");

            bool bAdditionalInfoMessageNeeded = false;
            int numberOfRepairedConnections;
            switch (nResult)
            {
                case 0:
                    CloseEditorsBeforeRepair(new Guid[] { ObjectGuid });
                    bAdditionalInfoMessageNeeded = !APEnvironment.CFCCheckAndRepairConnections.TryRepairInvalidConnections(ProjectHandle, ObjectGuid, out numberOfRepairedConnections);
                    break;
                case 1:
                    CloseEditorsBeforeRepair(APEnvironment.CFCCheckAndRepairConnections.GetObjectsWithInvalidConnections(ProjectHandle));
                    bAdditionalInfoMessageNeeded = !APEnvironment.CFCCheckAndRepairConnections.TryRepairInvalidConnections(ProjectHandle, out numberOfRepairedConnections);
                    break;
                default:
                    _duringRepairMiswiredPins = false;
                    return;
            }

            if (numberOfRepairedConnections > 0)
            {
                string stRepairedConnections = string.Format(Strings.PromptRepairMiswiredConnections_Result_0, numberOfRepairedConnections);
                APEnvironment.MessageStorage.AddMessage(CFCMessageCategory.Singleton, new CFCMessage(Severity.Information, stRepairedConnections));
            }

            if (bAdditionalInfoMessageNeeded)
            {
                string stRepaireIncompleted = string.Format(Strings.PromptRepairMiswiredConnections_AdditionalInfo);
                APEnvironment.MessageStorage.AddMessage(CFCMessageCategory.Singleton, new CFCMessage(Severity.Information, stRepaireIncompleted));
            }

            if (numberOfRepairedConnections == 0 && !bAdditionalInfoMessageNeeded)
            {
                string stRepaireNotNeeded = string.Format(Strings.PromptRepairMiswiredConnections_Result_NoProblemFound);
                APEnvironment.MessageStorage.AddMessage(CFCMessageCategory.Singleton, new CFCMessage(Severity.Information, stRepaireNotNeeded));
            }

            _duringRepairMiswiredPins = false;
        }

        /// <summary>
        /// Each matching editor is saved before its view closes, so unsaved edits are in the object
        /// the repair reads.
        /// </summary>
        private void CloseEditorsBeforeRepair(IEnumerable<Guid> editorsToClose)
        {
            foreach (IEditorView view in APEnvironment.Engine.Frame.GetEditorViews())
            {
                if (view.Editor != null && editorsToClose.Contains(view.Editor.ObjectGuid))
                {
                    APEnvironment.Engine.EditorManager.SaveEditor(view.Editor, true);
                    APEnvironment.Engine.Frame.CloseView(view);
                }
            }
        }

        /// <summary>
        /// Public entry that raises SelectionChanged directly for other components.
        /// </summary>
        public void RaiseSelectionChanged(CFCSelectionChangedEventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        /// <summary>
        /// A focused sub-cell is replaced by its parent element, which is focused and selected, so
        /// the pin reset applies to the whole element. No focused cell cancels the operation. The
        /// refactoring mode ends after ResetPins returns.
        /// </summary>
        public void Perform(IRefactoringUpdatePinsContext context)
        {
            if (_gfxEdControl.FocusedCell != null
                && !(_gfxEdControl.FocusedCell is CFCBasicElementCell))
            {
                _gfxEdControl.FocusedCell.Parent.Focus();
                _gfxEdControl.FocusedCell.Selected = true;
            }
            else if (_gfxEdControl.FocusedCell == null)
            {
                throw new OperationCanceledException(Strings.UpdatePinsOperation_NoCellSelected);
            }

            ResetPins(context);
            _bInRefactorungUpdatePinsOperation = false;
        }

        /// <summary>
        /// For page-capable diagrams without a page selection, the first page found is selected.
        /// The refactoring mode flag is then set, so later Select calls follow items to their
        /// pages.
        /// </summary>
        public void PrepareOperation(IRefactoringUpdatePinsContext context)
        {
            if (this.ImplementationObject is ICFCSupportsPages)
            {
                if (SelectedPageIds == null || !SelectedPageIds.Any())
                {
                    foreach (ICFCItem cfcItem in ImplementationObject.Items)
                    {
                        if (cfcItem is ICFCPage)
                        {
                            // select first page in CFC
                            Select(cfcItem.Id, 0);
                            SelectedPageIds = new long[] { cfcItem.Id };
                            break;
                        }
                    }
                }
            }

            _bInRefactorungUpdatePinsOperation = true;
        }

        internal void IncurPreparedParameters()
        {
            PerformActions(_uial.IncurPreparedParametersExecutor, true, false);
        }

        internal void ClearPreparedParameters()
        {
            PerformActions(_uial.ClearPreparedParametersExecutor, true, false);
        }

        /// <summary>
        /// Switching localization changes which object is shown, so the neutral cache and the
        /// adapter's connection caches are cleared.
        /// </summary>
        public void SetLocalizedObject(IMetaObject obj, bool bLocalizationActive)
        {
            _localizedObject = obj;
            _bLocalizationActive = bLocalizationActive;
            _neutralObject = null;
            _uial.GfxEdAdapter.ClearConnectionCaches();
        }

        /// <summary>
        /// Only meaningful while localization is active; otherwise null. The neutral read object is
        /// fetched once and cached, and any failure while mapping it gives null.
        /// </summary>
        public ICFCImplementationObject GetNeutralImplementationObject()
        {
            if (_implementationObjectProvider == null || !_bLocalizationActive)
            {
                return null;
            }

            if (_neutralObject == null)
            {
                _neutralObject = APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
            }

            try
            {
                if (_neutralObject != null)
                {
                    return _implementationObjectProvider.GetCFCImplementationObject(
                        _neutralObject.Object);
                }
                else
                {
                    return null;
                }
            }
            catch
            {
            }

            return null;
        }

        public void ClearConnectionCaches()
        {
            _uial.GfxEdAdapter.ClearConnectionCaches();
        }

        /// <summary>
        /// Texts are resolved to the element owning them. The item counts as a comment when that
        /// element's type guid is the comment element's guid; a missing item or owner gives false.
        /// </summary>
        public bool IsComment(long nPositionCombined, string stText)
        {
            long nItemId;
            short nSubpos;
            PositionHelper.SplitPosition(nPositionCombined, out nItemId, out nSubpos);
            ICFCItem item = this.ImplementationObject.Find(nItemId);
            if (item == null)
            {
                return false;
            }
            if (item is ICFCText)
            {
                item = item.OwningList.Owner as ICFCItem;
            }
            if (item == null)
            {
                return false;
            }
            return TypeGuidAttribute.FromObject(item).Guid == Common.GUID_CFCCOMMENTELEMENT;
        }

        public string GetInstancePath(long nPosition)
        {
            return _uial.GetInstancePath(nPosition);
        }

        public string GetPreselectedType(long nPosition)
        {
            return _uial.GetPreselectedType(nPosition);
        }

        /// <summary>
        /// Null when the model is not a parameter object; the assertion only flags this in debug
        /// builds.
        /// </summary>
        public ICFCParameterImplementationObject ParameterImplementationObject
        {
            get
            {
                Debug.Assert(this.ImplementationObject is ICFCParameterImplementationObject);
                return (this.ImplementationObject as ICFCParameterImplementationObject);
            }
        }

        public bool CanUseAttributedMemberAsInput
        {
            get
            {
                return Can(_uial.UseDefinedStructureValueExecutor);
            }
        }

        public void UseAttributedMemberAsInput()
        {
            PerformActions(_uial.UseDefinedStructureValueExecutor, true, true);
        }

        public bool IsUseAttributedMemberAsInput
        {
            get
            {
                return Is(_uial.UseDefinedStructureValueExecutor);
            }
        }

        public bool CanSetStartOfFeedback
        {
            get
            {
                return Can(_uial.SetStartFeedbackExecutor);
            }
        }

        public bool EnableThemes
        {
            get
            {
                return _enableThemes;
            }
            // Setting the value immediately reapplies the theme colors.
            set
            {
                _enableThemes = value;

                UpdateColorsToTheme();
            }
        }

        /// <summary>
        /// After marking the start of feedback, the execution-order overlay is switched on and the
        /// editor repainted.
        /// </summary>
        internal void SetSartOfFeedback()
        {
            PerformActions(_uial.SetStartFeedbackExecutor, true, true);
            ShowExecutionOrderOverlay = true;
            this.Refresh();
        }

        /// <summary>
        /// A missing theme falls back to defaults: black rubber band, white background brush, blue
        /// and black monitoring pens of width 3, and black pins and connections. The pin brush
        /// copies the pen color so filled and outlined parts match. The control back colors change
        /// only when the theme defines a page background.
        /// </summary>
        internal void UpdateColorsToTheme()
        {
            IThemeCFCGeneralColors theme = ThemeHelper.GetEditorTheme(this);

            Color? backColor = theme?.PageBackground;
            if (backColor.HasValue)
            {
                this.BackColor = backColor.Value;
            }

            if (backColor.HasValue)
            {
                _gfxEdControl.BackColor = backColor.Value;
            }

            _gfxEdControl.CustomRubberBandPen = new Pen(theme?.RubberBand ?? Color.Black);
            _gfxEdControl.CustomBackGroundBrush = new SolidBrush(theme?.PageBackground ?? Color.White);

            if (_uial.GfxEdAdapter != null)
            {
                _uial.GfxEdAdapter.CstPaintColorItems.PenCommonMonitoringBoolTrue = new Pen(theme?.CFCMonitoringBoolTrue ?? Color.Blue, 3);
                _uial.GfxEdAdapter.CstPaintColorItems.PenCommonMonitoringBoolFalse = new Pen(theme?.CFCMonitoringBoolFalse ?? Color.Black, 3);

                _uial.GfxEdAdapter.CstPaintColorItems.PenCommonDefaultPinsAndConnections = new Pen(theme?.ConnectionsAndPins ?? Color.Black);
                _uial.GfxEdAdapter.CstPaintColorItems.BrushCommonDefaultPinsAndConnections = new SolidBrush(_uial.GfxEdAdapter.CstPaintColorItems.PenCommonDefaultPinsAndConnections.Color);
            }

            if (_uial.PageSelectionAdapter != null)
            {
                _uial.PageSelectionAdapter.ListView.BackColor = theme?.PageBackground ?? Color.White;
            }

        }

        /// <summary>
        /// Only applies to models with space-optimization information. Unoptimized elements defer
        /// the routing refresh to the next timer tick instead of doing it during load.
        /// </summary>
        internal void MaybeUpdateRoutingForSpaceoptimizedItems()
        {
            if (ImplementationObject is ICFCRoutingImplementationObject2 richObject)
            {
                if (!richObject.AreElementsSpaceOptimized)
                {
                    _delayedRefreshGfxAdapterForSpaceOptimizedItems = true;
                    return;
                }

                AreEditorElementsSpaceOptimized = true;
            }
        }

        /// <summary>
        /// Offline and modifiable with no compare view open: marks optimized, clears all routing
        /// paths, reloads and reports once. With a compare view open or online, paths are only
        /// cleared and reloaded, without marking or reporting. In any other case nothing happens.
        /// </summary>
        internal void UpdateRoutingForSpaceoptimizedItems()
        {
            bool bProjectCompareOpened = IsProjectCompareViewOpen();
            if (!bProjectCompareOpened && AttemptToModify())
            {
                AreEditorElementsSpaceOptimized = true;
                int routingConnectionsCount = RoutingImplementationObject.RoutingPaths.Count;
                if (routingConnectionsCount > 0)
                {
                    RoutingImplementationObject.RoutingPaths.Clear();
                    _uial?.GfxEdAdapter?.Reload();

                    MaybeReportRoutingUpdated();
                }
            }
            else if (bProjectCompareOpened || OnlineState.OnlineApplication != Guid.Empty)
            {
                int routingConnectionsCount = RoutingImplementationObject.RoutingPaths.Count;
                if (routingConnectionsCount > 0)
                {
                    RoutingImplementationObject.RoutingPaths.Clear();
                    _uial?.GfxEdAdapter?.Reload();
                }
            }
        }

        /// <summary>
        /// Any open diff view counts, whichever objects it compares.
        /// </summary>
        private bool IsProjectCompareViewOpen()
        {
            foreach (var view in APEnvironment.Engine.Frame.GetViews())
            {
                if (view is IDiffView)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The message is added only when no CFC message with the same text exists, so repeated
        /// refreshes report once.
        /// </summary>
        private void MaybeReportRoutingUpdated()
        {
            IMessage[] messages = APEnvironment.MessageStorage.GetMessages(CFCMessageCategory.Singleton);
            string newMessageText = Strings.InfoRoutingPathsRenewed;
            bool bMessageAlreadyExist = false;

            foreach (IMessage message in messages)
            {
                if (message.Text == newMessageText)
                {
                    bMessageAlreadyExist = true;
                    break;
                }
            }

            if (!bMessageAlreadyExist)
            {
                APEnvironment.MessageStorage.AddMessage(CFCMessageCategory.Singleton, new CFCMessage(Severity.Information, newMessageText));
            }
        }

        /// <summary>
        /// Only six item types have a toolbox item here; every other type returns null.
        /// </summary>
        public IToolBoxItem GetToolBoxItemForType(ItemType itemType)
        {
            switch (itemType)
            {
                case ItemType.OutputConnector:
                    return CFCEditor.s_outputToolBoxItem;
                case ItemType.InputConnector:
                    return CFCEditor.s_inputToolBoxItem;
                case ItemType.Jump:
                    return CFCEditor.s_jumpToolBoxItem;
                case ItemType.Return:
                    return CFCEditor.s_returnToolBoxItem;
                case ItemType.Box:
                    return CFCEditor.s_boxToolBoxItem;
                case ItemType.BoxWithEnEno:
                    return CFCEditor.s_boxEnEnoToolBoxItem;
            }

            return null;
        }

        /// <summary>
        /// Width defaults to three grid steps; non-empty text replaces it with the measured text
        /// width, even when that is smaller. Connectors, jumps and returns are one grid step high,
        /// boxes three. Labels and other types get 0 by 0. Example: GridSize 10 and text measuring
        /// 25 gives a 25 by 30 box.
        /// </summary>
        public Size GetPreviewSizeForItem(ItemType itemType, string itemText)
        {
            if (_uial?.GfxEdAdapter != null)
            {
                int nGridSize = _uial.GfxEdAdapter.GridSize;
                int nWidth = 3 * nGridSize;

                if (itemText != String.Empty)
                {
                    using (Graphics graphic = this.Control.CreateGraphics())
                    {
                        nWidth = graphic.MeasureString(itemText, this.Font).ToSize().Width;
                    }
                }

                switch (itemType)
                {
                    //Label
                    case ItemType.Label:
                        break;

                    //Text
                    case ItemType.InputConnector:
                    case ItemType.OutputConnector:
                    case ItemType.Jump:
                    case ItemType.Return:
                        return new Size(nWidth, nGridSize);

                    //Function as box
                    case ItemType.Box:
                    case ItemType.BoxWithEnEno:
                        return new Size(nWidth, 3 * nGridSize);
                }
            }

            return new Size(0, 0);
        }

        /// <summary>
        /// The adapter is reloaded first, so the returned colors reflect the current theme.
        /// </summary>
        public PaintColorItems GetColors()
        {
            _uial?.GfxEdAdapter?.Reload();
            return _uial?.GfxEdAdapter?.CstPaintColorItems;
        }

        /// <summary>
        /// Reloads the adapter and marks the advise dialog as already shown, so validation through
        /// the returned model does not prompt.
        /// </summary>
        public ICFCViewModel GetViewModel()
        {
            _uial?.GfxEdAdapter?.Reload();

            if (_uial?.GfxEdAdapter != null)
            {
                _uial.GfxEdAdapter._bAdviseUserDialogShownDuringValidate = true;
            }

            return _uial?.GfxEdAdapter;
        }

        public CFCGfxEdControl GetEdControl()
        {
            _uial?.GfxEdAdapter?.Reload();
            _uial?.GfxEdAdapter?.RefreshThemedDrawingItems();
            return _uial?.GfxEdAdapter?.Control;
        }

        public void MoveInputOrOutputOfComplexElement(
            long elementId,
            long movedElementId,
            long targetElementId,
            bool addAtLastInput,
            bool addAtLastOutput,
            out long targetIDAfterInsert)
        {
            // Stays -1 when there is no adapter to do the move.
            targetIDAfterInsert = -1;

            _uial?.GfxEdAdapter?.MoveInputOrOutputOfComplexElement(
                elementId,
                movedElementId,
                targetElementId,
                addAtLastInput,
                addAtLastOutput,
                out targetIDAfterInsert);
        }

        public ICFCText GetTextForPin(ICFCPin pin)
        {
            return Common.GetTextForPin(pin);
        }

        public void ReloadPageSelectionAdapter()
        {
            _uial?.PageSelectionAdapter?.Reload();
        }

        /// <summary>
        /// Page defaults exist only for page-oriented editors; otherwise all three are 0 and false
        /// is returned.
        /// </summary>
        public bool GetPageDefaults(out int defaultHeight, out int defaultWidth, out int defaultMargin)
        {
            if (_uial?.PageSelectionAdapter == null)
            {
                defaultHeight = 0;
                defaultWidth = 0;
                defaultMargin = 0;
                return false;
            }
            defaultHeight = OptionsHelper.DefaultPageHeight;
            defaultWidth = OptionsHelper.DefaultPageWidth;
            defaultMargin = OptionsHelper.DefaultMarginWidth;
            return true;
        }

        public void CmdInsertItemByCommand(ItemType itemType)
        {
            this.InsertItemByCommand(itemType);
        }

        public void CmdLaunchInputAssistantFromCommand(bool withEnENo)
        {
            LaunchInputAssistantFromCommand(withEnENo);
        }

        /// <summary>
        /// Negates only when allowed and reports whether it ran.
        /// </summary>
        public bool CmdNegate()
        {
            if (this.CanNegate)
            {
                this.Negate();
                return true;
            }

            return false;
        }

        public bool CmdResetPins()
        {
            if (this.CanResetPins)
            {
                this.ResetPins(null);
                return true;
            }

            return false;

        }

        /// <summary>
        /// An empty selection anchors at the given mouse grid position; otherwise the given ids
        /// replace the current selection before everything below is selected.
        /// </summary>
        public void CmdSelectEverythingBelow(Point mousePositionInGrid, long[] selection)
        {
            if (selection.Length == 0)
            {
                if (_uial?.GfxEdAdapter != null)
                {
                    _uial.GfxEdAdapter.MousePositionOnUp = mousePositionInGrid;
                }
            }
            else
            {
                _uial.GfxEdAdapter.Select(selection, false);
            }

            SelectEverythingBelowCommand();
        }

        public void OnTextCellTextChanged(object sender, GfxCellTextChangedEventArgs e)
        {
            _uial?.GfxEdAdapter?.OnTextCellTextChanged(sender, e);
        }

        public void TextCellTextChangedHandleInput(ICFCElement element, Rectangle oldBounds, ref string stExpressionForAutoDeclare, ref string stPreselectedType)
        {
            _uial?.GfxEdAdapter?.TextCellTextChangedHandleInput(element, oldBounds, ref stExpressionForAutoDeclare, ref stPreselectedType);
        }

        #endregion

        #region IHasToolBoxItems

        //static instances of CFCToolBoxItem used for TB synchronization and cloneing of TB items
        private static IToolBoxItem s_pointerToolBoxItem = new CFCPointerToolBoxItem();
        private static IToolBoxItem s_controlpointPointerToolBoxItem = new CFCControlpointPointerToolBoxItem();
        /// <summary>
        /// The page item only appears in the page-oriented toolbox list built by Initialize.
        /// </summary>
        private static IToolBoxItem s_pageToolBoxItem = new CFCPageToolBoxItem();
        private static IToolBoxItem s_inputToolBoxItem = new CFCInputToolBoxItem();
        private static IToolBoxItem s_outputToolBoxItem = new CFCOutputToolBoxItem();
        private static IToolBoxItem s_boxToolBoxItem = new CFCBoxToolBoxItem();
        private static IToolBoxItem s_boxEnEnoToolBoxItem = new CFCBoxToolBoxEnEnoItem();
        private static IToolBoxItem s_jumpToolBoxItem = new CFCJumpToolBoxItem();
        private static IToolBoxItem s_labelToolBoxItem = new CFCLabelToolBoxItem();
        private static IToolBoxItem s_returnToolBoxItem = new CFCReturnToolBoxItem();
        private static IToolBoxItem s_composerToolBoxItem = new CFCComposerToolBoxItem();
        private static IToolBoxItem s_selectorToolBoxItem = new CFCSelectorToolBoxItem();
        private static IToolBoxItem s_commentToolBoxItem = new CFCCommentToolBoxItem();
        private static IToolBoxItem s_sourceConnectionMarkToolBoxItem = new CFCSourceConnectionMarkToolBoxItem();
        private static IToolBoxItem s_sinkConnectionMarkToolBoxItem = new CFCSinkConnectionMarkToolBoxItem();
        private static IToolBoxItem s_inputPinToolBoxItem = new CFCInputPinToolBoxItem();
        private static IToolBoxItem s_outputPinToolBoxItem = new CFCOutputPinToolBoxItem();

        #endregion
    }
}
