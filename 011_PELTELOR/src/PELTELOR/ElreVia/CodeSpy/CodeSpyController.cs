/*
 * Builds a browsable tree of the language model (compiled application sets, downloaded reference
 * contexts, loaded compile-info files and precompile sets) and keeps the opened detail views
 * consistent with it. Compile and online-change callbacks walk PreservableData.OpenedViews and
 * repopulate, re-caption or close the views that match. RefillLMBrowser rebuilds the whole table
 * model, but only once LazyLoadFinished is set. User actions open views through the engine frame
 * and add them to OpenedViews so that later events and DisposeView can find them. The selection
 * and search fields link menu enabling, comparison and the find dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CodeSpy;
using PELTELOR.ElreVia.CodeSpy.Common;
using PELTELOR.ElreVia.CodeSpy.Nodes;
using PELTELOR.ElreVia.CodeSpy.Compare;
using PELTELOR.ElreVia.CodeSpy.FindSignature;
using PELTELOR.ElreVia.CodeSpy.SortedSignatures;
using PELTELOR.ElreVia.CodeSpy.Callstack;
using PELTELOR.ElreVia.CodeSpy.DetailViews;
using PELTELOR.ElreVia.CodeSpy.DetailViews.Signature;
using PELTELOR.ElreVia.CodeSpy.CrossReferences;
using PELTELOR.ElreVia.CodeSpy.EventHandlerContexts;

namespace PELTELOR.ElreVia.CodeSpy
{
   /// <summary>
   /// Interface between CodeSpy EventListener and UI
   /// </summary>
   public sealed partial class CodeSpyController : ICodeSpyViewListener, IDetailsViewPopulator, ICodeSpyEventListener
   {
      /// <summary>
      /// Constructor for a new code spy
      /// </summary>
      /// <param name="codeSpyModelListener">listener to model</param>
      /// <param name="preservableData">data which shall persist</param>
      internal CodeSpyController( ICodeSpyModelListener codeSpyModelListener, PreservableData preservableData )
      {
         // The listener is stored first because RefillLMBrowser, which may run further down, ends
         // by handing the rebuilt table model to it.
         _codeSpyModelListener = codeSpyModelListener;
         _searchStartNodes = new List<ILanguageModelNode>();
         // A null argument gets a fresh PreservableData, so the rest of the class reads
         // _preservableData without null checks. A passed instance is used as is, so its
         // OpenedViews and LoadedCompiledApplicationSets lists carry over into this controller.
         _preservableData = ( null == preservableData ) ? new PreservableData() : preservableData;

         // If the system EventListener already reports that updates are possible, lazy loading
         // counts as finished and the tree is filled at once. Otherwise the tree stays empty until
         // OnLazyLoadFinished arrives.
         EventListener eventListener = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<EventListener>();
         if (( null != eventListener ) && ( true == eventListener.UpdatePossible ))
         {
            // UpdatePossible is known to be true here, so this sets LazyLoadFinished to true,
            // which is what lets RefillLMBrowser pass its gate on the next line.
            _preservableData.LazyLoadFinished = eventListener.UpdatePossible;
            RefillLMBrowser();
         }

         // Both branches hide the loading indicator. Only the tree/table visibility depends on
         // whether lazy loading is finished.
         if (( null != _preservableData ) && 
              ( true == _preservableData.LazyLoadFinished ))
         {
            _codeSpyModelListener.SetVisible( EEditorPosition.TreeTableView, true );
            _codeSpyModelListener.SetVisible( EEditorPosition.LoadingIndicator, false );
         }
         else
         {
            _codeSpyModelListener.SetVisible( EEditorPosition.TreeTableView, false );
            _codeSpyModelListener.SetVisible( EEditorPosition.LoadingIndicator, false );
         }
      }


      #region ICodeSpyEventListener implementation

      /// <summary>
      /// Complete update necessary
      /// </summary>
      public void OnCompleteUpdateNecessary()
      {
         // This does nothing while LazyLoadFinished is false, because RefillLMBrowser checks that
         // flag itself.
         RefillLMBrowser();
      }

      /// <summary>
      /// Project closing
      /// </summary>
      /// <param name="iProjectHandle">handle of the closing project</param>
      public void OnProjectClosing( int iProjectHandle )
      {
         // Only closing the primary project resets the browser. Closing a project with any other
         // handle leaves the tree and the views untouched.
         if (( null != APEnvironment.Engine.Projects.PrimaryProject) && 
             ( iProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle ))
         {
                        // refresh the browser 
            _tableModelLanguageModel = new LanguageModelTableModel( this );

                        // refresh the model
            _codeSpyModelListener.SetTableModel( _tableModelLanguageModel );

                        // close all remaining views
            foreach (IView view in _preservableData.OpenedViews)
            {
               // Each tracked view is closed inside the loop, but the list is cleared only after
               // it, because changing OpenedViews during the foreach would make the enumerator
               // throw.
               APEnvironment.Engine.Frame.CloseView( view );
            }
            // Clearing the loaded compile-info sets and resetting LazyLoadFinished makes every
            // later RefillLMBrowser a no-op until OnLazyLoadFinished sets the flag again.
            _preservableData.OpenedViews.Clear();
            _preservableData.LoadedCompiledApplicationSets.Clear();
            _preservableData.LazyLoadFinished = false;
            _codeSpyModelListener.SetVisible( EEditorPosition.TreeTableView, false );
            _codeSpyModelListener.SetVisible( EEditorPosition.LoadingIndicator, false );
         }
      }

      /// <summary>
      /// Update after compilation has finished
      /// </summary>
      /// <param name="gdApplication">GUID of compiled application</param>
      public void OnAfterCompile( Guid gdApplication )
      {
         // refresh the browser
         RefillLMBrowser();

         // update type info in views
         List<IView> viewsToClose = new List<IView>();
         // The freshly compiled set is fetched once for all views. If it is null, every matching
         // view ends up in viewsToClose, because newSign below is then null.
         ILMCompiledApplicationSet lmcomcon = APEnvironment.LMServiceProvider.CompileService.GetCompiledApplicationSet( gdApplication );
         // Views to close are only collected in this loop. The second loop closes them and removes
         // them, since removing from OpenedViews while enumerating it would throw.
         foreach (IView view in _preservableData.OpenedViews)
         {
            ISignatureDetailsView sigView = view as ISignatureDetailsView;
            if (null != sigView)
            {
               SignatureNode lmnOpenSign = null;
               // Only signature views that represent this application and whose node lies in the
               // compiled application set branch are touched. Signature views in precompiled sets
               // or loaded files are left as they are.
               if (( true == sigView.Represents( gdApplication, out lmnOpenSign ) ) &&
                   ( ELMPouSetsType.CompiledApplicationSet == lmnOpenSign.KindOf ))
               {
                  ISignature normSign = lmnOpenSign.Signature;
                  // The open signature is looked up by Id in the new compile result. It is kept
                  // only if the signature with that Id still has the same OrgName, ignoring case.
                  // Example: a view showing "MotorFb" with Id 12 is repopulated if Id 12 is now
                  // "motorfb", but is closed if Id 12 is now "PumpFb".
                  ISignature newSign = ( null != lmcomcon ) ? lmcomcon.GetSignatureById( normSign.Id ) : null;
                  if (( null != newSign ) && 
                         ( normSign.OrgName.Equals( newSign.OrgName, StringComparison.InvariantCultureIgnoreCase ) ))
                  {
                     // The node gets the new signature before Populate, so the view shows the new
                     // data. Resetting the caption afterwards also drops any "*" or "†" hint that
                     // OnSignatureChanged or OnSignatureDeleted added.
                     lmnOpenSign.Signature = newSign;
                     Populate( lmnOpenSign, sigView );
                     sigView.SetCaptionAndDescription( lmnOpenSign.DisplayName, lmnOpenSign.CompletePath );
                  }
                  else
                  {
                     viewsToClose.Add( view );
                  }
               }
            }
         }
         // Closing and removal happen together here, outside the enumeration of OpenedViews.
         foreach (IView closeView in viewsToClose)
         {
            APEnvironment.Engine.Frame.CloseView( closeView );
            _preservableData.OpenedViews.Remove(closeView);
         }
      }

      /// <summary>
      /// Signature of is compiled code has changed
      /// </summary>
      /// <param name="gdApplication">The affected application</param>
      /// <param name="bClean">If the signature is compiled 'clean'</param>
      public void OnCodeChanged( Guid gdApplication, bool bClean )
      {
         // A clean compile closes every view tied to the application. A non-clean change only
         // repopulates the signature views of its compiled application set.
         if (true == bClean)
         {
            // close all open detail views
            List< IView > viewsToClose = new List<IView>();
            foreach (IView view in _preservableData.OpenedViews)
            {
               ISignatureDetailsView sigView = view as ISignatureDetailsView;
               ILMPouSetDetailsView lmSetView = view as ILMPouSetDetailsView;
               SignatureNode lmnCompiledApplicationSet = null;

               // Signature views match on the application alone, whatever their kind. Pou-set
               // views are closed when they show the application either as a compiled application
               // set or as a reference context.
               if ((null != sigView) && (true == sigView.Represents( gdApplication, out lmnCompiledApplicationSet)))
               {
                  viewsToClose.Add( view );
               }
               else if (null != lmSetView)
               {
                  if (( true == lmSetView.Represents( gdApplication, ELMPouSetsType.CompiledApplicationSet ) ) ||
                      ( true == lmSetView.Represents( gdApplication, ELMPouSetsType.ReferenceContext ) ) )
                  {
                     viewsToClose.Add( view );
                  }
               }
            }
            // Removal happens here, after the enumeration above has finished.
            foreach (IView view in viewsToClose)
            {
               APEnvironment.Engine.Frame.CloseView( view );
               _preservableData.OpenedViews.Remove( view );
            }
            // refresh the browser (may has changed) 
            _profilerLMProvider = null;
         }
         else
         {
            // update details
            foreach (IView view in _preservableData.OpenedViews)
            {
               ISignatureDetailsView sigView = view as ISignatureDetailsView;
               SignatureNode lmnCompiledApplicationSet = null;
               // The three-argument Represents limits the match to the compiled application set
               // kind. Populate then fetches the current compiled set for the node before it shows
               // the details.
               if ((null != sigView) && (true == sigView.Represents( gdApplication, ELMPouSetsType.CompiledApplicationSet, out lmnCompiledApplicationSet)))
               {
                  Populate( lmnCompiledApplicationSet, sigView );
               }
            }
         }
         // Both branches end with a full rebuild of the tree.
         RefillLMBrowser();
      }

      /// <summary>
      /// An event occurs in an online scenario when a signature should be loaded. The name of a loaded
      /// library entity can prepared here and later be used.
      /// </summary>
      /// <param name="context">List of signatures which may be affected</param>
      public void OnSignatureChanged( List< ISignature > context )
      {
         // No view is closed or removed here, so OpenedViews can be enumerated directly.
         foreach (IView view in _preservableData.OpenedViews)
         {
            ISignatureDetailsView sigView = view as ISignatureDetailsView;
            if (null != sigView)
            {
               SignatureNode lmnSignature;
               ISignature newSign;
               // The precompiled-set match is tried first. When it hits, the node takes the new
               // signature, and the view is repopulated, its control flow updated and its caption
               // reset. The compiled-application match below only marks the view and does not
               // change its content.
               if (true == sigView.Represents( context, ELMPouSetsType.PreCompiledSet, out lmnSignature, out newSign))
               {
                  lmnSignature.Signature = newSign;
                  Populate( lmnSignature, sigView );
                  sigView.UpdateControlFlow();
                  sigView.SetCaptionAndDescription( lmnSignature.DisplayName, lmnSignature.CompletePath );
               }
               else if (true == sigView.Represents( context, ELMPouSetsType.CompiledApplicationSet, out lmnSignature, out newSign))
               {
                  // A name that is unchanged, ignoring case, gets "*" and the not-up-to-date hint,
                  // while a changed name also gets "†" and the renamed hint. Example: a node
                  // "Motor" with new signature "motor" becomes "Motor*", and with new signature
                  // "Pump" it becomes "Motor*†".
                  if (lmnSignature.DisplayName.Equals(newSign.OrgName, StringComparison.InvariantCultureIgnoreCase))
                  {
                     sigView.SetCaptionAndDescription( lmnSignature.DisplayName + HINT_MODIFIED, lmnSignature.CompletePath + Strings.SignatureNotUpToDate_Hint );
                  }
                  else
                  {
                     sigView.SetCaptionAndDescription( lmnSignature.DisplayName + HINT_MODIFIED + HINT_DELETED, lmnSignature.CompletePath + Strings.SignatureRenamed_Hint );
                  }
               }
            }
         }
      }

      /// <summary>
      /// An event occurs in an online scenario when a signature shall be unloaded
      /// </summary>
      /// <param name="context">Signatures which will not be valid anymore</param>
      public void OnSignatureDeleted( List< ISignature > context )
      {
         // The deleted signatures are indexed by Checksum for the Represents lookups below. Only
         // signatures that implement ISignature3 are indexed, and a later signature with the same
         // checksum overwrites an earlier one.
         Dictionary<uint, ISignature > contextIndexed = new Dictionary<uint, ISignature>();

         // refresh the browser for all signatures that will be affected now or later
         foreach (ISignature sign in context)
         {
            ISignature3 sign3 = null;
            if ( sign is ISignature3 )
            {
               sign3 = sign as ISignature3;
               contextIndexed[sign3.Checksum] = sign;
            }
         }
         // The tree is rebuilt before the views are visited, so the browser no longer lists the
         // deleted signatures.
         RefillLMBrowser();

         // for all views which are associated with the signatures
         List<IView> viewsToClose = null;
         viewsToClose = new List< IView >();
         foreach (IView iview in _preservableData.OpenedViews)
         {
            ISignatureDetailsView sigView = iview as ISignatureDetailsView;
            if (null != sigView)
            {
               SignatureNode lmnLoadedCompiledApplicationSet;
               ISignature firstsign;
               // Views of precompiled-set signatures are closed. Views of compiled application
               // signatures stay open with stale content but get "†" and the deleted hint in their
               // caption and description.
               if (true == sigView.Represents( contextIndexed, ELMPouSetsType.PreCompiledSet, out lmnLoadedCompiledApplicationSet, out firstsign))
               {
                  // close views of signatures of loaded pre compiled sets
                  APEnvironment.Engine.Frame.CloseView( iview );
                  viewsToClose.Add( iview );
               }
               else if (true == sigView.Represents( contextIndexed, ELMPouSetsType.CompiledApplicationSet, out lmnLoadedCompiledApplicationSet, out firstsign))
               {
                  // update views of signatures of compiled applications
                  sigView.SetCaptionAndDescription( lmnLoadedCompiledApplicationSet.DisplayName + HINT_DELETED, lmnLoadedCompiledApplicationSet.CompletePath + Strings.SignatureDeleted_Hint );
               }
            }
         }
         // The collected views are removed from OpenedViews here, outside the enumeration above.
         foreach (IView view in viewsToClose)
         {
            APEnvironment.Engine.Frame.CloseView( view );
            _preservableData.OpenedViews.Remove( view );
         }
      }

      /// <summary>
      /// Update details view in online change scenario
      /// </summary>
      /// <param name="context">
      /// List of signatures which are relevant.
      /// </param>
      public void OnCompiledPOUChanged( List<CompiledPOUChangedContext> context )
      {
         // Each entry maps the checksum of an old compiled POU to its replacement. This lets a
         // view that shows the old POU find the new one by checksum through Represents.
         Dictionary<uint, ICompiledPOU > contextIndexed = new Dictionary<uint, ICompiledPOU>();
         foreach (CompiledPOUChangedContext param in context)
         {
            ICompiledPOU3 normPOUOld = null;
            if ( param.OldCompiledPOU is ICompiledPOU3 )
            {
               normPOUOld = param.OldCompiledPOU as ICompiledPOU3;
            }
            contextIndexed[normPOUOld.Checksum] = param.NewCompiledPOU;
         }

         // for all views  are associated with the signatures update details view

         foreach (IView iview in _preservableData.OpenedViews)
         {
            ISignatureDetailsView sigView = iview as ISignatureDetailsView;
            ICompiledPOU curPOU = null;
            // Only signature views in the precompiled-set branch react. They are handed the new
            // compiled POU directly instead of being repopulated from the tree.
            if (( null != sigView ) && ( true == sigView.Represents( contextIndexed, ELMPouSetsType.PreCompiledSet, out curPOU )))
            {
               sigView.ShowDetails( curPOU );
            }
         }
      }

      /// <summary>
      /// Inform about finished lazy load
      /// </summary>
      public void OnLazyLoadFinished()
      {
         // Only the flag and the tree visibility change here. This method builds no tree itself,
         // so the tree is filled by the next RefillLMBrowser call from an event.
         _preservableData.LazyLoadFinished = true;
         TreeTableVisible( true );
      }
      #endregion

      #region ICodeSpyViewListener implementation

      /// <summary>
      /// Show tree and table view
      /// </summary>
      /// <param name="bTreeTableVisible">Tree and table shall be visible?</param>
      public void TreeTableVisible( bool bTreeTableVisible )
      {
         // This is used by OnLazyLoadFinished as well as by the view.
         _codeSpyModelListener.SetVisible( EEditorPosition.TreeTableView, bTreeTableVisible );
      }

      /// <summary>
      /// Show loading indicator view
      /// </summary>
      /// <param name="bLoadingIndicatorVisible">Loading indicator shall be visible?</param>
      public void LoadingIndicatorVisible( bool bLoadingIndicatorVisible )
      {
         _codeSpyModelListener.SetVisible( EEditorPosition.LoadingIndicator, bLoadingIndicatorVisible );
      }

      /// <summary>
      /// Make (view) model initialization
      /// </summary>
      public void Initialize()
      {
         // Every rebuild starts here with an empty model, because RefillLMBrowser calls Initialize
         // first. Nodes from the previous tree are no longer found by FindNode afterwards.
         _tableModelLanguageModel = new LanguageModelTableModel( this );

         // The call stack entry is visible only when the engine was started with the "debug"
         // command-line switch.
         _codeSpyModelListener.SetVisible( EEditorPosition.Callstack, DebugMode );
         _codeSpyModelListener.SetVisible( EEditorPosition.FindSignatureByOffset, false );
      }

      /// <summary>
      ///Get the preservable data
      /// </summary>
      public PreservableData PreservableData
      {
         get { return _preservableData; }
      }

      /// <summary>
      /// Enable/disable the popup menu entries
      /// </summary>
      public void EnablePopupMenuEntries()
      {
         // Comparing two files needs only an open primary project. Loading a compile-info file is
         // always enabled.
         bool bEnabled = ( null != APEnvironment.Engine.Projects.PrimaryProject );

         _codeSpyModelListener.SetEnabled( EEditorPosition.CompareCompileInfo, bEnabled );
         _codeSpyModelListener.SetEnabled( EEditorPosition.LoadCompiledApplicationSet, true );
         // Without a selection, unloading, finding and comparing with the current context are all
         // disabled.
         if (null == _selectedNode)
         {
            _codeSpyModelListener.SetEnabled( EEditorPosition.UnloadCompiledApplicationSet, false );
            _codeSpyModelListener.SetEnabled( EEditorPosition.FindObject, false);
            _codeSpyModelListener.SetEnabled( EEditorPosition.CompareCompileInfoCurrent, false );
         }
         else
         {
            _codeSpyModelListener.SetEnabled( EEditorPosition.FindObject, true );
            bEnabled = false;
            // As a side effect, _lmpouSet takes the selected compiled set. CompareCompileInfos
            // reads it in current-context mode. If the current selection is not a compiled set,
            // _lmpouSet keeps its earlier value.
            if (null != SelectedCompiledApplicationSet)
            {
               bEnabled = true;
               _lmpouSet = SelectedCompiledApplicationSet.LMPouSet as ILMCompiledApplicationSet;
            }
            _codeSpyModelListener.SetEnabled( EEditorPosition.CompareCompileInfoCurrent, bEnabled );
         }
         // Sorted signatures and the call stack both need a selected node whose set is a compiled
         // application set.
         bEnabled = ( null != SelectedCompiledApplicationSet );
         _codeSpyModelListener.SetEnabled( EEditorPosition.SortedSignatures, bEnabled );
         _codeSpyModelListener.SetEnabled( EEditorPosition.Callstack, bEnabled );
      }

      /// <summary>
      /// Compare two or the current context with another compile info
      /// </summary>
      /// <param name="compareType">Compare type, which is used</param>
      public void CompareCompileInfos( ECompareType compareType )
      {
         // The view is opened before the comparison runs and becomes active only if the comparison
         // succeeds. A CompareCompileInfoView is added to OpenedViews in either case.
         IView view = APEnvironment.Engine.Frame.OpenView( CompareCompileInfoViewFactory.TypeGuid, null );
         CompareCompileInfoView compareView = view as CompareCompileInfoView;
         if (null != compareView)
         {
            switch (compareType)
            {
               case ECompareType.CompareTwoFiles:
                  if (true == compareView.CompareCompileInfos())
                  {
                     APEnvironment.Engine.Frame.ActiveView = view;
                  }
                  break;
               case ECompareType.CompareCurrentContextWithOldFile:
                  // This mode needs a non-null _selectedNode and uses _lmpouSet as
                  // EnablePopupMenuEntries last set it.
                  if (true == compareView.CompareCompileInfos( _lmpouSet, _selectedNode.DisplayName ))
                  {
                     APEnvironment.Engine.Frame.ActiveView = view;
                  }
                  break;
            }
            _preservableData.OpenedViews.Add( view );
         }
      }

      /// <summary>
      /// Load a compile context
      /// </summary>
      public void LoadCompileContext()
      {
         // Any exception from the dialog, the file access, the reader or the load ends in one
         // error message. The inner finally restores the cursor first.
         try
         {
            // The filter shows only files with the .compileinfo extension. Multiselect is off, so
            // FileNames[0] is the one chosen file.
            string stFilter = "CompileContexts (*.compileinfo)|*.compileinfo";

            OpenFileDialog openFileCompileInfo = new OpenFileDialog();
            openFileCompileInfo.Filter = stFilter;
            openFileCompileInfo.Multiselect = false;

            // The dialog is shown through the model listener rather than directly.
            if (DialogResult.OK == _codeSpyModelListener.ShowDialog( openFileCompileInfo ) )
            {
               _codeSpyModelListener.SetCursor( Cursors.WaitCursor );
               try
               {
                  Stream iss = new FileStream( openFileCompileInfo.FileNames[0], FileMode.Open, FileAccess.Read );
                  bool bNew;
                  // CreateArchiveReader chooses the reader type from the first eight bytes and
                  // rewinds the stream. On a header read failure it returns null, and the next
                  // call then throws, which the outer catch reports.
                  IArchiveReader reader = CreateArchiveReader( iss, out bNew );
                  reader.Initialize( openFileCompileInfo.FileNames[0] );
                  reader.ThrowIfTypeIsMissing = true;

                  // Load debug reference injection context if possible and required
                  MethodInfo loadInjectionContextMethod = APEnvironment.LanguageModelMgr.GetType().GetMethod( "LoadDebugReferenceContextFromFile", new Type[] { typeof( string ) } );
                  if (loadInjectionContextMethod != null)
                  {
                     loadInjectionContextMethod.Invoke( APEnvironment.LanguageModelMgr, new object[] { openFileCompileInfo.FileNames[0] } );
                  }

                  // Read the pool
                  if (null == PreservableData.LoadedCompiledApplicationSets)
                  {
                     PreservableData.LoadedCompiledApplicationSets = new List<LoadedCompiledApplicationSet>();
                  }
                  // The loaded object must be an ILMCompiledApplicationSet, or the cast throws
                  // into the outer catch. It is stored with its file name, and RefillLMBrowser
                  // then shows it as one more loaded branch.
                  ILMCompiledApplicationSet compiledApplicationSet = (ILMCompiledApplicationSet)reader.Load();
                  PreservableData.LoadedCompiledApplicationSets.Add( new LoadedCompiledApplicationSet( openFileCompileInfo.FileNames[0], compiledApplicationSet ) );
                  RefillLMBrowser();
               }
               finally
               {
                  _codeSpyModelListener.SetCursor( Cursors.Default );
               }
            }
         }
         catch (Exception ex)
         {
            APEnvironment.Engine.MessageService.Error( ex.Message );
         }
      }

      /// <summary>
      /// Unload a previously loaded compile context
      /// </summary>
      public void UnloadCompileContext()
      {
         // Unloading works only when the selected node is the category node of a loaded
         // compile-info file.
         LMPouSetsNode lmnLoadedCompiledApplicationSet = SelectedLoadedCompiledApplicationSet;
         if (null != lmnLoadedCompiledApplicationSet)
         {
            LoadedCompiledApplicationSet lmLoadedCompiledApplicationSet = null;
            foreach (LoadedCompiledApplicationSet poolEnumerator in PreservableData.LoadedCompiledApplicationSets)
            {
               // The pool entry is matched by the identity of its set object, not by file name.
               // The first match ends the search.
               if (poolEnumerator.CompiledApplicationSet == lmnLoadedCompiledApplicationSet.LMPouSet)
               {
                  lmLoadedCompiledApplicationSet = poolEnumerator;
                  break;
               }
            }
            if (null != lmLoadedCompiledApplicationSet)
            {
               PreservableData.LoadedCompiledApplicationSets.Remove( lmLoadedCompiledApplicationSet );
               RefillLMBrowser();
               // The selection is dropped because the rebuild replaced the selected node.
               _selectedNode = null;
            }
         }
      }

      /// <summary>
      /// Show sorted signatures of current application
      /// </summary>
      public void SortedSignatures()
      {
         // Nothing happens unless the selected node holds a compiled application set.
         LMPouSetNode lmnCompiledApplicationSet = SelectedCompiledApplicationSet;
         if (null != lmnCompiledApplicationSet)
         {
            // check which launch mode is used
            IView view = APEnvironment.Engine.Frame.OpenView( SortedSignaturesViewFactory.TypeGuid, lmnCompiledApplicationSet.CompletePath );
            // The view is keyed by the set's complete path.
            SortedSignaturesView sortedSignaturesView = view as SortedSignaturesView;
            ILMCompiledApplicationSet lmcomcon = lmnCompiledApplicationSet.LMPouSet as ILMCompiledApplicationSet;
            if (null != sortedSignaturesView)
            {
               String caption = String.Format( Strings.SortedSignaturesView_Title, lmnCompiledApplicationSet.DisplayName );
               String description = lmnCompiledApplicationSet.CompletePath;

               // Only a view that could show the sorted signatures is activated and tracked.
               // Otherwise it is closed again and an error is reported, so it never enters
               // OpenedViews.
               if (true == sortedSignaturesView.ShowSortedSignatures( lmcomcon, caption, description ))
               {
                  APEnvironment.Engine.Frame.ActiveView = view;
                  _preservableData.OpenedViews.Add( view );
               }
               else
               {
                  APEnvironment.Engine.Frame.CloseView( view );
                  APEnvironment.MessageService.Error( Strings.NoSortedSignaturesError, "NoSortedSignaturesError", null );
               }
            }
         }
      }

      /// <summary>
      /// Find bounds of symbol (variable, symbol, edge)
      /// </summary>
      public void FindNearestSymbol()
      {
         LMPouSetNode lmnCompiledApplicationSet = SelectedCompiledApplicationSet;
         if (null != lmnCompiledApplicationSet)
         {
            ILMCompiledApplicationSet lmcomcon = lmnCompiledApplicationSet.LMPouSet as ILMCompiledApplicationSet;
            if (null != lmcomcon)
            {
               // The dialog is modal and is not tracked in OpenedViews.
               FindNearestSymbolDialog dlg = new FindNearestSymbolDialog( lmcomcon );
               dlg.ShowDialog();
            }
         }
      }

      /// <summary>
      /// Show callstack
      /// </summary>
      public void Callstack()
      {
         LMPouSetNode lmnCompiledApplicationSet = SelectedCompiledApplicationSet;
         if (null != lmnCompiledApplicationSet)
         {
            IView view = APEnvironment.Engine.Frame.OpenView( CallstackViewFactory.TypeGuid, lmnCompiledApplicationSet.CompletePath );
            CallstackView callstackView = view as CallstackView;
            ILMCompiledApplicationSet lmcomcon = lmnCompiledApplicationSet.LMPouSet as ILMCompiledApplicationSet;
            if (null != callstackView)
            {
               String caption = String.Format( Strings.CallstackView_Title, lmnCompiledApplicationSet.DisplayName );
               String description = lmnCompiledApplicationSet.CompletePath;

               // The view is initialized before CanDetermineCallstack is read, because that
               // property depends on the set that Initialize receives.
               callstackView.Initialize( this, lmcomcon, caption, description );

               // As with sorted signatures, a view that cannot determine a call stack is closed
               // and never tracked.
               if (true == callstackView.CanDetermineCallstack)
               {
                  // Determine code start address if we have a current CPU otherwise we'll do nothing
                  callstackView.DetermineCodeStartAddress();

                  APEnvironment.Engine.Frame.ActiveView = view;
                  _preservableData.OpenedViews.Add( view );
               }
               else
               {
                  APEnvironment.Engine.Frame.CloseView( view );
                  APEnvironment.MessageService.Error( Strings.NoCallstackError, "NoCallstackError", null );
               }
            }
         }
      }

      /// <summary>
      /// Complete search string
      /// </summary>
      /// <param name="stInitialString">initial string of complete</param>
      public void Search( string stInitialString )
      {
         // A new search starts from every top-level node of the current tree instead of from the
         // selection.
         _stInitialString = stInitialString;
         ClearSearchStartNodes();
         // Each direct child of the sentinel becomes a start node, so FindSignature falls back to
         // _selectedNode only when the tree is empty.
         for (int i = 0; i < _tableModelLanguageModel.Sentinel.ChildCount; i++)
         {
            _searchStartNodes.Add( _tableModelLanguageModel.Sentinel.GetChild( i ) as ILanguageModelNode );
         }
         FindSignature();
      }

      /// <summary>
      /// Dispose view
      /// </summary>
      /// <param name="view">View to dispose</param>
      public void DisposeView( IView view )
      {
         // The view is only removed from tracking here, and events stop affecting it.
         _preservableData.OpenedViews.Remove( view );
      }
      #endregion

      #region IDetailsViewPopulator implementation

      /// <summary>
      /// Show details for selected node
      /// </summary>
      /// <param name="selectedNode">node to show details for</param>
      public void ShowDetails( ILanguageModelNode selectedNode )
      {
         // This overload never selects the node in the browser.
         ShowDetails( selectedNode, false );
      }

      /// <summary>
      /// Show details for selected node
      /// </summary>
      /// <param name="selectedNode">node to show details for</param>
      /// <param name="bSelectNode">select node in browser?</param>
      public void ShowDetails( ILanguageModelNode selectedNode, bool bSelectNode )
      {
         try
         {
            // Before a new view is created, the open views are searched for a signature view of
            // the same signature, set kind and name, ignoring case. If one is found, its caption
            // and description, which may carry hints, move to the new view, and the old view is
            // dropped from tracking.
            SignatureNode lmnSignature = selectedNode as SignatureNode;
            bool bEqualsName = false;
            ISignatureDetailsView sigDetailsView = null;
            String oldCaption = null;
            String oldDescription = null;
            if (null != lmnSignature)
            {
               ISignature lmSignature = lmnSignature.Signature;

               foreach (IView iview in _preservableData.OpenedViews)
               {
                  sigDetailsView = iview as ISignatureDetailsView;
                  if (sigDetailsView != null)
                  {
                     SignatureNode lmnLoadedCompiledApplicationSet;
                     if (true == sigDetailsView.Represents( lmSignature, ELMPouSetsType.CompiledApplicationSet, out lmnLoadedCompiledApplicationSet))
                     {
                        // A compiled-set match counts only when both the selected node and the
                        // view's node are of compiled application set kind. Any other combination
                        // goes on to the next view.
                        if (selectedNode.KindOf != lmnLoadedCompiledApplicationSet.KindOf ||
                           ELMPouSetsType.CompiledApplicationSet != selectedNode.KindOf) continue;
                        // A name mismatch skips to the next view. A match keeps the old caption
                        // and description, and the loop ends, leaving sigDetailsView pointing at
                        // that view.
                        bEqualsName = lmnLoadedCompiledApplicationSet.Signature.OrgName.Equals( lmSignature.OrgName, StringComparison.InvariantCultureIgnoreCase );
                        if (false == bEqualsName)
                        {
                           continue;
                        }
                        else
                        {
                           oldCaption = sigDetailsView.Caption;
                           oldDescription = sigDetailsView.Description;
                           break;
                        }
                     }
                     else if (true == sigDetailsView.Represents( lmSignature, ELMPouSetsType.PreCompiledSet, out lmnLoadedCompiledApplicationSet))
                     {
                        // This is the same rule for the precompiled-set kind. Here a mismatch
                        // leaves bEqualsName false, and the loop goes on.
                        if (selectedNode.KindOf != lmnLoadedCompiledApplicationSet.KindOf ||
                           ELMPouSetsType.PreCompiledSet != selectedNode.KindOf) continue;

                        bEqualsName = lmnLoadedCompiledApplicationSet.Signature.OrgName.Equals( lmSignature.OrgName, StringComparison.InvariantCultureIgnoreCase );
                        if (true == bEqualsName)
                        {
                           oldCaption = sigDetailsView.Caption;
                           oldDescription = sigDetailsView.Description;
                           break;
                        }
                     }
                  }
               }
            }

            // The node builds and fills its own view. It is given this controller as
            // IDetailsViewPopulator, which calls back into Populate.
            IView viewToShow = (selectedNode != null) ? selectedNode.CreateAndPopulateView( this ) : null;
            if (null != viewToShow)
            {
               APEnvironment.Engine.Frame.ActiveView = viewToShow;
               ISignatureDetailsView newDetailView = viewToShow as ISignatureDetailsView;
               // The replaced view is only removed from OpenedViews here. The new view takes over
               // its caption and description.
               if ((true == bEqualsName) && (null != newDetailView))
               {
                  _preservableData.OpenedViews.Remove( sigDetailsView as IView );
                  newDetailView.SetCaptionAndDescription( oldCaption, oldDescription );
               }
               // Every shown view is tracked, whatever its kind.
               _preservableData.OpenedViews.Add( viewToShow );
            }
         }
         catch (Exception ex)
         {
            // Exceptions only trigger a debug assertion. The browser selection below still
            // happens.
            System.Diagnostics.Debug.Assert( false, ex.Message + ex.StackTrace );
         }
         // The browser is asked to select the node only when bSelectNode is true.
         if (true == bSelectNode)
         {
            _codeSpyModelListener.SelectNode( selectedNode );
         }
      }

      /// <summary>
      /// Show details for selected node and scroll to a certain position in code
      /// </summary>
      /// <param name="selectedNode">node to show details for</param>
      /// <param name="bSelectNode">select node in browser?</param>
      /// <param name="iOffsetinPOU">offset of address in code</param>
      /// <param name="bShowDisassembly">Flag showing code for signature in disassembly</param>
      public void ShowDetails( ILanguageModelNode selectedNode, bool bSelectNode, int iOffsetinPOU, bool bShowDisassembly )
      {
         // The two-argument overload leaves the new view active, so ActiveView below is the view
         // just shown.
         ShowDetails( selectedNode, bSelectNode );

         if (selectedNode is SignatureNode)
         {
            // If the active view is not a SignatureDetailsView, no scrolling happens.
            SignatureDetailsView signatureView = APEnvironment.Engine.Frame.ActiveView as SignatureDetailsView;
            if (signatureView != null)
            {
               // The disassembly option is switched on and the code rebuilt before scrolling, so
               // the scroll works on the rebuilt text.
               signatureView.ChangeCheckboxState( ESTDisplayOptions.Disassembly, true );
               signatureView.RebuildSTCode();
               signatureView.ScrollToOffset( iOffsetinPOU );
            }
         }
      }
      #endregion

      #region ICodeSpyController

      /// <summary>
      /// Browser node was selected
      /// </summary>
      /// <param name="node">Selected node</param>
      public void LanguageModelNodeSelected( ILanguageModelNode node )
      {
         // A new selection discards the search start nodes and the initial search text.
         // FindSignature then starts from this node.
         ClearSearchStartNodes();
         _stInitialString = String.Empty;
         _selectedNode = node;

         // enable/disable all dependent popup menu entries as well
         bool bEnabled = ( null != SelectedLoadedCompiledApplicationSet);
         // Only the unload entry is updated here. The other entries are set by
         // EnablePopupMenuEntries.
         _codeSpyModelListener.SetEnabled( EEditorPosition.UnloadCompiledApplicationSet, bEnabled );
      }

      /// <summary>
      /// Complete search string
      /// </summary>
      /// <param name="stName">initial string of complete</param>
      /// <param name="signatureNode">signature node to show cross references to</param>
      /// <param name="lmCompiledApplicationSet">language model compiled application set</param>
      public void ShowCrossReferences( string stName, SignatureNode signatureNode, ILMCompiledApplicationSet lmCompiledApplicationSet )
      {
         // This needs an open primary project. Its active application is used to typify the text,
         // while the scope comes from the set's own application.
         Guid gdActiveApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

         // Without a compiled set, no scope can be created, so an error is reported.
         if (null == lmCompiledApplicationSet)
         {
            APEnvironment.Engine.MessageService.Error( Strings.CrossReferencesNoPreCompileSet );
            return;
         }
         // The typificator of the set's application creates the scope for the signature's Id. The
         // selected text is parsed and typified within that signature.
         ILMCompiledApplicationTypification typifiyer = APEnvironment.LMServiceProvider.CompileService.GetTypificator( ((ILMPouSet)lmCompiledApplicationSet).ApplicationGuid );
         ISignature signature = signatureNode.Signature;
         var iScope = typifiyer.CreateScope(signature.Id) as IScope3;
         var expression = TypifyCode(stName, gdActiveApplication, signature.Id);
         IVariable3 variable = null;
         ISignature4 sigOfVar = null;
         // When the text equals the function's or method's own name, it counts as a reference to
         // the signature itself. The signature is then taken from the typified variable
         // expression's SignatureId, and no variable is used.
         if (FunctionOrMethodNameSelected( signatureNode, stName ))
         {
            variable = null;
            IVariableExpression2 varExpr = expression as IVariableExpression2;
            sigOfVar = lmCompiledApplicationSet.GetSignatureById( varExpr.SignatureId ) as ISignature4;
         }
         else
         {
            variable = expression.GetVariable( iScope ) as IVariable3;
            sigOfVar = expression.GetSignature( iScope ) as ISignature4;
         }

         // The view opens if any of three checks finds entries: the variable's cross references,
         // the signature's callers, or its declarers. Example: a variable with no cross references
         // but a signature with three callers opens the view.
         bool open = false;
         if (false == open)
         {
            open = ((null != variable) && (null != variable.CrossReferences) && (0 < variable.CrossReferences.Length));
         }
         if (false == open)
         {
            open = ((null != sigOfVar) && (null != sigOfVar.CallerIds) && (0 < sigOfVar.CallerIds.Length));
         }
         if (false == open)
         {
            open = ((null != sigOfVar) && (null != sigOfVar.DeclarerIds) && (0 < sigOfVar.DeclarerIds.Length));
         }

         if (open)
         {
            IView view = APEnvironment.Engine.Frame.OpenView( CrossReferencesViewFactory.TypeGuid, null );
            CrossReferencesView crossReferencesView = view as CrossReferencesView;
            if (null != crossReferencesView)
            {
               // The view receives everything resolved above, including the scope and the
               // expression, for its own display.
               crossReferencesView.ShowCrossReferences( this, 
                                                        signatureNode, lmCompiledApplicationSet, 
                                                        variable, sigOfVar, 
                                                        iScope, expression );

               APEnvironment.Engine.Frame.ActiveView = view;
               _preservableData.OpenedViews.Add( view );
            }
         }
         else
         {
            if ((null == variable) && (null == signature))
            {
               APEnvironment.Engine.MessageService.Error( String.Format( Strings.CrossReferencesUnexpectedText, stName ) );
            }
         }
      }

      /// <summary>
      /// Find node in internal model
      /// </summary>
      /// <param name="containingLMPouSet">language model pou set which contains the signature</param>
      /// <param name="signature">signature</param>
      /// <returns>corresponding internal node</returns>
      public ILanguageModelNode FindNode( ILMPouSet containingLMPouSet, ISignature signature )
      {
         ILanguageModelNode res = null;
         // The lookup has two steps: first the set node in the current model, then the signature
         // within it. The result is null when the set is not in the tree.
         LMPouSetNode lmpSetNode = _tableModelLanguageModel.FindNode( containingLMPouSet );
         if (null != lmpSetNode)
         {
            res = lmpSetNode.FindNode( signature );
         }
         return res;
      }

      /// <summary>
      /// Find signature utility
      /// </summary>
      public void FindSignature()
      {
         // When no search start nodes are set (after a selection change), the current selection is
         // used as the single start node.
         if (( 0 == _searchStartNodes.Count ) && 
            ( null != _selectedNode ))
         {
            _searchStartNodes.Add( _selectedNode );
         }

         // The dialog is kept in a field and gets this controller for its callbacks.
         _findSignatureDialog = new FindSignatureDialog( _searchStartNodes, this, _stInitialString );

         // A fixed GUID is the key under which the dialog's position and state are restored before
         // the modal display and stored after it.
         Guid findViewGuid = new Guid( "{AF6CC009-D02A-42D3-BA55-F0044866C1A4}" );
         PELTELOR.ElreVia.Controls.Common.DialogHelper.RestoreStateWithPosition( _findSignatureDialog, findViewGuid );
         _findSignatureDialog.ShowDialog();
         PELTELOR.ElreVia.Controls.Common.DialogHelper.StoreState( _findSignatureDialog, findViewGuid );
     }
      #endregion
      #region private implementation

      /// <summary>
      /// Clear search nodes
      /// </summary>
      private void ClearSearchStartNodes()
      {
         // This is null-guarded, although the constructor always creates the list.
         if (null != _searchStartNodes)
         {
            _searchStartNodes.Clear();
         }
      }

      /// <summary>
      /// Gets the selected loaded application set or null if no such is selected
      /// </summary>
      private LMPouSetsNode SelectedLoadedCompiledApplicationSet
      {
         get 
         {
            LMPouSetsNode lmnCompiledApplicationSet = null;
            if (null != _selectedNode)
            {
               // The result is the selected node only if it is a category node of a loaded
               // compile-info file. Any other selection gives null.
               lmnCompiledApplicationSet = _selectedNode as LMPouSetsNode;
               if (( null != lmnCompiledApplicationSet ) && ( ELMPouSetsType.LoadedCompiledApplicationSet != lmnCompiledApplicationSet.KindOf ))
               {
                  lmnCompiledApplicationSet = null;
               }
            }
            return lmnCompiledApplicationSet;
         }
      }

      /// <summary>
      /// Gets the selected compiled application set or null if no such is selected
      /// </summary>
      private LMPouSetNode SelectedCompiledApplicationSet
      {
         get
         {
            LMPouSetNode lmnPreCompileSet = null;
            if (null != _selectedNode)
            {
               // The result is the selected node only if it is a set node whose set is a compiled
               // application set. Nodes of other kinds and other sets give null.
               lmnPreCompileSet = _selectedNode as LMPouSetNode;
               if (( null != lmnPreCompileSet ) && 
                   ( !(lmnPreCompileSet.LMPouSet is ILMCompiledApplicationSet) ))
               {
                  lmnPreCompileSet = null;
               }
            }
            return lmnPreCompileSet;
         }
      }

      /// <summary>
      /// Refill browser
      /// </summary>
      private void RefillLMBrowser()
      {
         // Before lazy loading finishes, or after the primary project closes, nothing is rebuilt.
         if (_preservableData.LazyLoadFinished)
         {
            // The order matters. Initialize creates the empty model, the compiled sets are added
            // first, and the precompile tree comes last and hands the finished model to the
            // listener.
            Initialize();
            BuildCompiledApplicationSetTree();
            BuildPreCompileSetsTree();
         }
      }

      /// <summary>
      /// Is the signature already known by explicit internal handling
      /// </summary>
      /// <param name="sign">
      /// The signature.
      /// </param>
      /// <returns>
      /// If the signature is an internal one.
      /// </returns>
      private bool IsExplicitlyKnownInternally( ISignature sign )
      {
         // A name counts as internal if it contains "__" or equals one of the two implicit info
         // names. Example: "_Implicit_Application_Info" is internal, while "__Alm_Foo" contains
         // "__" but starts with "__Alm" and is therefore not.
         bool bIsInternal = sign.OrgName.Contains( "__" ) ||
            "_Implicit_Application_Info" == sign.OrgName ||
            "_Implicit_Target_Info_Variables" == sign.OrgName;

         if (bIsInternal)
         {
            // Names matching the alarm or visualization patterns stay visible even though they
            // contain "__". Example: "Visu__Main" and "Page__vis" are not internal.
            bIsInternal = (!(
             sign.OrgName.StartsWith( "__Alm" ) ||
             sign.OrgName.EndsWith( "__vis" ) ||
             sign.OrgName.StartsWith( "Visu__" ) ||
             sign.OrgName.StartsWith( "__Visu_" )
               )
            );
         }

         // When a profiler provider exists, signatures it reports as relevant are also taken out
         // of the internal group.
         if (bIsInternal && _profilerLMProvider != null)
         {
            bIsInternal = !_profilerLMProvider.IsRelevantSignature( sign );
         }
         return bIsInternal;
      }

      /// <summary>
      /// Create signature node and place it into model
      /// </summary>
      /// <param name="sign">
      /// The signature to create the node for.
      /// </param>
      /// <param name="lmpSetNode">
      /// The precompile set node where the node shall reside.
      /// </param>
      /// <param name="iProjectHandle">
      /// The handle of the corresponding project.
      /// </param>
      /// <param name="htsignature2GroupingNode">
      /// a one to one relation between grouping nodes and signatures to be added to the signature.
      /// If the result is a match in that hash table, sign will be added to
      /// the corresponding grouping node.
      /// </param>
      /// <param name="predefinedGroupingNode">
      /// The node to be used if the signature is an explicitly known 
      /// internal one.
      /// </param>
      /// <returns>
      /// The new signature node.
      /// </returns>
      private SignatureNode CreateParentSignatureNode( ISignature sign, LMPouSetNode lmpSetNode, ILMPouSet compiledApplicationSet, int iProjectHandle, LDictionary<ISignature, GroupingNode> htsignature2GroupingNode,  GroupingNode predefinedGroupingNode )
      {
         // A signature is placed by priority: first in its structured-view grouping node if the
         // map has one, then in the predefined group if it is internal, and otherwise directly
         // under the set node.
         SignatureNode result = new SignatureNode( lmpSetNode, compiledApplicationSet, sign, iProjectHandle, _tableModelLanguageModel );
         GroupingNode grouping;
         if (true == htsignature2GroupingNode.TryGetValue( sign, out grouping ))
         {
            grouping.AddChildNode( result );
         }
         else
         {
            if (IsExplicitlyKnownInternally( sign ))
            {
               predefinedGroupingNode.AddChildNode( result );
            }
            else
            {
               lmpSetNode.AddChildNode( result );
            }
         }
         return result;
      }

      /// <summary>
      /// Build compiled application set tree
      /// </summary>
      private void BuildCompiledApplicationSetTree()
      {
         ILMServiceProvider lmserviceprovider = APEnvironment.LMServiceProvider;

         // Index 0 is the current compiled sets and index 1 the downloaded reference contexts.
         // Each index from 2 is one loaded file. Example: with two loaded files there are four
         // passes, and i = 3 reads LoadedCompiledApplicationSets[1].
         int iNumberOfCompiledApplicationSets = 2 + PreservableData.LoadedCompiledApplicationSets.Count;
         for (int i = 0; i < iNumberOfCompiledApplicationSets; i++)
         {
            List< ILMCompiledApplicationSet > compiledApplicationSetColl;
            LMPouSetsNode lmnLmpoolSets = null;
            if (0 == i)
            {
               lmnLmpoolSets = new LMPouSetsNode( ELMPouSetsType.CompiledApplicationSet, Strings.NodeCompiledApplicationSet, _tableModelLanguageModel, null );
               compiledApplicationSetColl = new List<ILMCompiledApplicationSet>(lmserviceprovider.CompileService.CompiledApplicationSets);
            }
            else if (1 == i)
            {
               lmnLmpoolSets = new LMPouSetsNode( ELMPouSetsType.ReferenceContext, Strings.NodeReferenceContext, _tableModelLanguageModel, null );
               compiledApplicationSetColl = new List<ILMCompiledApplicationSet>(lmserviceprovider.DownloadedApplicationService.CompiledApplicationSets);
            }
            else
            {
               LoadedCompiledApplicationSet loadedCompiledApplicationSet = PreservableData.LoadedCompiledApplicationSets[i - 2];
               lmnLmpoolSets = new LMPouSetsNode( ELMPouSetsType.LoadedCompiledApplicationSet,
                                                  String.Format( Strings.NodeLoadedCompiledApplicationSet, loadedCompiledApplicationSet.FileName ),
                                                  _tableModelLanguageModel,
                                                  loadedCompiledApplicationSet.CompiledApplicationSet);
               compiledApplicationSetColl = new List<ILMCompiledApplicationSet>();
               compiledApplicationSetColl.Add( loadedCompiledApplicationSet.CompiledApplicationSet );
            }
            // A category node is added to the model only if it has sets. An empty category simply
            // runs no inner loop.
            if (0 < compiledApplicationSetColl.Count)
            {
               _tableModelLanguageModel.AddNode( lmnLmpoolSets );
            }

            foreach (ILMCompiledApplicationSet lmcomcon in compiledApplicationSetColl)
            {
               LDictionary<ISignature, GroupingNode> htsignature2GroupingNode = new LDictionary<ISignature, GroupingNode>();
               // Without a primary project the handle stays -1, so DetermineGroupingNodes skips
               // the structured view entirely.
               int iProjectHandle = -1;
               if (null != APEnvironment.Engine.Projects.PrimaryProject)
               {
                  iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
               }
               if (null != lmcomcon)
               {
                  string applicationName = lmserviceprovider.LanguageModelProviderService.GetApplicationNameByGuid( lmcomcon.ApplicationGuid );
                  // An unknown application gets an empty display name.
                  if (null == applicationName)
                  {
                     applicationName = String.Empty;
                  }
                  LMPouSetNode lmnLmpoolSet = new LMPouSetNode( lmcomcon, applicationName, ELMPouSetType.Application, lmnLmpoolSets, _tableModelLanguageModel );
                  lmnLmpoolSets.AddChild( lmnLmpoolSet );

                  // create the linked application grouping node
                  GroupingNode lmnPreCompile = new GroupingNode( lmcomcon, Strings.NodeInternalPredefined, ELMPouSetType.Predefined, lmnLmpoolSets, _tableModelLanguageModel );

                  // Each compiled set gets a new profiler provider. The one built last stays in
                  // the field and is also what IsExplicitlyKnownInternally consults while this
                  // set's signatures are placed.
                  _profilerLMProvider = new PredefinedLanguageModelProvider(
                     new GroupingNode( lmcomcon, Strings.ProfilerGroupingNode, ELMPouSetType.Profiler, lmnLmpoolSets, _tableModelLanguageModel),
                     new string[] { "__Profiler", "__Coverage" } );

                  List<ISignature> signs = new List<ISignature>(lmcomcon.SignatureSet);
                  // Sorting without a precompile set prefixes names only with the library path.
                  // Signatures of one library therefore sort next to each other, which the flush
                  // at a new path below relies on.
                  SortSignatures( signs, null );
                  List<ILanguageModelNode> gnodes = new List<ILanguageModelNode>();
                  List<ILanguageModelNode> otherGroupings = new List<ILanguageModelNode>();
                  // The structured-view groupings are found before any signature is placed, so
                  // CreateParentSignatureNode can look them up in the map.
                  DetermineGroupingNodes( lmcomcon, htsignature2GroupingNode, iProjectHandle, otherGroupings, lmnLmpoolSet );
                  LDictionary<string, GroupingNode> path2GroupingNode = new LDictionary<string, GroupingNode>();
                  GroupingNode libraryOrEntityLibraryGroupingNode = null;
                  GroupingNode libraryEntityGroupingNode = null;
                  GroupingNode libraryGroupingNode = new GroupingNode( lmcomcon, Strings.NodeLibraries, ELMPouSetType.LibraryGroup, lmnLmpoolSets, _tableModelLanguageModel );
                  List<GroupingNode> entityLibraryEntitiesNodes = new List<GroupingNode>();
                  GroupingNode interfaceLibraryEntityGroupingNode = null;
                  foreach (ISignature sign in signs)
                  {
                     // Each signature is passed to the profiler provider together with the
                     // grouping map and otherGroupings before it is placed.
                     _profilerLMProvider.CheckRelevantSignature( sign, htsignature2GroupingNode, otherGroupings );

                     SignatureNode parentSignatureNode = null;
                     // Library signatures bypass CreateParentSignatureNode and are grouped under
                     // one grouping node per library path, kept in path2GroupingNode.
                     if (!string.IsNullOrEmpty(sign.LibraryPath))
                     {
                        parentSignatureNode = new SignatureNode( lmnLmpoolSet, lmcomcon, sign, _tableModelLanguageModel );

                        // At the first signature of a new path, the interface groups collected for
                        // the previous path are attached to that path's node. Example: sorted
                        // "LibA.IAxis", "LibA.IAxisMove", "LibB.X" flush the IAxis group into LibA
                        // when LibB starts.
                        if (false == path2GroupingNode.TryGetValue( sign.LibraryPath, out libraryEntityGroupingNode ))
                        {
                           // Fill library entity structures
                           AddInterfaceGroups( interfaceLibraryEntityGroupingNode, entityLibraryEntitiesNodes );
                           entityLibraryEntitiesNodes = new List<GroupingNode>();

                           // Create new library entity entry
                           ILMPreCompileSet pcset = Utils.GetPreCompileSet( sign.LibraryPath );
                           // If a precompile set exists for the path, the library node is built
                           // from it. Otherwise it becomes a plain Library grouping.
                           if ( null == pcset )
                           {
                              libraryEntityGroupingNode = new GroupingNode( lmcomcon, sign.LibraryPath,
                                                                            ELMPouSetType.Library,
                                                                            lmnLmpoolSet, _tableModelLanguageModel );
                           }
                           else
                           {
                              libraryEntityGroupingNode = new GroupingNode( lmcomcon, sign.LibraryPath,
                                                                            pcset,
                                                                            lmnLmpoolSet, _tableModelLanguageModel );
                           }
                           interfaceLibraryEntityGroupingNode = libraryEntityGroupingNode;
                           path2GroupingNode.Add( sign.LibraryPath, libraryEntityGroupingNode );
                        }

                        // Sort signatures of entity library into groups
                        if ( sign.POUType == Operator._Interface )
                        {
                           // An interface opens a new group named after it, and that group is
                           // collected for the later flush. Example: after interface "IAxis", a
                           // signature "IAxisMove" joins the group, while "FbMotor" goes directly
                           // under the library node.
                           libraryOrEntityLibraryGroupingNode = new GroupingNode( lmcomcon, sign.OrgName, ELMPouSetType.InterfaceGroup, libraryEntityGroupingNode, _tableModelLanguageModel ); 
                           libraryOrEntityLibraryGroupingNode.AddChildNode( parentSignatureNode );
                           entityLibraryEntitiesNodes.Add( libraryOrEntityLibraryGroupingNode ); // Add this node to signature nodes
                        }
                        else
                        {
                           if ((libraryOrEntityLibraryGroupingNode != null) &&
                               sign.OrgName.StartsWith( libraryOrEntityLibraryGroupingNode.DisplayName ))
                           {
                              libraryOrEntityLibraryGroupingNode.AddChildNode( parentSignatureNode );
                           }
                           else
                           {
                              libraryEntityGroupingNode.AddChildNode( parentSignatureNode );
                           }
                        }
                     }
                     else
                     {
                        // Non-library signatures go through the normal placement rules.
                        parentSignatureNode = CreateParentSignatureNode( sign, lmnLmpoolSet, lmcomcon, iProjectHandle, htsignature2GroupingNode, lmnPreCompile );
                     }
                     if ( null != parentSignatureNode )
                     {
                        // Elementare Signatur: Noch einmal nach Signaturelementen pruefen
                        List<ISignature> subsigns = new List<ISignature>(sign.SubSignatures);
                        SortSignatures( subsigns, null );
                        foreach (ISignature subsign in subsigns)
                        {
                           SignatureNode childNode = new SignatureNode( parentSignatureNode, lmcomcon, subsign, _tableModelLanguageModel );
                           parentSignatureNode.AddChild( childNode );
                        }
                     }
                  }
                  // The flush at a new path never runs for the last path, so its interface groups
                  // collected in entityLibraryEntitiesNodes are attached to it here.
                  AddInterfaceGroups( interfaceLibraryEntityGroupingNode, entityLibraryEntitiesNodes );
                  // Every library path node goes under the single "libraries" grouping of this
                  // set.
                  gnodes.AddRange( path2GroupingNode.Values );
                  foreach (ILanguageModelNode node in gnodes)
                  {
                     libraryGroupingNode.AddChildNode( node );
                  }
                  // The predefined group, the library group and the other groupings are attached
                  // only if they have children, so no empty folders appear.
                  if (lmnPreCompile.HasChildren)
                  {
                     lmnLmpoolSet.AddChildNode( lmnPreCompile );
                  }
                  if (libraryGroupingNode.HasChildren)
                  {
                     lmnLmpoolSet.AddChildNode( libraryGroupingNode );
                  }
                  foreach (GroupingNode node in otherGroupings)
                  {
                     if (node.HasChildren)
                     {
                        lmnLmpoolSet.AddChildNode( node );
                     }
                  }

                  // The set node's children are sorted after all additions.
                  lmnLmpoolSet.Sort();
               }
            }
         }
      }

      /// <summary>
      /// Build precompile sets tree
      /// </summary>
      private void BuildPreCompileSetsTree()
      {
         ILMServiceProvider lmserviceprovider = APEnvironment.LMServiceProvider;
         // all precompile sets
         List<ILMPreCompileSet> lmppoolSetColl = new List<ILMPreCompileSet>(lmserviceprovider.PreCompileService.PrecompileSets);
         // Library sets are keyed by path in a SortedList, so they are visited in path order. Two
         // sets with the same path would make Add throw.
         IEnumerable<ILMPreCompileSet> lmppoolSetCollPre = lmserviceprovider.PreCompileService.LibrarySets;
         // all library precompile sets as map { libraryPath : LMPreCompileSet}
         SortedList<String, ILMPreCompileSet> lmppoolSetCollLibraries = new SortedList<String, ILMPreCompileSet>();
         foreach (ILMPreCompileSet lmppoolSet in lmppoolSetCollPre)
         {
            lmppoolSetCollLibraries.Add( lmppoolSet.LibraryPath, lmppoolSet );
         }
         LMPouSetsNode lmnLmpoolSets = new LMPouSetsNode( ELMPouSetsType.PreCompiledSet, Strings.NodePreCompileSets, _tableModelLanguageModel, null );
         // Without a primary project the category node is not added, and every loop pass is
         // skipped. The libraries node is then attached to a category that is not in the model.
         if (null != APEnvironment.Engine.Projects.PrimaryProject)
         {
            _tableModelLanguageModel.AddNode( lmnLmpoolSets );
         }
         GroupingNode libraryGroupingNode = new GroupingNode( null, Strings.NodeLibraries, ELMPouSetType.LibraryGroup, lmnLmpoolSets, _tableModelLanguageModel );
         // Index -1 is the pool with Guid.Empty, the next indices are the application sets, and
         // the rest are library sets. Example: with 2 application sets and 3 libraries, i runs
         // from -1 to 4, and i = 2 to 4 read library Values[0] to Values[2].
         for (int i = -1; i < lmppoolSetColl.Count + lmppoolSetCollLibraries.Count; i++)
         {
            if (null != APEnvironment.Engine.Projects.PrimaryProject)
            {
               LDictionary<ISignature, GroupingNode> htsignature2GroupingNode = new LDictionary<ISignature, GroupingNode>();
               ILMPreCompileSet lmcomcon = null;
               String applicationName = null;
               int iProjectHandle = -1;
               ELMPouSetType setType = ELMPouSetType.Undefined;
               if (i < 0)
               {
                  lmcomcon = lmserviceprovider.PreCompileService.GetPreCompileSet( Guid.Empty );
                  applicationName = Strings.NodePool;
                  setType = ELMPouSetType.Pool;
                  iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
               }
               else if (i < lmppoolSetColl.Count)
               {
                  lmcomcon = lmppoolSetColl[i];
                  applicationName = lmserviceprovider.LanguageModelProviderService.GetApplicationNameByGuid( lmcomcon.ApplicationGuid );
                  setType = ELMPouSetType.Application;
                  iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
               }
               else
               {
                  lmcomcon = lmppoolSetCollLibraries.Values[i - lmppoolSetColl.Count];
                  applicationName = lmcomcon.LibraryPath;
                  setType = ELMPouSetType.Library;
                  // A library takes the handle of the open project whose Id equals its path, or -1
                  // if there is none, which skips structured-view grouping.
                  iProjectHandle = DetermineLibraryProjectHandle( lmcomcon.LibraryPath );
               }

               LMPouSetNode lmnLmpoolSet = null;
               List<ILanguageModelNode> gnodes = new List<ILanguageModelNode>();
               DetermineGroupingNodes( lmcomcon, htsignature2GroupingNode, iProjectHandle, gnodes, lmnLmpoolSet );

               // A set without a name, for example when no application name is found for its GUID,
               // becomes the internal predefined node.
               if (null == applicationName)
               {
                  applicationName = Strings.NodeInternalPredefined;
                  setType = ELMPouSetType.Internal;
               }
               lmnLmpoolSet = new LMPouSetNode( lmcomcon, applicationName, setType, lmnLmpoolSets, _tableModelLanguageModel );
               // Library set nodes are not placed directly under the category. They go under the
               // libraries grouping, which is attached after the loop.
               if (setType != ELMPouSetType.Library)
               {
                  lmnLmpoolSets.AddChild( lmnLmpoolSet );
               }
               GroupingNode lmnPreCompile = new GroupingNode( lmcomcon, Strings.NodeImplicit, ELMPouSetType.Predefined, lmnLmpoolSet, _tableModelLanguageModel );

               List<ISignature> signs = new List<ISignature>(lmcomcon.SignatureSet);
               // Sorting with the precompile set prefixes each child signature with its parent's
               // name. Children then sort right after their parent.
               SortSignatures( signs, lmcomcon );

               // Add signature nodes to precompile groups or library groups
               if (ELMPouSetType.Library == setType)
               {
                  libraryGroupingNode.AddChildNode( lmnLmpoolSet );
               }

               foreach (ISignature sign in signs)
               {
                  SignatureNode parentSignatureNode = CreateParentSignatureNode( sign, lmnLmpoolSet, lmcomcon, iProjectHandle, htsignature2GroupingNode, lmnPreCompile );
                  // Here the sub-signatures come from the precompile set by object GUID, not from
                  // the signature's own SubSignatures as in the compiled tree.
                  List<ISignature> subsigns = new List<ISignature>(lmcomcon.GetSubSignatureSet( sign.ObjectGuid ));
                  SortSignatures( subsigns, lmcomcon );
                  foreach (ISignature subsign in subsigns)
                  {
                     SignatureNode childNode = new SignatureNode( parentSignatureNode, lmcomcon, subsign, _tableModelLanguageModel );
                     parentSignatureNode.AddChild( childNode );
                  }
               }

               // Add special grouping nodes to precompile groups or library groups
               if (lmnPreCompile.HasChildren)
               {
                  // Empty groups are left out, as in the compiled tree.
                  lmnLmpoolSet.AddChildNode( lmnPreCompile );
               }

               foreach (GroupingNode node in gnodes)
               {
                  if (node.HasChildren)
                  {
                     lmnLmpoolSet.AddChildNode( node );
                  }
               }
               lmnLmpoolSet.Sort();
            }
         }
         // The libraries grouping is attached last, after all library set nodes have been added to
         // it.
         lmnLmpoolSets.AddChild( libraryGroupingNode );

         // refresh the model
         _codeSpyModelListener.SetTableModel( _tableModelLanguageModel );
      }

      /// <summary>
      /// Adds the interface groups collected for a library to that library's node.
      /// </summary>
      /// <param name="libraryNode">the library's grouping node</param>
      /// <param name="groups">the interface groups collected for it</param>
      private static void AddInterfaceGroups( GroupingNode libraryNode, List<GroupingNode> groups )
      {
         foreach( GroupingNode node in groups )
         {
            // A group that holds only its interface is collapsed into that signature node.
            // Example: an "IAxis" group holding only IAxis attaches IAxis directly, while a group
            // also holding "IAxisMove" is attached as a folder.
            if( node.ChildCount == 1 )
            {
               libraryNode.AddChildNode( node.GetChild( 0 ) as SignatureNode );
            }
            else
            {
               libraryNode.AddChildNode( node );
            }
         }
      }

      /// <summary>
      /// Sort signature set of precompile set before insert into tree model
      /// </summary>
      /// <param name="signs">signatures to sort</param>
      /// <param name="precom">precom set of the signatures (or null otherwise)</param>
      private void SortSignatures( List<ISignature> signs, ILMPreCompileSet precom )
      {
         // The signatures are ordered by a key built from their names, using a non-generic
         // SortedList with the default comparer.
         int iRedundanz = 0, iMaxCount = 0;

         System.Collections.SortedList sl = new System.Collections.SortedList( signs.Count );
         foreach (ISignature sign in signs)
         {
            string name = sign.Name;
            iMaxCount++;
            // A parent prefix is added only when a precompile set is given and the parent is found
            // in it.
            if (Guid.Empty != sign.ParentObjectGuid && null != precom)
            {
               ISignature parent = precom.GetSignature( sign.ParentObjectGuid );
               if (null != parent)
               {
                  name = parent.Name + "." + sign.Name;
               }
            }
            // The library path goes in front of everything, so all signatures of a library sort
            // together.
            if (sign.LibraryPath != string.Empty && sign.LibraryPath != null)
            {
               // z.B.: "CH.Libraries.Visu.Internationalization.FB_MessageReceiver"
               name = sign.LibraryPath + "." + name;
            }

            // Duplicate keys get a counter suffix, so Add never throws and both signatures are
            // kept. Example: a second "Pou" becomes "__ERROR__DUPLICATE__Pou__0", and a later
            // duplicate of any name takes counter 1.
            if (sl.ContainsKey( name ))
            {
               name = string.Format("__ERROR__DUPLICATE__{0}__{1}", name, iRedundanz++);
            }
            sl.Add( name, sign );
         }

         // The caller's list is refilled in key order, so the sort works in place.
         signs.Clear();
         foreach (ISignature sign in sl.Values)
         {
            signs.Add( sign );
         }
      }

      /// <summary>
      /// Determine library handle
      /// </summary>
      /// <param name="stLibraryPath">Library path</param>
      /// <returns>handle of library project</returns>
      private int DetermineLibraryProjectHandle( String stLibraryPath )
      {
         int iProjectHandle = 0;
         IProject[] projects = APEnvironment.Engine.Projects.Projects;
         bool bFound = false;
         // The loop stops at the first project whose Id equals the path. The initial 0 is never
         // returned, because no match gives -1.
         for (int i = 0; ((false == bFound) && (i < projects.Length)); ++i)
         {
            bFound = projects[i].Id.Equals(stLibraryPath);
            if (true == bFound)
            {
               iProjectHandle = projects[i].Handle;
            }
         }
         return (false == bFound) ? -1 : iProjectHandle;
      }

      /// <summary>
      /// Determine grouping nodes
      /// </summary>
      /// <param name="precom">language model precompile set</param>
      /// <param name="signature2GroupingNode">mapping between signature and grouping </param>
      /// <param name="node">structured view node</param>
      /// <param name="iProjectHandle">db/source handle</param>
      /// <param name="lstgnNode">found list of grouping nodes</param>
      /// <param name="lmpSetNode">target node to build tree in</param>
      private void DetermineGroupingNodes( ILMPreCompileSet precom,
                                           LDictionary<ISignature, GroupingNode> signature2GroupingNode,
                                           ISVNode node, int iProjectHandle,
                                           List<ILanguageModelNode> lstgnNode, LMPouSetNode lmpSetNode )
      {
         // A structured-view node that has related language model objects gets a grouping node.
         // The node's own signature and each related one are mapped to it, but only top-level
         // signatures with an empty ParentObjectGuid. A later node overwrites the mapping for the
         // same signature.
         List<Guid> listRelatedLanguageModelObjects = new List<Guid>(APEnvironment.LMServiceProvider.LanguageModelProviderService.GetRelatedLanguageModel( node.ObjectGuid ));
         // A node without related objects gets no grouping, but its children are still searched
         // below.
         if (null != listRelatedLanguageModelObjects && 0 < listRelatedLanguageModelObjects.Count)
         {
            ISignature refSign = precom.GetSignature( node.ObjectGuid );
            GroupingNode grouping = new GroupingNode( precom, node, iProjectHandle, lmpSetNode, _tableModelLanguageModel );
            lstgnNode.Add( grouping );
            if (( null != refSign ) && ( Guid.Empty == refSign.ParentObjectGuid ))
            {
               signature2GroupingNode[refSign] = grouping;
            }
            foreach (Guid id in listRelatedLanguageModelObjects)
            {
               refSign = precom.GetSignature( id );
               if (( null != refSign ) && ( Guid.Empty == refSign.ParentObjectGuid ))
               {
                  signature2GroupingNode[refSign] = grouping;
               }
            }
         }
         // The recursion is depth-first into all children, so grouping nodes are listed in tree
         // order.
         foreach (ISVNode child in node.Children)
         {
            DetermineGroupingNodes( precom, signature2GroupingNode, child, iProjectHandle, lstgnNode, lmpSetNode );
         }
      }

      /// <summary>
      /// Determine grouping nodes
      /// </summary>
      /// <param name="precom">language model precompile set</param>
      /// <param name="iProjectHandle">db/source handle</param>
      /// <param name="lstgnNode">found list of grouping nodes</param>
      /// <param name="lmpSetNode">target node to build tree in</param>
      private void DetermineGroupingNodes( ILMPreCompileSet precom, 
                                           LDictionary<ISignature, GroupingNode> signature2GroupingNode,
                                           int iProjectHandle,
                                           List<ILanguageModelNode> lstgnNode, LMPouSetNode lmpSetNode )
      {
         // A negative handle means there is no project, so no structured-view groupings are
         // produced.
         if (0 <= iProjectHandle)
         {
            // The structured view is looked up with a fixed GUID. Only the root's children and
            // their descendants are examined, not the root itself.
            ISVNode root = APEnvironment.ObjectMgr.GetStructuredView( iProjectHandle, GUID_STRUCTUREDVIEW );
            foreach (ISVNode node in root.Children)
            {
               DetermineGroupingNodes( precom, signature2GroupingNode, node, iProjectHandle, lstgnNode, lmpSetNode );
            }
         }
      }

      /// <summary>
      /// Determine grouping nodes
      /// </summary>
      /// <param name="comcon">language model compile context</param>
      /// <param name="signature2GroupingNode">mapping between signature and grouping </param>
      /// <param name="node">structured view node</param>
      /// <param name="iProjectHandle">db/source handle</param>
      /// <param name="lstgnNode">found list of grouping nodes</param>
      /// <param name="lmpSetNode">target node to build tree in</param>
      private void DetermineGroupingNodes( ILMCompiledApplicationSet comcon,
                                           LDictionary<ISignature, GroupingNode> signature2GroupingNode,
                                           ISVNode node, int iProjectHandle,
                                           List<ILanguageModelNode> lstgnNode, LMPouSetNode lmpSetNode )
      {
         // This works like the precompile-set version, but signatures are looked up in the
         // compiled set.
         List<Guid> listRelatedLanguageModelObjects = new List<Guid>(APEnvironment.LMServiceProvider.LanguageModelProviderService.GetRelatedLanguageModel( node.ObjectGuid ));
         if (null != listRelatedLanguageModelObjects && 0 < listRelatedLanguageModelObjects.Count)
         {
            ISignature refSign = comcon.GetSignature( node.ObjectGuid );
            GroupingNode grouping = new GroupingNode( comcon, node, iProjectHandle, lmpSetNode, _tableModelLanguageModel );
            lstgnNode.Add( grouping );
            if (( null != refSign ) && ( Guid.Empty == refSign.ParentObjectGuid ))
            {
               signature2GroupingNode[refSign] = grouping;
            }
            foreach (Guid id in listRelatedLanguageModelObjects)
            {
               refSign = comcon.GetSignature( id );
               if (( null != refSign ) && ( Guid.Empty == refSign.ParentObjectGuid ))
               {
                  signature2GroupingNode[refSign] = grouping;
               }
            }
         }
         // As above, the recursion covers every descendant whether or not the parent got a
         // grouping.
         foreach (ISVNode child in node.Children)
         {
            DetermineGroupingNodes( comcon, signature2GroupingNode, child, iProjectHandle, lstgnNode, lmpSetNode );
         }
      }

      /// <summary>
      /// Determine grouping nodes
      /// </summary>
      /// <param name="comcon">language model compile context</param>
      /// <param name="iProjectHandle">db/source handle</param>
      /// <param name="lstgnNode">found list of grouping nodes</param>
      /// <param name="lmpSetNode">target node to build tree in</param>
      private void DetermineGroupingNodes( ILMCompiledApplicationSet comcon,
                                           LDictionary<ISignature, GroupingNode> signature2GroupingNode,
                                           int iProjectHandle,
                                           List<ILanguageModelNode> lstgnNode, LMPouSetNode lmpSetNode )
      {
         // As in the precompile-set version, a negative handle skips the structured view.
         if (0 <= iProjectHandle)
         {
            ISVNode root = APEnvironment.ObjectMgr.GetStructuredView( iProjectHandle, GUID_STRUCTUREDVIEW );
            foreach (ISVNode node in root.Children)
            {
               DetermineGroupingNodes( comcon, signature2GroupingNode, node, iProjectHandle, lstgnNode, lmpSetNode );
            }
         }
      }

      /// <summary>
      /// Create archive reader from stream (new one, or debug one)
      /// </summary>
      /// <param name="stream">stream to read from (akt. position is used)</param>
      /// <param name="bNew">return if new stream was detected</param>
      /// <returns>archive reader</returns>
      internal static IArchiveReader CreateArchiveReader( Stream stream, out bool bNew )
      {
         // The position is saved so the stream can be rewound after the header check.
         long lPosSave = stream.Position;

         // Create a reader on the stream
         IArchiveReader reader = null;
         // The BinaryReader is never disposed, since disposing it would close the stream that the
         // archive reader still reads.
         BinaryReader binaryReader = new BinaryReader( stream );
         bNew = true;
         try
         {
            // The first two unsigned 32-bit values are compared with the magic constants. A match
            // selects the older reader type and sets bNew to false, and anything else selects the
            // new reader.
            uint iMagic1 = binaryReader.ReadUInt32();
            uint iMagic2 = binaryReader.ReadUInt32();
            if (MAGIC_1 == iMagic1 && MAGIC_2 == iMagic2)
            {
               reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>( GUID_BINARYARCHIVEREADER );
               bNew = false;
            }
            else
            {
               reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>( GUID_NEW_BINARYARCHIVEREADER );
            }
            // The stream is rewound because the reader's Initialize reads the header again itself.
            stream.Position = lPosSave; //initialize Reader uses magic from stream
            System.Diagnostics.Debug.Assert( null != reader );
            // Any exception, for example a stream shorter than eight bytes, makes this method
            // return null instead of a reader.
            reader.Initialize( stream );
         }
         catch
         {
            // Invalid compile info file
            return null;
         }

         return reader;
      }

      /// <summary>
      /// Is the current function or method name selected
      /// </summary>
      /// <param name="currentNode">Signature</param>
      /// <param name="stName">The name of expression</param>
      /// <returns>Was the function or method word selected/hovered?</returns>
      /// <summary>
      /// Parses the text as an expression and typifies it in the scope of the signature.
      /// </summary>
      private static IExpression4 TypifyCode( string stCode, Guid gdApplication, int iSignatureId )
      {
         // The text is scanned and parsed as one expression, then typified in the context of the
         // given application and signature.
         IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( stCode, false, false, false, false );
         IExpression expression = ((IParser2)APEnvironment.LanguageModelMgr.CreateParser( scanner )).ParseExpression();
         IExpressionTypifier2 typifier = APEnvironment.LanguageModelMgr.CreateTypifier( gdApplication, iSignatureId, false, true ) as IExpressionTypifier2;
         // Typification is skipped if parsing gave null or the typifier lacks
         // IExpressionTypifier2. The result is null if the expression is not an IExpression4.
         if (expression != null && typifier != null)
            typifier.TypifyExpression( expression );
         return expression as IExpression4;
      }

      /// <summary>
      /// The result is true only for a function or method node whose display name equals the text,
      /// ignoring case. Example: a method node "Start" with text "start" gives true, while a
      /// function block node with the same name gives false.
      /// </summary>
      private bool FunctionOrMethodNameSelected( SignatureNode currentNode, string stName )
      {
         String org = currentNode.DisplayName;
         if (Operator._Function == currentNode.Signature.POUType || Operator._Method == currentNode.Signature.POUType)
         {
            if (org.Equals( stName, StringComparison.InvariantCultureIgnoreCase ))
            {
               return true;
            }
         }
         return false;
      }

      /// <summary>
      /// Is we in ElreVia debug mode or user mode
      /// </summary>
      private static bool DebugMode
      {
         get
         {
            // This reads the engine's command-line switches through IEngine9 on every access.
            return (APEnvironment.Engine as PELTELOR.ElreVia.Core.IEngine9).CommandLineManager.HasSwitch( "debug" );
         }
      }

      /// <summary>
      /// Populate signature detail view
      /// </summary>
      /// <param name="node">Node to show</param>
      /// <param name="detailsView">Details view to show details in</param>
      public void Populate( SignatureNode node, ISignatureDetailsView detailsView )
      {
         // The walk climbs from the node toward the root and stops at the first node whose set is
         // a compiled application set. A node without a parent is never examined.
         ILanguageModelNode parentNode = node;
         bool seachDone = false;
         ILMCompiledApplicationSet coco = null;
         while (false == seachDone && null != parentNode?.Parent)

         {
            coco = parentNode.LMPouSet as ILMCompiledApplicationSet;
            if (null == coco)
            {
               // If a parent is not an ILanguageModelNode, parentNode becomes null and the loop
               // ends with coco null.
               parentNode = parentNode.Parent as ILanguageModelNode;
            }
            else
            {
               seachDone = true;
            }
         }
         if (null != coco)
         {
            // The found set is replaced by the compile service's current set for the same
            // application, so the view shows the latest compile result. This may be null.
            coco = APEnvironment.LMServiceProvider.CompileService.GetCompiledApplicationSet( ((ILMPouSet)coco).ApplicationGuid );
         }
         // Views outside a compiled application branch get a null set.
         detailsView.ShowDetails( node.Signature, node, coco, this );
      }

      /// <summary>
      /// Populate poolset detail view
      /// </summary>
      /// <param name="node">Node to show</param>
      /// <param name="detailsView">Details view to show details in</param>
      public void Populate( LMPouSetNode node, ILMPouSetDetailsView detailsView )
      {
         // Pool set views need only the set itself.
         detailsView.ShowDetails( node.LMPouSet );
      }
      #endregion

      #region Fields
      /// <summary>
      /// CreateArchiveReader compares these two constants with the first two 32-bit values of a
      /// compile-info file to choose the reader type.
      /// </summary>
      private static readonly uint MAGIC_1 = 0x85301D21;
      private static readonly uint MAGIC_2 = 0x076FFC6A;

      /// <summary>
      /// Component GUIDs used by CreateArchiveReader to create either reader implementation.
      /// </summary>
      private static readonly Guid GUID_BINARYARCHIVEREADER = new Guid( "{FC219EFA-AD09-425e-9F61-DD7D291245D0}" );
      private static readonly Guid GUID_NEW_BINARYARCHIVEREADER = new Guid( "{786C81E3-E4AF-43b8-A8E3-C458229C1E85}" );
      #endregion
      #region Members

      // internal language model node representation (sorted, hierarchical)
      private LanguageModelTableModel _tableModelLanguageModel;

      // FindSignature dialog
      private FindSignatureDialog _findSignatureDialog;

      // View's model listener
      private ICodeSpyModelListener _codeSpyModelListener;

      // search start nodes
      private ICollection<ILanguageModelNode> _searchStartNodes;

      // currently selected node in browser
      private ILanguageModelNode _selectedNode;

      // LanguageModel.PreCompileSet for 'Cross References...' action
      private ILMCompiledApplicationSet _lmpouSet;

      // stInitialString for 'NewSearch' action
      private String _stInitialString = String.Empty;

      //Richtige GUID
      private readonly Guid GUID_STRUCTUREDVIEW = new Guid( "{21AF5390-2942-461a-BF89-951AAF6999F1}" );

      /// <summary>
      /// Appended to captions of views whose signature was deleted or renamed.
      /// </summary>
      const string HINT_DELETED = "†";

      /// <summary>
      /// Appended to captions of views whose compiled signature changed but is not yet recompiled.
      /// </summary>
      const string HINT_MODIFIED = "*";

      /// <summary>
      /// Set once in the constructor and never null afterwards. It holds the tracked views and the
      /// loaded compile-info sets.
      /// </summary>
      private readonly PreservableData    _preservableData;

      /// <summary>
      /// Created per compiled set in BuildCompiledApplicationSetTree, cleared by a clean
      /// OnCodeChanged, and read by IsExplicitlyKnownInternally.
      /// </summary>
      private PredefinedLanguageModelProvider _profilerLMProvider;

      #endregion
   }
}
