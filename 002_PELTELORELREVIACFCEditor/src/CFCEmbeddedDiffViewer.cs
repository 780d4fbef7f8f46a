/*
 * Shows two CFC implementation objects side by side as a diff and lets the user accept right-side
 * changes into a working copy of the left one. Initialize loads cloned copies of both stored
 * objects. UpdateContents then builds and calculates an ICFCDiff over those copies. The navigation
 * and accept members work on the diff's virtual element indices, which both viewers share.
 * Accepting deletes and inserts cloned items in the left viewer's object and rebuilds their
 * connections, recording replacement ids in _convertedIds and inserted items in _acceptedItems.
 * Finish writes the left viewer's items back to the stored left object, and scrolling and page
 * selection are mirrored between the two viewers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{

	/// <summary>
	/// Call Initialize and then UpdateContents before any navigation or accept member, since those
	/// read _cfcDiff and the cloned implementation objects without checking for null.
	/// </summary>
	[TypeGuid("{39F913BE-55A2-4F63-A678-37EBFE9439D7}")]
	public class CFCEmbeddedDiffViewer : UserControl, ICFCEmbeddedDiffViewer, IEmbeddedDiffViewer2
	{
		/// <summary>
		/// default constructor
		/// </summary>
		public CFCEmbeddedDiffViewer()
		{
			// The viewers are created before InitializeComponent because it places them in the
			// split container panels and sets their properties; the left one is built with true,
			// the right one with false.
			if (_leftCFCViewer == null)
			{
				_leftCFCViewer = new CFCViewer(true);
			}

			if (_rightCFCViewer == null)
			{
				_rightCFCViewer = new CFCViewer(false);
			}

			InitializeComponent();

			// Each viewer is linked to the other only after both exist and are laid out.
			_leftCFCViewer.SetBuddyViewer(_rightCFCViewer);
			_rightCFCViewer.SetBuddyViewer(_leftCFCViewer);
		}

		/// <summary>
		/// Forwards focus entry from either pane so that handlers on this control's own Enter event
		/// also run.
		/// </summary>
		private void OnCFCViewerEnter(object sender, EventArgs e)
		{
			OnEnter(e);
		}


		#region IEmbeddedDiffViewer Members

		/// <summary>
		/// Stores the compare parameters, points both viewers at their project and object, and
		/// gives each one a wrapper holding a fresh clone of its stored implementation object;
		/// those clones become _leftImplObj and _rightImplObj, which UpdateContents diffs.
		/// </summary>
		public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace, bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ICFCImplementationObjectProvider implObjProvider)
		{
            // The provider is required because CreateWrapper and Finish both resolve
            // implementation objects through it.
            if (implObjProvider == null)
            { 
                throw new ArgumentNullException("CFCImplementationObjectProvider");
            }
			_nLeftProjectHandle = nLeftProjectHandle;
			_leftObjectGuid = leftObjectGuid;
			_nRightProjectHandle = nRightProjectHandle;
			_rightObjectGuid = rightObjectGuid;
			_bIgnoreWhitespace = bIgnoreWhitespace;
			_bIgnoreComments = bIgnoreComments;
			_bIgnoreProperties = bIgnoreProperties;
			_stLeftLabel = stLeftLabel;
			_stRightLabel = stRightLabel;
			_implObjProvider = implObjProvider;

			_leftCFCViewer.ProjectHandle = _nLeftProjectHandle;
			_leftCFCViewer.ObjectGuid = _leftObjectGuid;
			_rightCFCViewer.ProjectHandle = _nRightProjectHandle;
			_rightCFCViewer.ObjectGuid = _rightObjectGuid;

			// Passing null makes CreateWrapper read and clone the stored object instead of reusing
			// a given one.
			_leftCFCViewer.Initialize(this.CreateWrapper(true, null));
			_rightCFCViewer.Initialize(this.CreateWrapper(false, null));

			_rightCFCViewer.Enter += OnCFCViewerEnter;
			_leftCFCViewer.Enter += OnCFCViewerEnter;
		}

		/// <summary>
		/// Builds the wrapper a viewer edits. When impl is null, the stored object for that side is
		/// read, its implementation object is cloned, and the clone gets the original's OwnerObject
		/// and is kept in the side's field. Edits in the viewer therefore change only the clone
		/// until Finish writes back. A non-null impl is used as given, and the side's field is left
		/// alone.
		/// </summary>
		CFCCompareWrapper CreateWrapper(bool bLeft, ICFCImplementationObject impl)
		{
			CFCCompareWrapper wrapper = new CFCCompareWrapper();
			wrapper.OriginalImplementationObjectProvider = _implObjProvider;
			if (bLeft)
			{
				ICFCImplementationObject leftImplObj2 = null;
				if (impl == null)
				{
					IObject o = APEnvironment.ObjectMgr.GetObjectToRead(_nLeftProjectHandle, _leftObjectGuid).Object;
					ICFCImplementationObject o2 = _implObjProvider.GetCFCImplementationObject(o);
					// The clone is assumed to implement both ICloneable and IEmbeddedObject, the
					// same as the object it comes from.
					leftImplObj2 = (o2 as ICloneable).Clone() as ICFCImplementationObject;
					(leftImplObj2 as IEmbeddedObject).OwnerObject = (o2 as IEmbeddedObject).OwnerObject;
					_leftImplObj = leftImplObj2;
				}
				wrapper.ImplementationObject = impl == null ? leftImplObj2 : impl;
			}
			else
			{
                ICFCImplementationObject rightImplObj2 = null;
				if (impl == null)
				{
                    IObject o = APEnvironment.ObjectMgr.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid).Object;
                    ICFCImplementationObject o2 = _implObjProvider.GetCFCImplementationObject(o);
                    rightImplObj2 = (o2 as ICloneable).Clone() as ICFCImplementationObject;
                    (rightImplObj2 as IEmbeddedObject).OwnerObject = (o2 as IEmbeddedObject).OwnerObject;
                    _rightImplObj = rightImplObj2;

				}
				wrapper.ImplementationObject = impl == null ? rightImplObj2 : impl;
			}
			return wrapper;
		}

		/// <summary>
		/// Rebuilds the diff from scratch on each call, using the cloned objects from Initialize
		/// and the ignore flags stored there, so any earlier diff and its accept states are
		/// dropped.
		/// </summary>
		public void UpdateContents(bool bOpposeChanges)
		{
			_leftCFCViewer.ProjectHandle = _nLeftProjectHandle;
			_leftCFCViewer.ObjectGuid = _leftObjectGuid;
			_rightCFCViewer.ProjectHandle = _nRightProjectHandle;
			_rightCFCViewer.ObjectGuid = _rightObjectGuid;

			_bOpposeChanges = bOpposeChanges;

			_cfcDiff = APEnvironment.CreateCFCDiff();

			_cfcDiff.Initialize(_leftImplObj, _rightImplObj, _bIgnoreWhitespace, _bIgnoreComments, bOpposeChanges);
			// Both viewers receive the same diff instance, so their virtual element indices refer
			// to the same rows.
			_leftCFCViewer.SetDiff(_cfcDiff);
		    _rightCFCViewer.SetDiff(_cfcDiff);

            _cfcDiff.Calculate();

			ICFCImplementationObject virtualLeftImpl = _cfcDiff.VirtualLeftCFCImplementationObject;
			ICFCImplementationObject virtualRightImpl = _cfcDiff.VirtualRightCFCImplementationObject;

            // Redraw runs after Calculate so the viewers draw the computed virtual items and
            // shadows.
            Redraw();
		}

		/// <summary>
		/// Writes the accepted result back to the stored left object. It runs only when bCommit is
		/// set and at least one row is Accepted.
		/// </summary>
		public void Finish(bool bCommit)
		{
			// done in left viewer
			if (!bCommit || !IsDirty())
			{
				return;
			}

			IMetaObject metaObj = null;
			try
			{
				// The left object is opened for modification; the finally block hands it back
				// through SetObject whenever it was obtained, including when an exception is
				// thrown while the items are copied.
				metaObj = APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
				Debug.Assert(metaObj != null);

				ICFCImplementationObject impl = _implObjProvider.GetCFCImplementationObject(metaObj.Object);
				Debug.Assert(impl != null);

				// The stored items and, for routing objects, their control points and paths are
				// cleared first so that the item list from the left viewer replaces them entirely.
				impl.Items.Clear();
				if (impl is ICFCRoutingImplementationObject)
				{
					(impl as ICFCRoutingImplementationObject).RoutingPaths.ClearControlpoints();
					(impl as ICFCRoutingImplementationObject).RoutingPaths.Clear();
				}

				foreach (ICFCItem item in _leftCFCViewer.Adapter.Host.ImplementationObject.Items)
				{
					// Modification markers are cleared on each item and on a page's name and
					// description texts, so the written object carries no diff state.
					ModificationsClearerVisitor.ClearModification(item as ICFCModification);
					if (item is ICFCPage)
					{
						ModificationsClearerVisitor.ClearModification(((ICFCPage)item).Name as ICFCModification);
						ModificationsClearerVisitor.ClearModification(((ICFCPage)item).Description as ICFCModification);
					}
					// OwningList is reset before the item is added, because the item is moved out
					// of the viewer's list into the stored object's list.
					item.OwningList = null;
					impl.Items.Add(item);
				}

			}
            finally
			{
				if (metaObj != null)
				{
					APEnvironment.ObjectMgr.SetObject(metaObj, true, this);
				}
			}

		}

		public Control EmbeddedControl
		{
			get { return this; }
		}

		public Control[] Panes
		{
			get { return new Control[] { _leftCFCViewer, _rightCFCViewer }; }
		}

		/// <summary>
		/// Looks forward from just after the selected diff, or from just after the selection when
		/// it has no diff. With nothing focused the selection is -1, so the search starts at
		/// element 0.
		/// </summary>
		public bool CanNextDiff
		{
			get
			{
				int nStart, nAnchor, nEnd;
				int start;
				if (GetSelectedDiffRange(false, out nStart, out nAnchor, out nEnd))
				{
					start = nEnd + 1;
				}
				else
				{
					start = SelectedVirtualElement + 1;
				}

				for (int i = start; i < _cfcDiff.VirtualItemCount; i++)
				{
					if (_cfcDiff.GetDiffState(i) != DiffState.None)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Returns true when the selected element carries a diff state. With bBlock set, the range
		/// grows outward over neighbouring elements that also differ. Example: states None, Added,
		/// Changed, None with element 2 selected give start 1, anchor 2, end 2. Without bBlock all
		/// three outputs equal the selection.
		/// </summary>
		private bool GetSelectedDiffRange(bool bBlock, out int nStartVirtualElement, out int nAnchorVirtualElement, out int nEndVirtualElement)
		{
			nStartVirtualElement = nAnchorVirtualElement = nEndVirtualElement = SelectedVirtualElement;
			// A negative selection means neither viewer has focus, so there is no range.
			if (nAnchorVirtualElement < 0)
			{
				return false;
			}

			DiffState diffState = (_cfcDiff != null) && (nAnchorVirtualElement >= 0) && (nAnchorVirtualElement < _cfcDiff.VirtualItemCount) ? _cfcDiff.GetDiffState(nAnchorVirtualElement) : DiffState.None;
			if (bBlock && diffState != DiffState.None)
			{
				for (int i = nStartVirtualElement; i >= 0; i--)
				{
					if (_cfcDiff.GetDiffState(i) == DiffState.None)
					{
						break;
					}
					nStartVirtualElement = i;
				}

				for (int i = nEndVirtualElement; i < _cfcDiff.VirtualItemCount; i++)
				{
					if (_cfcDiff.GetDiffState(i) == DiffState.None)
					{
						break;
					}
					nEndVirtualElement = i;
				}
			}

			return diffState != DiffState.None;
		}

		/// <summary>
		/// Reads the selection from whichever viewer holds focus, checking the left one first, and
		/// returns -1 when neither does. Setting it selects the same virtual index in both viewers.
		/// </summary>
		private int SelectedVirtualElement
		{
			get
			{
				if (_leftCFCViewer.ContainsFocus)
				{
					return _leftCFCViewer.SelectedElement;
				}
				else if (_rightCFCViewer.ContainsFocus)
				{
					return _rightCFCViewer.SelectedElement;
				}
				else
				{
					return -1;
				}
			}
			set
			{
				_leftCFCViewer.SelectedElement = value;
				_rightCFCViewer.SelectedElement = value;
			}
		}

		/// <summary>
		/// Selects the first differing element after the current diff or selection, using the same
		/// start rule as CanNextDiff; the selection is left unchanged when none follows.
		/// </summary>
		public void NextDiff()
		{
			int nStart, nAnchor, nEnd;
			int start;
			if (GetSelectedDiffRange(false, out nStart, out nAnchor, out nEnd))
			{
				start = nEnd + 1;
			}
			else
			{
				start = SelectedVirtualElement + 1;
			}

			for (int i = start; i < _cfcDiff.VirtualItemCount; i++)
			{
				if (_cfcDiff.GetDiffState(i) != DiffState.None)
				{
					SelectedVirtualElement = i;
					break;
				}
			}
		}

		/// <summary>
		/// Mirrors CanNextDiff, searching backward from just before the start of the current diff.
		/// </summary>
		public bool CanPreviousDiff
		{
			get
			{
				int nStart, nAnchor, nEnd;
				int start;
				if (GetSelectedDiffRange(false, out nStart, out nAnchor, out nEnd))
				{
					start = nStart - 1;
				}
				else
				{
					start = SelectedVirtualElement - 1;
				}

				for (int i = start; i >= 0; i--)
				{
					if (_cfcDiff.GetDiffState(i) != DiffState.None)
					{
						return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// After finding the nearest earlier differing element, the inner loop walks back to the
		/// first element of that run. Example: states None, Added, Added, None, Changed with
		/// element 4 selected stop at 2, walk back to 0, and select 1.
		/// </summary>
		public void PreviousDiff()
		{
			int nStart, nAnchor, nEnd;
			int i;
			if (GetSelectedDiffRange(false, out nStart, out nAnchor, out nEnd))
			{
				i = nStart - 1;
			}
			else
			{
				i = SelectedVirtualElement - 1;
			}

			for (; i >= 0; i--)
			{
				if (_cfcDiff.GetDiffState(i) != DiffState.None)
				{
					for (; i >= 0; i--)
					{
						if (_cfcDiff.GetDiffState(i) == DiffState.None)
						{
							break;
						}
					}
					SelectedVirtualElement = i + 1;
					break;
				}
			}
		}

		public bool CanAcceptBlock
		{
			get
			{
				return false;
			}
		}

		public void AcceptBlock()
		{

		}

		/// <summary>
		/// True when the focused selection lies on a differing element.
		/// </summary>
		public bool CanAcceptSingle
		{
			get
			{
				return SelectedDiffState != DiffState.None;
			}
		}

		/// <summary>
		/// Toggles the accept state of the selected element. Because the range is fetched without
		/// bBlock, start and end equal the selection, so exactly one element is toggled.
		/// </summary>
		public void AcceptSingle()
		{
			int nStart, nAnchor, nEnd;

			if (!GetSelectedDiffRange(false, out nStart, out nAnchor, out nEnd))
			{
				return;
			}
			// When exactly one side uses the legacy execution order, accepting is refused with a
			// prompt that the user can switch off through the do-not-warn-again key.
			if(
                ((Common.UseLegacyExecutionOrder(_nLeftProjectHandle, _leftObjectGuid) == true) && (Common.UseLegacyExecutionOrder(_nRightProjectHandle, _rightObjectGuid) == false) ) || 
                ((Common.UseLegacyExecutionOrder(_nLeftProjectHandle, _leftObjectGuid) == false) && (Common.UseLegacyExecutionOrder(_nRightProjectHandle, _rightObjectGuid) == true))
              )
            {
                APEnvironment.MessageService.Prompt(Strings.CompareWarnAutoDataflowOnOneSide, PromptChoice.OK, PromptResult.OK, Strings.DoNotWarnAgain, "Warn_CFC_AutoDataflowMode", "CompareWarnDataFlow");
                return;
            }

            //In case of dataflow layout auto we cannot accept changes leading to a new start of feedback.
            if (Common.UseLegacyExecutionOrder(_nLeftProjectHandle, _leftObjectGuid) == false)
            {
                IDiffItem currentItem = _cfcDiff.GetDiffItem(SelectedVirtualElement);
                if (_cfcDiff.OnlyExecutionOrderChanged(currentItem) && _cfcDiff.StartOfFeedbackChanged(currentItem))
                {
                    APEnvironment.MessageService.Prompt(Strings.CompareWarnStartOfFeedback, PromptChoice.OK, PromptResult.OK, Strings.DoNotWarnAgain, "Warn_CFC_StartOfFeedback", "CompareStartOfFeedback");
                    return;
                }
            }

			try
			{
				// Accepted and any state other than NotAccepted switch to NotAccepted; only
				// NotAccepted switches to Accepted.
				AcceptState acceptState = (_cfcDiff.GetAcceptState(nAnchor) == AcceptState.NotAccepted ? AcceptState.Accepted : AcceptState.NotAccepted);
				for (int i = nStart; i <= nEnd; i++)
				{
					SetAcceptState(i, acceptState);
				}
			}
			catch (Exception ex)
			{
				// Failures are shown to the user with message and stack trace rather than
				// rethrown, so a failed accept leaves the viewer open.
				StringBuilder sb = new StringBuilder();
                sb.AppendLine(ex.Message);
                if (!string.IsNullOrEmpty(ex.StackTrace))
                {
                    sb.AppendLine(ex.StackTrace); 
                }
                APEnvironment.MessageService.Error(sb.ToString(), "CFCErrorAcceptSingle");
			}
		}

		/// <summary>
		/// Cloned copies made by CreateWrapper; UpdateContents diffs them, and the add and delete
		/// helpers read their item lists and connections.
		/// </summary>
		private ICFCImplementationObject _leftImplObj;
		private ICFCImplementationObject _rightImplObj;

		/// <summary>
		/// Applies one accept state to one virtual element. The diff records the state first. The
		/// left view's object is then edited inside a viewer update, and the diff and left viewer
		/// are refreshed from that object. With bIncludeRedraw false, the caller must redraw
		/// afterwards.
		/// </summary>
		private void SetAcceptState(int nVirtualElement, AcceptState acceptState, bool bIncludeRedraw = true)
		{
			ICFCImplementationObject impl = _cfcDiff.VirtualLeftCFCImplementationObject;

			// Call this to set the acceptState in CFCImplAdapter.DiffSet
            // Do not relay on AcceptState in other objects 
			_cfcDiff.SetAcceptState(nVirtualElement, acceptState, impl);

			// Call this to delete/add items out of impl and clear the DiffId of the impl Items. The
			// left view shows impl, so it is kept in an update meanwhile, as while an editor action
			// runs, and is drawn again once all items are in place.
			_leftCFCViewer.Adapter.BeginUpdate(true);
			try
			{
				// Dispatches to the overload that chooses add, delete or text update from which
				// sides of the diff item exist.
				SetAcceptState(impl, nVirtualElement);
			}
			finally
			{
				_leftCFCViewer.Adapter.EndUpdate(true);
			}

			if (impl == null)
			{
				return;
			}

			// Get the left item corresponding to the virtual element
			ICFCItem item = _cfcDiff.GetVirtualLeftItem(nVirtualElement);

			// Set the implementation object of the left view to the corrected one where the accepted items has been changed
			_leftCFCViewer.SetImplementationObject(impl);

			// Remove difference from the shadow elements
			_leftCFCViewer.RemoveShadowItem(item);

			_cfcDiff.ReplaceImplementationObject(impl, true);

            (_leftCFCViewer.Editor as CFCEditor).ReloadListView();
			// Cached connections are dropped, since accepting may have removed or recreated
			// connections under new ids.
			_leftCFCViewer.Adapter.ClearConnectionCaches();

			if (bIncludeRedraw)
			{
				Redraw();

				// deselect after redraw to empty the saved selected connection and moving element from cfcEditor
				_leftCFCViewer.SelectedElement = -1;
				_rightCFCViewer.SelectedElement = -1;
			}
		}

		/// <summary>
		/// Chooses the structural edit for one virtual element and returns the item that ends up
		/// representing it, or null when nothing is inserted.
		/// </summary>
		private ICFCItem SetAcceptState(ICFCImplementationObject impl, int nVirtualElement)
		{
			IDiffItem diff = _cfcDiff.GetDiffItem(nVirtualElement);
			ICFCItem item = null;

            bool bOnlyExecutionOrderChanged = _cfcDiff.ExecutionOrderChanged(diff.LeftItem as ICFCElement, diff.RightItem as ICFCElement);

            // Rows with no diff state are skipped unless only their execution order differs.
            if((diff.DiffState == DiffState.None) && (bOnlyExecutionOrderChanged == false))
            {
                return null;
            }

            int indexImplementationObject;
            AcceptState acceptState;

            // For an execution-order-only change, the matching left item is just marked accepted
            // and nothing is inserted or removed.
            if (bOnlyExecutionOrderChanged && (diff.RightItem is ICFCItem))
            {
                ICFCItem changedExecutionOrder = (diff.RightItem as ICFCItem);
                ICFCModification itemInImpl = impl.Find(changedExecutionOrder.Id) as ICFCModification;
                if (itemInImpl != null)
                {
                    itemInImpl.Accepted = true;
                }

                return changedExecutionOrder;
            }

            
			indexImplementationObject = -1;

			acceptState = _cfcDiff.GetAcceptState(nVirtualElement);

			// Right-only item. Accepting inserts a copy unless one is already recorded for this
			// element. Un-accepting removes the recorded copy.
			if (diff.RightItem != null && diff.LeftItem == null)
			{
				if (acceptState != AcceptState.NotAccepted)
				{
                    if (_acceptedItems.ContainsKey(nVirtualElement))
                    {
                        return null;
                    }
                    // The copy keeps the right-side position when that index fits in the left
                    // list, and is appended otherwise. Example: right index 3 with 5 left items
                    // inserts at 3; right index 7 appends.
                    if (_rightImplObj.Items.IndexOf(diff.RightItem as ICFCItem) <= _leftImplObj.Items.Count)
                    {
                        item = PerformAcceptedAdd(diff, nVirtualElement, impl, bOnlyExecutionOrderChanged, _rightImplObj.Items.IndexOf(diff.RightItem as ICFCItem));
                    }
                    else
                    {
                        item = PerformAcceptedAdd(diff, nVirtualElement, impl, bOnlyExecutionOrderChanged, -1);
                    }
				}
				else
				{
					PerformAcceptedDelete(nVirtualElement, impl, null, out indexImplementationObject);
				}
			}
			else if (diff.RightItem == null && diff.LeftItem != null)
			{
				Rectangle bounds;
				int indexInDiffSet;
				
				// An item that exists only on the left is removed together with its diff id when
				// accepted; un-accepting puts it back before the first item that followed it in the
				// left body, under its diff id again.
				if (acceptState != AcceptState.NotAccepted)
				{
					PerformDelete(diff.LeftItem as ICFCItem, impl, false, out bounds, out indexImplementationObject, out indexInDiffSet);

					_cfcDiff.RemoveLeftDiffId((diff.LeftItem as ICFCItem).Id);
				}
				else if (impl.Find((diff.LeftItem as ICFCItem).Id) == null)
				{
					impl.Items.Insert(impl.Items.Cast<ICFCItem>().TakeWhile(other => _cfcDiff.GetLeftDiffIndex(other.Id) < nVirtualElement).Count(), diff.LeftItem as ICFCItem);
					_cfcDiff.ReplaceLeftDiffId((diff.LeftItem as ICFCItem).Id, (diff.LeftItem as ICFCItem).Id, nVirtualElement);
				}
			}
			else if (diff.RightItem != null && diff.LeftItem != null)
			{
				// Items of different types on the two sides are not replaced.
				if (diff.LeftItem.GetType() != diff.RightItem.GetType())
				{
                    return null;
				}

				// Set to not accepted while no earlier accept has replaced it, the left item stays as
				// it is.
				if (acceptState == AcceptState.NotAccepted && !_acceptedItems.ContainsKey(nVirtualElement))
				{
					return null;
				}

				// An element on both sides is removed, preferring an earlier accepted copy, and
				// the copy of the right element is inserted at the index just freed.
				if (diff.LeftItem is ICFCElement)
				{
                    PerformAcceptedDelete(nVirtualElement, impl, (diff.LeftItem as ICFCItem), out indexImplementationObject);
				}
				else if (diff.LeftItem is ICFCText)
				{
					// For texts, the left page text takes the right text in place; the add that
					// follows inserts a clone into the object only for elements and pages.
					PerformTextUpdate(diff.LeftItem as ICFCText, diff.RightItem as ICFCText, impl);
				}

				item = PerformAcceptedAdd(diff, nVirtualElement, impl, bOnlyExecutionOrderChanged, indexImplementationObject);
			}

			return item;
		}

        /// <summary>
        /// Maps a virtual element index to the item the last accept inserted for it. Un-accepting
        /// uses it to remove that exact copy, and for right-only items its key blocks a second
        /// insert.
        /// </summary>
        private LDictionary<int, ICFCItem> _acceptedItems = new LDictionary<int, ICFCItem>();

        /// <summary>
        /// Inserts a copy of the right item, registers its new id with the diff under index -1, and
        /// records it for the virtual element, even when the add returned null.
        /// </summary>
        private ICFCItem PerformAcceptedAdd(IDiffItem diff, int nVirtualElement, ICFCImplementationObject impl, bool bOnlyExecutionOrderChanged, int nIndexImplementationObject = -1)
        {
			ICFCItem item = PerformAdd(diff, impl, Rectangle.Empty, nIndexImplementationObject, bOnlyExecutionOrderChanged, nVirtualElement);
            if (item != null)
            {
                _cfcDiff.ReplaceLeftDiffId(item.Id, item.Id, -1);
            }
			_acceptedItems[nVirtualElement] = item;
			return item;
		}


        /// <summary>
        /// Removes the copy recorded for this element if one exists, and otherwise the given item;
        /// with neither, nothing is removed and the index stays -1. The out index is where the
        /// removed item sat, so the caller can insert a replacement there.
        /// </summary>
        private void PerformAcceptedDelete(int nVirtualElement, ICFCImplementationObject impl, ICFCItem itemToDelete, out int indexImplementationObject)
        {
            indexImplementationObject = -1;

			ICFCItem item;
			if (_acceptedItems.TryGetValue(nVirtualElement, out item))
			{
				Rectangle bounds;
				int indexInDiffSet;
				PerformDelete(item, impl, false, out bounds, out indexImplementationObject, out indexInDiffSet);
				_cfcDiff.RemoveLeftDiffId(item.Id);

				_acceptedItems.Remove(nVirtualElement);
			}
			else if (itemToDelete != null)
			{
				Rectangle bounds;
				int indexInDiffSet;
				PerformDelete(itemToDelete, impl, false, out bounds, out indexImplementationObject, out indexInDiffSet);
				_cfcDiff.RemoveLeftDiffId(itemToDelete.Id);
			}
		}

		/// <summary>
		/// Removes an item from impl and reports its former index and diff index. Connections
		/// attached to a removed element are removed too, together with all connections of elements
		/// that belong to a removed page.
		/// </summary>
		private void PerformDelete(ICFCItem leftItem, ICFCImplementationObject impl, bool bOnlyExecutionOrderChanged, out Rectangle bounds, out int indexImplementationObject, out int indexDiff)
        {
			bounds = Rectangle.Empty;
			indexDiff = -1;
			indexImplementationObject = -1;
			Rectangle oldBounds = Rectangle.Empty;
			if (bOnlyExecutionOrderChanged)
			{
				return;
			}
			// Get the index in the implementation object where we perform some changes
			indexImplementationObject = impl.Items.IndexOf(leftItem);

			if (leftItem is ICFCElement)
			{
				// fixed TREECAT00026041: A connection has to be deleted if a connetced element is deleted.
				foreach (ICFCConnection con in Common.GetAssociatedConnections(_leftImplObj, leftItem as ICFCElement))
				{
					long convertedConnectionId;
					// A connection may already have been recreated by an earlier accept under a
					// new id, so it is looked up by its own id first and then by its converted id.
					ICFCItem connectionItem = impl.Items.Cast<ICFCItem>().FirstOrDefault(p => p.Id == (con as ICFCItem).Id);
					if (connectionItem == null && _convertedIds.TryGetValue((con as ICFCItem).Id, out convertedConnectionId))
					{
						connectionItem = impl.Items.Cast<ICFCItem>().FirstOrDefault(p => p.Id == convertedConnectionId);
					}
					if (connectionItem != null)
					{
						Common.RemoveConnectionOutOfRoutingTable((impl as ICFCRoutingImplementationObject).RoutingPaths, connectionItem as ICFCConnection, true);
						impl.Items.Remove(connectionItem);
					}
				}
				oldBounds = leftItem.Bounds;
			}
			// fixed TREECAT00026042: A connection must be deleted if a page is deleted.
			if (leftItem is ICFCPage)
			{
				LList<ICFCConnection> cLLConnections = new LList<ICFCConnection>();
				// The elements
				
				var query1 = from p in impl.Items.Cast<ICFCItem>()
							 where p is ICFCElement2 && (p as ICFCElement2).OwningPageId == leftItem.Id
							 select p as ICFCElement;

					// Each connection is collected once, even when both of its ends are elements
					// of the page.
					foreach (var elementItem in query1)
					{
						// The connection associated with the element in elementItem
						foreach (ICFCConnection con in Common.GetAssociatedConnections(impl, elementItem))
						{
							if (!cLLConnections.Contains(con))
							{
								cLLConnections.Add(con);
							}
						}
					}
				cLLConnections.ForEach(p=> impl.Items.Remove(p as ICFCItem));
				(_leftCFCViewer.Editor as CFCEditor).SelectedPageIds = new long[0];
			}

				// Remove the cfcItem over return value index
				long convertedId;
				// When the item itself is missing but _convertedIds maps its id to a replacement,
				// the replacement is removed instead. Example: an id 10 mapped to 42 removes item
				// 42 and reports 42's index.
				if (indexImplementationObject == -1 && _convertedIds.TryGetValue(leftItem.Id, out convertedId))
				{
					indexImplementationObject = impl.Items.IndexOf(convertedId);
					impl.Items.Remove(convertedId);
					indexDiff = _cfcDiff.GetLeftDiffIndex(convertedId);
				}
				else
				{
					impl.Items.Remove(leftItem);
					indexDiff = _cfcDiff.GetLeftDiffIndex(leftItem.Id);
				}

                bounds = oldBounds;
		}

		/// <summary>
		/// Copies the right text into the matching name or description of the corresponding page in
		/// impl, found by the page's id. The text is then marked accepted and its modification
		/// markers cleared. Texts that do not belong to a page are left unchanged.
		/// </summary>
		private void PerformTextUpdate(ICFCText leftText, ICFCText rightText, ICFCImplementationObject impl)
		{
			// Get the root parent item in the editor's item hierarchure
			ICFCItem rootParent = leftText as ICFCItem;
			// Climbs owning lists until the owner is no longer an item, reaching the top-level
			// item that holds the text.
			while (rootParent != null && rootParent.OwningList != null && rootParent.OwningList.Owner is ICFCItem)
			{
				rootParent = rootParent.OwningList.Owner as ICFCItem;
			}

			// Do we have a page?
			if (rootParent != null && rootParent is ICFCPage)
			{
				// Is the text of page the leftItem
				ICFCPage page = impl.Find(rootParent.Id) as ICFCPage;
				// The left text is matched by reference against the page's Name and Description.
				if (impl != null && (rootParent as ICFCPage).Name == leftText)
				{
					page.Name.Text = rightText.Text;

					ModificationsClearerVisitor.ClearModification(page.Name as ICFCModification);
					(page.Name as ICFCModification).Accepted = true;

                    (_leftCFCViewer.Editor as CFCEditor).RefreshListView();
				}
				else if (impl != null && (rootParent as ICFCPage).Description == leftText)
				{
					page.Description.Text = rightText.Text;

					ModificationsClearerVisitor.ClearModification(page.Description as ICFCModification);
					(page.Description as ICFCModification).Accepted = true;
				}
			}
		}

        /// <summary>
        /// Compares the TypeGuid attribute of the item's type with the given guid; a null item
        /// never matches.
        /// </summary>
        private bool IsElementType(ICFCItem item, Guid guid)
        {
            if (item == null)
                return false;

            return TypeGuidAttribute.FromObject(item).Guid == guid;
        }

		/// <summary>
		/// Builds a copy of the right item with fresh ids for impl. For an element it recreates the
		/// connections of each pin whose other end has a left counterpart, then inserts the element
		/// at oldIndex or appends it. For a page it clones the page's elements and the connections
		/// between them. It returns the copy, which for other item types is not added to impl.
		/// </summary>
		private ICFCItem PerformAdd(IDiffItem diff, ICFCImplementationObject impl, Rectangle oldBounds, int oldIndex, bool bOnlyExecutionOrderChanged, int nVirtualElement)
		{
            ICFCItem right = _cfcDiff.GetVirtualRightItem(nVirtualElement);
            bool notAccepted = _cfcDiff.GetAcceptState(nVirtualElement) == AcceptState.NotAccepted;

            // The implementation in the right view
			ICFCImplementationObject rightImpl = _rightCFCViewer.Adapter.Host.ImplementationObject;
			ICFCElement rightItem = null;

            // If the element is not accepted, the right element of the diff item is used,
            // otherwise the virtual right element is used.
			if (notAccepted)
			{
				rightItem = diff.RightItem as ICFCElement;
            }
			else
			{
                rightItem = right as ICFCElement;
			}
            // Clone the element, so that we get a copy of the correct parent element
			ICFCItem newItem = (right as ICloneable).Clone() as ICFCItem;

            // clone object
            if ((right is ICFCModification) && (newItem is ICFCModification))
            {
                (newItem as ICFCModification).CopyFrom(right as ICFCModification);
            }
            // so the items cannot have the same ids
            AssignIdsVisitor visitor = new AssignIdsVisitor(impl, true);
			newItem.Accept(visitor);

			// Records right id to copy id, so later deletes and connection rebuilds can find the
			// copy.
			_convertedIds[right.Id] = newItem.Id;

			// The copy takes the owning page of the left item it replaces, keeping it on the page
			// shown on the left.
			if(newItem is ICFCElement && diff.LeftItem != null && (diff.LeftItem is ICFCElement2))
			{
				(newItem as ICFCElement2).OwningPage = (diff.LeftItem as ICFCElement2).OwningPage;
			}

			if (right is ICFCElement)
			{
				// Output pins match by index between the right element and its copy, which assumes
				// the clone keeps the pin order.
				for (int nPin = 0; nPin < ((right as ICFCElement).Outputs.Count); nPin++)
				{
					ICFCPin leftPin = (newItem as ICFCElement).Outputs[nPin] as ICFCPin;

                    foreach (ICFCConnection con in Common.GetAssociatedConnections(rightImpl, (rightItem as ICFCElement).Outputs[nPin] as ICFCPin, false))
                    {
                        // We need to find out if the destination is a selector to consider this special case of 
                        // switched input and output pin of execution order and Return pin
                        ICFCItem destinationItem = rightImpl.Find(con.DestinationPinId);
                        while (destinationItem != null && destinationItem.OwningList != null && destinationItem.OwningList.Owner is ICFCItem)
                        {
                            destinationItem = destinationItem.OwningList.Owner as ICFCItem;
                        }

                        // When the destination pin is not among the destination's inputs and the
                        // destination is a selector, the pin is searched among its outputs and
                        // marked as the special case.
                        int destInputPinIndex = (con.DestinationPin != null) ? (destinationItem as ICFCElement).Inputs.IndexOf(con.DestinationPin as ICFCItem) : -1;

                        bool isSpecialCase = false;
                        if (destInputPinIndex == -1 && IsElementType(destinationItem, APEnvironment.CFCSelectorElementTypeGuid))
                        {
                            destInputPinIndex = (destinationItem as ICFCElement).Outputs.IndexOf(con.DestinationPin as ICFCItem);
                            isSpecialCase = true;
                        }

                        // A connection is rebuilt only when its destination has a diff item; the
                        // left end is that item's left side, or the copy that replaced it.
                        if (destinationItem != null && _cfcDiff.GetDiffItem(destinationItem) != null)
                        {
                            // we get the left item out of the right item out of a state modfied item,
                            // since in all other cases, we do not need the left item here
                            ICFCItem leftDestinationItem = (_cfcDiff.GetDiffItem(destinationItem).LeftItem as ICFCItem);
                            // This is like in another other case, therfore look up the current converted id of the item
                            long id;
                            if (leftDestinationItem != null && _convertedIds.TryGetValue(leftDestinationItem.Id, out id))
                            {
                                ICFCItem converted = impl.Find(id);
                                if (converted != null)
                                    leftDestinationItem = converted; // replace it!
                            }

                            // For a changed destination with no left side, the copy made from the
                            // right destination is used.
                            if (_cfcDiff.GetDiffItem(destinationItem).DiffState == DiffState.Changed && leftDestinationItem == null && _convertedIds.TryGetValue(destinationItem.Id, out id))
                            {
                                ICFCItem converted = impl.Find(id);
                                if (converted != null)
                                    leftDestinationItem = converted;
                            }

                            if (leftDestinationItem != null)
                            {
                                ICFCConnection newConnection = APEnvironment.CreateCFCConnection();
                                newConnection.SourcePin = leftPin;

                                if (IsElementType(leftDestinationItem, APEnvironment.CFCSelectorElementTypeGuid))
                                {
                                    newConnection.DestinationPin = GetSelectorDestinationPin(leftDestinationItem as ICFCElement, destInputPinIndex, isSpecialCase);
                                }
                                else
                                {
                                    // The same input index as on the right side is used on the
                                    // left destination.
                                    newConnection.DestinationPin = (leftDestinationItem as ICFCElement).Inputs[destInputPinIndex] as ICFCPin;
                                }

                                // clone object
                                (newConnection as ICFCItem).Accept(visitor);
                                impl.Items.Add(newConnection as ICFCItem);
                                _convertedIds[(con as ICFCItem).Id] = (newConnection as ICFCItem).Id;
                            }
                        }
                    }
                }
   

				// Input pins mirror the output loop, looking for the source element of each
				// connection.
				for (int nPin = 0; nPin < ((right as ICFCElement).Inputs.Count); nPin++)
				{
					ICFCPin leftPin = (newItem as ICFCElement).Inputs[nPin] as ICFCPin;

					foreach (ICFCConnection con in Common.GetAssociatedConnections(rightImpl, (rightItem as ICFCElement).Inputs[nPin] as ICFCPin, false))
					{
						ICFCItem sourceItem = rightImpl.Find(con.SourcePinId);
						while (sourceItem != null && sourceItem.OwningList != null && sourceItem.OwningList.Owner is ICFCItem)
						{
							sourceItem = sourceItem.OwningList.Owner as ICFCItem;
						}

						int srcOutputPinIndex = (con.SourcePin != null) ? (sourceItem as ICFCElement).Outputs.IndexOf(con.SourcePin as ICFCItem) : -1;

						if (sourceItem != null && _cfcDiff.GetDiffItem(sourceItem) != null)
						{						
                            ICFCItem leftSourceItem = (_cfcDiff.GetDiffItem(sourceItem).LeftItem as ICFCItem);
                            long id;
                            if (leftSourceItem != null && _convertedIds.TryGetValue(leftSourceItem.Id, out id))
                            {
                                ICFCItem converted = impl.Find(id);
                                if (converted != null)
                                    leftSourceItem = converted;
                            }

                            if (_cfcDiff.GetDiffItem(sourceItem).DiffState == DiffState.Changed && leftSourceItem == null && _convertedIds.TryGetValue(sourceItem.Id, out id))
                            {
                                leftSourceItem = impl.Find(id);
                            }

                            if (leftSourceItem != null)
                            {
                                ICFCConnection newConnection = APEnvironment.CreateCFCConnection();

                                // clone object
                                (newConnection as ICFCItem).Accept(visitor);
                                impl.Items.Add(newConnection as ICFCItem);

                                // When the left source is an output element, the direction is
                                // turned: the copy's pin becomes the source and the output
                                // element's input at the same index becomes the destination.
                                if (IsElementType(leftSourceItem, APEnvironment.CFCOutputElementTypeGuid))
                                {
                                    newConnection.SourcePin = leftPin;
                                    newConnection.DestinationPin = (leftSourceItem as ICFCElement).Inputs[srcOutputPinIndex] as ICFCPin;
                                }
                                else
                                {
                                    newConnection.DestinationPin = leftPin;
                                    newConnection.SourcePin = (leftSourceItem as ICFCElement).Outputs[srcOutputPinIndex] as ICFCPin;
                                }
                                _convertedIds[(con as ICFCItem).Id] = (newConnection as ICFCItem).Id;
                            }
                        }
                    }
                }

				// This applies only when a caller passes non-empty bounds and the copy has none.
				if (oldBounds != Rectangle.Empty && newItem.Bounds == Rectangle.Empty)
				{
					newItem.Bounds = oldBounds;
				}

				// Example: oldIndex 4 puts the copy at position 4 so it takes the place of the
				// item removed there; -1 appends it.
				if (oldIndex >= 0)
				{
					impl.Items.Insert(oldIndex, newItem);
				}
				else
				{
					impl.Items.Add(newItem);
				}
			}
			else if (newItem is ICFCPage)
			{
				// Page case: the elements shown on the right page are cloned one by one with fresh
				// ids, marked accepted and attached to the new page.
				IEnumerable<ICFCElement> pageElements = Common.GetPageElements(_rightCFCViewer.Adapter.Host.ImplementationObject, right as ICFCPage);
				LList<ICFCElement> lLClonedItems = new LList<ICFCElement>();

				// Insert all elements of the page
				foreach (ICFCElement pageElement in pageElements)
				{
					ICFCItem cClonedItem = (pageElement as ICloneable).Clone() as ICFCItem;
					// so the items does not contain same ids
					AssignIdsVisitor cNewIdVisitor = new AssignIdsVisitor(impl, true);
					cClonedItem.Accept(cNewIdVisitor);

					(cClonedItem as ICFCModification).Accepted = true;

					if (cClonedItem is ICFCElement2)
					{
						(cClonedItem as ICFCElement2).OwningPage = newItem as ICFCPage;
					}

					impl.Items.Add(cClonedItem);
					lLClonedItems.Add(cClonedItem as ICFCElement);
					_convertedIds[(pageElement as ICFCItem).Id] = cClonedItem.Id;
				}
				// insert connection between the elements of the page
				for (int i = 0; i < lLClonedItems.Count; i++)
				{
					// Clones and originals share indices, so input j of clone i corresponds to
					// input j of original i.
					ICFCElement cCorrespondingItem = pageElements.ToArray()[i];
					ICFCElement cClonedItem = lLClonedItems[i];
					for (int j = 0; j < cCorrespondingItem.Inputs.Count; ++j)
					{
						ICFCPin inputPin = cClonedItem.Inputs[j] as ICFCPin;

						foreach (ICFCConnection con in Common.GetAssociatedConnections(_rightCFCViewer.Adapter.Host.ImplementationObject, (cCorrespondingItem.Inputs[j] as ICFCPin), false))
						{
							ICFCItem sourceItem = _rightCFCViewer.Adapter.Host.ImplementationObject.Find(con.SourcePinId);
							while (sourceItem != null && sourceItem.OwningList != null && sourceItem.OwningList.Owner is ICFCItem)
							{
								sourceItem = sourceItem.OwningList.Owner as ICFCItem;
							}

							int srcOutputPinIndex = (sourceItem as ICFCElement).Outputs.IndexOf(con.SourcePin as ICFCItem);
							int indexOfClonedElement = pageElements.ToList().IndexOf(sourceItem as ICFCElement);

							// Only connections whose source is also on the page are recreated;
							// connections from elements elsewhere are not copied.
							if (sourceItem != null && indexOfClonedElement >= 0)
							{
								ICFCConnection newConnection = APEnvironment.CreateCFCConnection();
								(newConnection as ICFCItem).Accept(visitor);
								newConnection.DestinationPin = inputPin;
								newConnection.SourcePin = lLClonedItems[indexOfClonedElement].Outputs[srcOutputPinIndex] as ICFCPin;
								impl.Items.Add(newConnection as ICFCItem);

								_convertedIds[(con as ICFCItem).Id] = (newConnection as ICFCItem).Id;
							}
						}
					}
				}
			}
			return newItem;
		}

        /// <summary>
        /// For a selector destination, the special case links to the output pin at the found index;
        /// otherwise the selector's first input is used.
        /// </summary>
        private ICFCPin GetSelectorDestinationPin(ICFCElement buddyItem, int indexInput, bool isSpecialCase)
        {
            // In this special case, the Input Pins are changed by Output Pins an vice versa (Return und Execution Order) 
            if (isSpecialCase)
            {
                return buddyItem.Outputs[indexInput] as ICFCPin;
            }

            // Get the selector:
            return buddyItem.Inputs[0] as ICFCPin;
        }

		public bool CanAcceptProperties
		{
			get
			{
				return false;
			}
		}

		public void AcceptProperties()
		{

		}

		/// <summary>
		/// Opposing changes is supported; UpdateContents passes the flag on to the diff.
		/// </summary>
		public bool CanOpposeChanges
		{
			get
			{
				return true;
			}
		}

		public string LeftLabel
		{
			get { return _stLeftLabel; }
		}

		public string RightLabel
		{
			get { return _stRightLabel; }
		}

		public bool CanHandleIgnoreWhitespace
		{
			get { return true; }
		}

		public bool CanHandleIgnoreComments
		{
			get { return true; }
		}

		/// <summary>
		/// Property-only differences are not handled, although Initialize stores the flag.
		/// </summary>
		public bool CanHandleIgnoreProperties
		{
			get { return false; }
		}

		/// <summary>
		/// The three counts read the calculated diff and are 0 before UpdateContents.
		/// </summary>
		public int AdditionsCount
		{
			get { return (_cfcDiff == null) ? 0 : _cfcDiff.Additions; }
		}

		public int DeletionsCount
		{
			get { return (_cfcDiff == null) ? 0 : _cfcDiff.Deletions; }
		}

		public int ChangesCount
		{
			get { return (_cfcDiff == null) ? 0 : _cfcDiff.Changes; }
		}

		/// <summary>
		/// True as soon as one virtual element is Accepted; Finish and Redraw use it.
		/// </summary>
		public bool IsDirty()
		{
			if (_cfcDiff != null)
			{
				for (int nVirtualElement = 0; nVirtualElement < _cfcDiff.VirtualItemCount; ++nVirtualElement)
				{
					if (_cfcDiff.GetAcceptState(nVirtualElement) == AcceptState.Accepted)
					{
						return true;
					}
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		/// Maps ids of right-side items and connections to the ids of the copies inserted into the
		/// left object. PerformAdd fills it; PerformDelete and the connection rebuilds read it to
		/// find copies.
		/// </summary>
		private LDictionary<long, long> _convertedIds = new LDictionary<long, long>();

		/// <summary>
		/// Project handle and object guid per side; Finish writes to the left pair, and
		/// AcceptSingle checks both pairs for the execution order mode.
		/// </summary>
		int _nLeftProjectHandle;
		Guid _leftObjectGuid;
		int _nRightProjectHandle;
		Guid _rightObjectGuid;
		bool _bIgnoreWhitespace;
		bool _bIgnoreComments;
		bool _bIgnoreProperties;
		bool _bOpposeChanges;

		string _stLeftLabel;
		string _stRightLabel;
		ICFCImplementationObjectProvider _implObjProvider;
		ICFCDiff _cfcDiff;

		private void OnLoad(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Synchronisation handlers are attached with the window handle and detached when it is
		/// destroyed, so a recreated handle leaves one subscription each.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			_leftCFCViewer.VertScroll += OnScroll;
			_rightCFCViewer.VertScroll += OnScroll;
			_leftCFCViewer.Wheeled += OnWheeled;
			_rightCFCViewer.Wheeled += OnWheeled;
			_leftCFCViewer.SelectedPageIdChanged += OnSelectedPageIdChanged;
			_rightCFCViewer.SelectedPageIdChanged += OnSelectedPageIdChanged;
		}

		protected override void OnHandleDestroyed(EventArgs e)
		{
			base.OnHandleDestroyed(e);
			_leftCFCViewer.VertScroll -= OnScroll;
			_rightCFCViewer.VertScroll -= OnScroll;
			_leftCFCViewer.Wheeled -= OnWheeled;
			_rightCFCViewer.Wheeled -= OnWheeled;
			_leftCFCViewer.SelectedPageIdChanged -= OnSelectedPageIdChanged;
			_rightCFCViewer.SelectedPageIdChanged -= OnSelectedPageIdChanged;
		}

		/// <summary>
		/// Mirrors the page selection of one viewer onto the other. The equality check skips the
		/// assignment when selections already match, so if the assignment raises the other viewer's
		/// event in turn, the exchange stops there.
		/// </summary>
		private void OnSelectedPageIdChanged(object sender, SelectedPageChangedEventArgs e)
		{
			if (sender == _leftCFCViewer)
			{
				if ((_rightCFCViewer.Editor as CFCEditor) != null)
				{
					if(!(_rightCFCViewer.Editor as CFCEditor).SelectedPageIndices.SequenceEqual(e.SelectedPageIndices))
					{
						(_rightCFCViewer.Editor as CFCEditor).SelectedPageIndices = e.SelectedPageIndices;
					}
				}
			}
			else if (sender == _rightCFCViewer)
			{
				if ((_leftCFCViewer.Editor as CFCEditor) != null)
				{
					if (!(_leftCFCViewer.Editor as CFCEditor).SelectedPageIndices.SequenceEqual(e.SelectedPageIndices))
					{
						(_leftCFCViewer.Editor as CFCEditor).SelectedPageIndices = e.SelectedPageIndices;
					}
				}
			}


		}

		/// <summary>
		/// Copies the new value of the scrolled axis to the other viewer and keeps the other
		/// viewer's position on the remaining axis, taking the absolute value of what
		/// ScrollPosition returns.
		/// </summary>
		private void OnScroll(object sender, ScrollEventArgs e)
		{
			Point pPosLeft = _leftCFCViewer.ScrollPosition;
			Point pPosRight = _rightCFCViewer.ScrollPosition;

			if (e.ScrollOrientation == ScrollOrientation.VerticalScroll)
			{
				if (sender == _leftCFCViewer)
				{
					_rightCFCViewer.ScrollPosition = new Point(Math.Abs(pPosRight.X), e.NewValue);
				}
				else if (sender == _rightCFCViewer)
				{
					_leftCFCViewer.ScrollPosition = new Point(Math.Abs(pPosLeft.X), e.NewValue);
				}
			}
			else if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
			{
				if (sender == _leftCFCViewer)
				{
					_rightCFCViewer.ScrollPosition = new Point(e.NewValue, Math.Abs(pPosRight.Y));
				}
				else if (sender == _rightCFCViewer)
				{
					_leftCFCViewer.ScrollPosition = new Point(e.NewValue, Math.Abs(pPosLeft.Y));
				}
			}
		}

		/// <summary>
		/// Copies the wheeled viewer's vertical position to the other viewer with its sign turned,
		/// keeping the other viewer's horizontal position.
		/// </summary>
		private void OnWheeled(object sender, MouseEventArgs e)
		{
			Point pPosLeft = _leftCFCViewer.ScrollPosition;
			Point pPosRight = _rightCFCViewer.ScrollPosition;

			if (sender == _leftCFCViewer)
			{
				_rightCFCViewer.ScrollPosition = new Point(pPosRight.X, -pPosLeft.Y);
			}
			else
			{
				_leftCFCViewer.ScrollPosition = new Point(pPosLeft.X, -pPosRight.Y);
			}

		}

		/// <summary>
		/// Diff state of the focused selection, or None when nothing is selected, the index is out
		/// of range or no diff exists yet.
		/// </summary>
		private DiffState SelectedDiffState
		{
			get
			{
				int nSelectedVirtualElement = SelectedVirtualElement;
				return (_cfcDiff != null) && (nSelectedVirtualElement >= 0) && (nSelectedVirtualElement < _cfcDiff.VirtualItemCount) ? _cfcDiff.GetDiffState(nSelectedVirtualElement) : DiffState.None;
			}
		}

		/// <summary>
		/// Both viewers redraw with the dirty flag before their shadow elements are drawn.
		/// </summary>
		private void Redraw()
		{
			_leftCFCViewer.UpdateContent(IsDirty());
			_rightCFCViewer.UpdateContent(IsDirty());
			_leftCFCViewer.DrawShadowElements();
			_rightCFCViewer.DrawShadowElements();
		}

		/// <summary>
		/// A row counts as changed when any change flag is set or when the diff reports a changed
		/// execution order between its two items.
		/// </summary>
		private bool IsAnythingChanged(IDiffItem diff)
		{
			return ((diff.DiffState & (DiffState.Added | DiffState.Deleted | DiffState.Changed | DiffState.Moved | DiffState.PropertiesChanged | DiffState.ExecutionOrderChanged)) != 0) || _cfcDiff.ExecutionOrderChanged(diff.LeftItem as ICFCElement, diff.RightItem as ICFCElement);
		}

		#region COCO interface implementation

		
		/// <summary>
		/// Applies one state to every changed row. Since singleRedrawAfterAll is true, each
		/// SetAcceptState skips its own redraw, and a single redraw follows the loop.
		/// </summary>
		public void SetAllAcceptStates(AcceptState acceptState)
		{
			bool singleRedrawAfterAll = true;
			int nCount = _cfcDiff.VirtualItemCount;
			for (int i = 0; i < nCount; i++)
			{
				if (IsAnythingChanged(_cfcDiff.GetDiffItem(i)))
				{
					SetAcceptState(i, acceptState, !singleRedrawAfterAll);
				}
			}

			if (singleRedrawAfterAll)
			{
				Redraw();

				// deselect after redraw to empty the saved selected connection and moving element from cfcEditor
				_leftCFCViewer.SelectedElement = -1;
				_rightCFCViewer.SelectedElement = -1;
			}
		}

		public DiffDisplayMode CurrentDisplayMode
		{
			get {
                // A collapsed right panel means only the left view is shown.
                return splitContainer1.Panel2Collapsed ? DiffDisplayMode.SingleView : DiffDisplayMode.SideBySide;
			}
		}

		/// <summary>
		/// Sets an explicit state on the selected element. Unlike AcceptSingle, it neither toggles
		/// nor checks execution order modes. Only Accepted and NotAccepted are allowed.
		/// </summary>
		public void SetSingleAcceptState(AcceptState state)
		{
            if (state != AcceptState.Accepted && state != AcceptState.NotAccepted)
            {
                throw new ArgumentException("value"); 
            }

            int nStart, nAnchor, nEnd;
            if (!GetSelectedDiffRange(false, out nStart, out nAnchor, out nEnd))
            {
                return;
            }

            for (int i = nStart; i <= nEnd; i++)
            {
                SetAcceptState(i, state);
            }
		}

		public void SetBlockAcceptState(AcceptState state)
		{
			// not befine is block here
		}

		public DiffDisplayMode SupportedDisplayModes
		{
            get { return DiffDisplayMode.SideBySide | DiffDisplayMode.SingleView; }
		}

		public void SetDisplayMode(DiffDisplayMode mode)
		{
            // Any mode that includes SingleView collapses the right panel, even when SideBySide is
            // set as well.
            splitContainer1.Panel2Collapsed = mode.HasFlag(DiffDisplayMode.SingleView);
		}

		/// <summary>
		/// Works on the whole block of adjacent differing elements around the selection. Getting
		/// returns the anchor's state, or null outside a diff. Setting applies the value to every
		/// element of the block, so states Added, Changed with either selected change both.
		/// </summary>
		public AcceptState? CurrentAcceptState
		{
			get
			{
                int nStart, nAnchor, nEnd;
                if (!GetSelectedDiffRange(true, out nStart, out nAnchor, out nEnd))
                {
                    return null;
                }

                return _cfcDiff.GetAcceptState(nAnchor);
			}
			set
			{
                if (value == null || (value != AcceptState.Accepted && value != AcceptState.NotAccepted))
                {
                    throw new ArgumentException("value");
                }

                int nStart, nAnchor, nEnd;
                if (!GetSelectedDiffRange(true, out nStart, out nAnchor, out nEnd))
                {
                    return; 
                }
                                
                for (int i = nStart; i <= nEnd; i++)
                {
                    SetAcceptState(i, value.Value);
                }
			}
		}

		public DiffState? CurrentDiffState
		{
			get { return SelectedDiffState; }
		}

		/// <summary>
		/// True when no diff exists yet or when no differing row is NotAccepted.
		/// </summary>
		public bool IsEverythingAccepted()
		{
			if (_cfcDiff != null)
			{
				for (int i = 0; i < _cfcDiff.VirtualItemCount; ++i)
				{
					if ((_cfcDiff.GetDiffState(i) != DiffState.None) && _cfcDiff.GetAcceptState(i) == AcceptState.NotAccepted)
					{
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Counts rows whose state shares any flag with state and is not NotAccepted. Combined
		/// flags therefore count rows matching any of them, and the result is 0 when no diff
		/// exists.
		/// </summary>
		public int? GetAcceptionCount(DiffState state)
		{
			int nCount = 0;
			if (_cfcDiff != null)
			{
				for (int i = 0; i < _cfcDiff.VirtualItemCount; i++)
				{
					if ((_cfcDiff.GetDiffState(i) & state) != DiffState.None &&
						_cfcDiff.GetAcceptState(i) != AcceptState.NotAccepted)
					{
						nCount++;
					}
				}
			}
			return nCount;
		}

		#endregion

		
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
				components.Dispose();
			base.Dispose( disposing );
		}

		#region Designer generated code
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The left viewer sits in Panel1 and the right in Panel2; collapsing Panel2 gives the
		/// single view.
		/// </summary>
		private SplitContainer splitContainer1;
		private CFCViewer _leftCFCViewer;
		private CFCViewer _rightCFCViewer;

		/// <summary>
		/// Lays out the split container with the two viewers, applying sizes and placement from the
		/// control's resources.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CFCEmbeddedDiffViewer));
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._leftCFCViewer);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this._rightCFCViewer);
			// 
			// _leftCFCViewer
			// 
			resources.ApplyResources(this._leftCFCViewer, "_leftCFCViewer");
			this._leftCFCViewer.Name = "_leftCFCViewer";
			this._leftCFCViewer.ObjectGuid = new System.Guid("00000000-0000-0000-0000-000000000000");
			this._leftCFCViewer.ProjectHandle = 0;
			this._leftCFCViewer.ScrollPosition = new System.Drawing.Point(0, 0);
			// 
			// _rightCFCViewer
			// 
			resources.ApplyResources(this._rightCFCViewer, "_rightCFCViewer");
			this._rightCFCViewer.Name = "_rightCFCViewer";
			this._rightCFCViewer.ObjectGuid = new System.Guid("00000000-0000-0000-0000-000000000000");
			this._rightCFCViewer.ProjectHandle = 0;
			this._rightCFCViewer.ScrollPosition = new System.Drawing.Point(0, 0);
			// 
			// CFCEmbeddedDiffViewer
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Name = "CFCEmbeddedDiffViewer";
			this.Load += new System.EventHandler(this.OnLoad);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion


	}
}
