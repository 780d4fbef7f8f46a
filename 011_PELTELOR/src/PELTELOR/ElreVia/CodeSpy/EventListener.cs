/*
 * Relays project, compile, signature and library events to the code spy view that is currently
 * open. Handlers registered in OnAllSystemInstancesAvailable either forward an event at once or
 * store it in batch lists and flags. Application.Idle then delivers the batches, no more than once
 * per five-second window and never while a lengthy operation runs. The listener is looked up again
 * on each delivery, so changes made while no CodeSpyView is open are dropped. The expansion state
 * and preserved data of the last closed view are kept and handed to the next view through
 * OnViewCreated.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CodeSpy.EventHandlerContexts;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.CodeSpy.Common;

namespace PELTELOR.ElreVia.CodeSpy
{
    [SystemInterface("_3S.ElreVia.CodeSpy.EventListener")]
    [TypeGuid("{BAEC42E1-978D-4218-9F18-58EE4BC1732B}")]
    public class EventListener : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Equals DateTime.MinValue, so the first idle check after startup always passes the
        /// interval test.
        /// </summary>
        private static readonly DateTime ORIGIN = new DateTime(1, 1, 1, 0, 0, 0);

        /// <summary>
        /// Earliest moment the next batched idle update may run; IsUpdateIntervalElapsed moves it
        /// forward.
        /// </summary>
        private DateTime _dtNextAllowedUpdate = ORIGIN;
        private int      _nSuppressUpdateTimespanInSeconds = 5;

        /// <summary>
        /// Becomes true when the lazy library load finishes and false when the primary project
        /// closes; gates tree-table display and complete updates.
        /// </summary>
        private bool _bUpdatePossible;
        internal bool UpdatePossible
        {
            get { return this._bUpdatePossible; }
        }

        /// <summary>
        /// Set by the lazy-load event and consumed by the next idle pass, which then also sends a
        /// complete update.
        /// </summary>
        private bool _bLazyLoadFinished;

        /// <summary>
        /// Set by nearly every handler; it is cleared only in the idle branch that handles a
        /// finished lazy load, so otherwise idle passes keep running once per interval.
        /// </summary>
        private bool _bUpdateRequested;
        /// <summary>
        /// True from OnProjectLoading until OnProjectLoadFinished; signature inserts during that
        /// time are ignored.
        /// </summary>
        private bool _bProjectLoadStarted;
        /// <summary>
        /// Limits the ViewClosed subscription to the first project-load-finished event, even if the
        /// frame was null then.
        /// </summary>
        private bool _bFrameEventHandlerRegistered;

        /// <summary>
        /// Saved when a CodeSpyView closes and applied to the next view created, so its tree
        /// expansion survives a close and reopen.
        /// </summary>
        private ExpandedNode[] _expansionStateOfLastClosedView;
        private PreservableData      _preservableDataOfLastClosedController;

        /// <summary>
        /// Inserts are not itemised: a single flag triggers one complete update.
        /// </summary>
        private bool   _bSignatureInserted;
        /// <summary>
        /// These batch lists collect changes between idle passes and are replaced with new lists
        /// after each delivery.
        /// </summary>
        private List<ISignature> _signatureChangedContext = new List<ISignature>();
        private List<CompiledPOUChangedContext> _cpouChangedContext = new List<CompiledPOUChangedContext>();
        private List<ISignature> _signatureDeletedContext = new List<ISignature>();

        /// <summary>
        /// Must run before any events can reach this class, because every handler, including the
        /// idle tick, is attached here.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.ObjectMgr.ProjectLoading     += this.OnProjectLoading;
            APEnvironment.ObjectMgr.ProjectClosing     += this.OnProjectClosing;
            APEnvironment.ObjectMgr.ProjectLoadFinished+= this.OnProjectLoadFinished;
            APEnvironment.Engine.UIReady               += this.OnEngineUIReady;
            APEnvironment.LMServiceProvider.CompileService.AfterCompile   += this.OnAfterCompile;
            APEnvironment.LMServiceProvider.CompileService.CodeChanged    += this.OnCodeChanged;
            APEnvironment.LMServiceProvider.PreCompileService.SignatureChanged  += this.OnSignatureChanged;
            APEnvironment.LMServiceProvider.PreCompileService.SignatureDeleted  += this.OnSignatureDeleted;
            APEnvironment.LMServiceProvider.PreCompileService.SignatureInserted += this.OnSignatureInserted;
            APEnvironment.LMServiceProvider.PreCompileService.CompiledPOUChanged+= this.OnCompiledPOUChanged;

            APEnvironment.LMServiceProvider.LanguageModelProviderService.AfterLazyLibraryLoad += this.OnLazyLoadFinished;

            Application.Idle += this.OnApplicationIdle;
        }

        /// <summary>
        /// Restores the saved expansion state if there is one and returns the saved controller
        /// data, which is null until some CodeSpyView has closed.
        /// </summary>
        internal PreservableData OnViewCreated(CodeSpyView view)
        {
            if(this._expansionStateOfLastClosedView != null)
            {
                view.SetExpansionState(this._expansionStateOfLastClosedView);
            }
            return this._preservableDataOfLastClosedController;
        }

        /// <summary>
        /// Library installation events are subscribed only once the UI is ready.
        /// </summary>
        void OnEngineUIReady()
        {
            APEnvironment.ManagedLibraryMgr.Installed += OnLibraryInstalled;
        }

        /// <summary>
        /// Only CodeSpyView closures are recorded; other views leave the saved state unchanged.
        /// </summary>
        void OnViewClosed(object sender, ViewEventArgs e)
        {
            CodeSpyView view = e.View as CodeSpyView;
            if(view != null)
            {
                this._expansionStateOfLastClosedView = view.DetermineExpansionState();
                this._preservableDataOfLastClosedController = view.PreservableData;
            }
        }

        /// <summary>
        /// Uses a strict comparison. With the next allowed time at 10:00:00, a request at 10:00:01
        /// returns true and moves it to 10:00:06; a request at 10:00:04 or exactly 10:00:06 returns
        /// false, and one at 10:00:07 passes.
        /// </summary>
        bool IsUpdateIntervalElapsed(DateTime dtUpdateRequest)
        {
            if(dtUpdateRequest > this._dtNextAllowedUpdate)
            {
                this._dtNextAllowedUpdate = dtUpdateRequest.AddSeconds(this._nSuppressUpdateTimespanInSeconds);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the listener of the first CodeSpyView found in the frame's views, or null when
        /// there is no frame, no view list or no such view; every caller checks for null.
        /// </summary>
        internal ICodeSpyEventListener EventListenerInstance
        {
            get
            {
                IView[] views;

                if(APEnvironment.Engine.Frame != null)
                {
                    if((views = APEnvironment.Engine.Frame.GetViews()) != null)
                    {
                        foreach(IView view in views)
                        {
                            CodeSpyView controllerView = view as CodeSpyView;
                            if(controllerView!=null)
                            {
                                return controllerView.EventListener;
                            }
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Shows the tree only once the lazy load has made updates possible.
        /// </summary>
        void OnLibraryInstalled(object sender, EventArgs e) 
        { 
            if(this._bUpdatePossible)
            {
                ICodeSpyEventListener eventListener = this.EventListenerInstance;
                if(eventListener != null)
                {
                    eventListener.TreeTableVisible(true);
                }
            }
        }

        void OnLibraryItemChanged(object sender, LibManItemEventArgs e) 
        { 
            if(this._bUpdatePossible)
            {
                ICodeSpyEventListener eventListener = this.EventListenerInstance;
                if(eventListener != null)
                {
                    eventListener.TreeTableVisible(true);
                }
            }
        }

        /// <summary>
        /// Queued, not forwarded: the new signature reaches the view in the next throttled idle
        /// pass.
        /// </summary>
        internal void OnSignatureChanged(object sender, SignatureChangedEventArgs e)
        {
            this._signatureChangedContext.Add(e.NewSignature);
            this._bUpdateRequested = true;
        }

        void OnSignatureDeleted(object sender, SignatureChangedEventArgs e)
        {
            this._signatureDeletedContext.Add(e.OldSignature);
            this._bUpdateRequested = true;
        }

        /// <summary>
        /// Null signatures and inserts during project load are ignored.
        /// </summary>
        void OnSignatureInserted(object sender, SignatureChangedEventArgs e)
        {
            if(e.NewSignature != null && !this._bProjectLoadStarted)
            {
                this._bSignatureInserted= true;
                this._bUpdateRequested = true;
            }
        }

        void OnCompiledPOUChanged(object sender, CompiledPOUChangedEventArgs e)
        {
            this._cpouChangedContext.Add(new CompiledPOUChangedContext(e.OldCompiledPOU, e.NewCompiledPOU));
            this._bUpdateRequested = true;
        }

        /// <summary>
        /// Compile results are forwarded at once, bypassing the throttle, and also request an idle
        /// pass.
        /// </summary>
        void OnAfterCompile(object sender, CompileEventArgs e)
        {
            ICodeSpyEventListener eventListener = this.EventListenerInstance;
            if(eventListener != null)
            {
                eventListener.OnAfterCompile(e.ApplicationGuid);
            }
            this._bUpdateRequested = true;
        }

        /// <summary>
        /// Compilation counts as necessary only for a CodeChangeEventArgs whose CompileContext is
        /// null; any other argument type reports false.
        /// </summary>
        void OnCodeChanged(object sender, CompileEventArgs e)
        {
            bool bCompilationNecessary = false;
            CodeChangeEventArgs codeChangeEventArgs = e as CodeChangeEventArgs;
            if(codeChangeEventArgs != null)
            {
                bCompilationNecessary = codeChangeEventArgs.CompileContext == null;
            }
            ICodeSpyEventListener eventListener = this.EventListenerInstance;
            if(eventListener != null)
            {
                eventListener.OnCodeChanged(e.ApplicationGuid, bCompilationNecessary);
            }
            this._bUpdateRequested = true;
        }

        /// <summary>
        /// Ends the loading phase and subscribes to view closing once. For the primary project it
        /// attaches to item events on every library manager object; OnProjectClosing detaches the
        /// same handlers.
        /// </summary>
        void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            this._bProjectLoadStarted = false;
            this._bUpdateRequested = true;
            if(!this._bFrameEventHandlerRegistered)
            {
                if(APEnvironment.Engine.Frame != null)
                {
                    APEnvironment.Engine.Frame.ViewClosed += this.OnViewClosed;
                }
                this._bFrameEventHandlerRegistered = true;
            }
            if(APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                if(APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
                {
                    Guid[] allObjects = APEnvironment.ObjectMgr.GetAllObjects(e.ProjectHandle);
                    foreach(Guid guid in allObjects)
                    {
                        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guid);
                        // The object type is checked on the meta stub, so only library manager
                        // objects are loaded for reading.
                        if(typeof(ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            ILibManObject libMan40 = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, guid).Object;
                            libMan40.ItemAdded  += this.OnLibraryItemChanged;
                            libMan40.ItemChanged+= this.OnLibraryItemChanged;
                            libMan40.ItemContentChanged += this.OnLibraryItemChanged;
                            libMan40.ItemRemoved+= this.OnLibraryItemChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Enables updates and shows the tree at once; the idle pass then sends OnLazyLoadFinished
        /// plus a complete update.
        /// </summary>
        void OnLazyLoadFinished(object sender, EventArgs e)
        {
            this._bLazyLoadFinished = true;
            this._bUpdatePossible = true;
            this._bUpdateRequested = true;
            ICodeSpyEventListener eventListener = this.EventListenerInstance;
            if(eventListener != null)
            {
                eventListener.TreeTableVisible(true);
            }
        }


        /// <summary>
        /// Delivery runs in a fixed order: deleted, changed, compiled POUs, inserts, then either
        /// lazy-load completion or a tree refresh.
        /// </summary>
        void OnApplicationIdle(object sender, EventArgs e)
        {
            if(this._bUpdateRequested)
            {
                // Returns without clearing the request, so a later idle event retries.
                if(APEnvironment.Engine.LengthyOperationIsActive)
                {
                    return;
                }
                // Passing this check uses up the window even if no batch is waiting.
                if(IsUpdateIntervalElapsed(DateTime.Now))
                {
                    if(this._signatureDeletedContext.Count > 0)
                    {
                        ICodeSpyEventListener eventListener = this.EventListenerInstance;
                        if(eventListener != null)
                        {
                            eventListener.OnSignatureDeleted(this._signatureDeletedContext);
                        }
                        // A new list is assigned instead of clearing the old one, so the list
                        // already handed to the listener gets no later additions. The batch is
                        // discarded even when no view is open.
                        this._signatureDeletedContext = new List<ISignature>();
                    }
                    if(this._signatureChangedContext.Count > 0)
                    {
                        ICodeSpyEventListener eventListener = this.EventListenerInstance;
                        if(eventListener != null)
                        {
                            eventListener.OnSignatureChanged(this._signatureChangedContext);
                        }
                        this._signatureChangedContext = new List<ISignature>();
                    }
                    if(this._cpouChangedContext.Count > 0)
                    {
                        ICodeSpyEventListener eventListener = this.EventListenerInstance;
                        if(eventListener != null)
                        {
                            eventListener.OnCompiledPOUChanged(this._cpouChangedContext);
                        }
                        this._cpouChangedContext = new List<CompiledPOUChangedContext>();
                    }
                    // While updates are not possible the flag stays set, so the complete update
                    // waits for a later pass.
                    if(this._bSignatureInserted && this._bUpdatePossible)
                    {
                        ICodeSpyEventListener eventListener = this.EventListenerInstance;
                        if(eventListener != null)
                        {
                            eventListener.OnCompleteUpdateNecessary();
                        }
                        this._bSignatureInserted = false;
                    }
                    // This branch is the only place where the update request is cleared.
                    if(this._bLazyLoadFinished)
                    {
                        this._bUpdateRequested = false;
                        this._bLazyLoadFinished = false;
                        ICodeSpyEventListener eventListener = this.EventListenerInstance;
                        if(eventListener != null)
                        {
                            eventListener.OnLazyLoadFinished();
                            //If CodeSpyView was added later on but showed loading
                            //indicator earlier because this throttling mechanism
                            //we must make sure that an update is executed.
                            eventListener.OnCompleteUpdateNecessary();
                        }
                    }
                    else if(this._bUpdatePossible)
                    {
                        ICodeSpyEventListener eventListener = this.EventListenerInstance;
                        if(eventListener != null)
                        {
                            eventListener.TreeTableVisible(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the tree and shows the loading indicator in any open view, then marks the load as
        /// started so inserts are ignored until it finishes.
        /// </summary>
        void OnProjectLoading(object sender, EventArgs e)
        {
            ICodeSpyEventListener eventListener = this.EventListenerInstance;
            if(eventListener != null)
            {
                eventListener.TreeTableVisible(false);
                eventListener.LoadingIndicatorVisible(true);
            }
            if(!this._bProjectLoadStarted)
            {
                this._bProjectLoadStarted = true;
                if(eventListener != null)
                {
                    eventListener.TreeTableVisible(false);
                }
            }
        }

        /// <summary>
        /// Every closing project is reported to the view. Only the primary project disables
        /// updates, hides the tree and the loading indicator, and detaches the library handlers.
        /// </summary>
        void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            ICodeSpyEventListener eventListener = this.EventListenerInstance;
            if(eventListener != null)
            {
                eventListener.OnProjectClosing(e.ProjectHandle);
            }
            if(APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                if(APEnvironment.Engine.Projects.PrimaryProject.Handle == e.ProjectHandle)
                {
                    this._bUpdatePossible = false;
                    // Requests one more idle pass; with updates disabled it only flushes the
                    // pending batches.
                    this._bUpdateRequested = true;
                    eventListener = this.EventListenerInstance;
                    if(eventListener != null)
                    {
                        eventListener.TreeTableVisible(false);
                        eventListener.LoadingIndicatorVisible(false);
                    }
                    Guid[]  allObjects = APEnvironment.ObjectMgr.GetAllObjects(e.ProjectHandle);
                    foreach(Guid guid in allObjects)
                    {
                        IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guid);
                        if(typeof(ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            ILibManObject libMan40 = (ILibManObject)APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, guid).Object;
                            libMan40.ItemAdded  -= this.OnLibraryItemChanged;
                            libMan40.ItemChanged-= this.OnLibraryItemChanged;
                            libMan40.ItemContentChanged -= this.OnLibraryItemChanged;
                            libMan40.ItemRemoved-= this.OnLibraryItemChanged;
                        }
                    }
                }
            }
        }
    }
}
