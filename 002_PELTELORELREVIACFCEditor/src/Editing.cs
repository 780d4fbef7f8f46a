using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCObject;
using KindOfCall = PELTELOR.ElreVia.CFCObject.KindOfCall;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.CFCEditor
{
	/// <summary>
	/// Specialized action for changing the kind of call of a box.
	/// </summary>
	internal class SetKindOfCallAction :AbstractAction
	{
		#region Constructors

		public SetKindOfCallAction (IHost host,long boxId,KindOfCall newKindOfCall)
			: base (host)
		{
			// Only the box id and both kinds of call are stored. Undo and Redo look the box up
			// again by id.
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			ICFCElement box = implObj != null ? (implObj.Find (boxId) as ICFCElement) : null;
			// An unknown id, or a missing implementation object, is rejected when the action is
			// created.
			if (box == null)
				throw new ArgumentNullException ("box");
			_nItemId = ((ICFCItem)box).Id;
			_oldKindOfCall = box.KindOfCall;
			_newKindOfCall = newKindOfCall;
		}

		#endregion

		#region IAction

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			ICFCElement box = (implObj.Find (_nItemId) as ICFCElement);
			Debug.Assert (box != null);
			box.KindOfCall = _oldKindOfCall;
			// After the kind of call changes, the box's connections are removed from the routing
			// table. This runs on both Undo and Redo.
			if ((box != null) && (implObj is ICFCRoutingImplementationObject))
			{
				// remove all associated connections from routing table
				Common.RemoveAllAssociatedConnectionsOutOfRoutingTable ((ICFCRoutingImplementationObject)implObj,box);
			}
			// The returned ids identify the items affected by the step.
			return new long[]{((ICFCItem)(box)).Id};
		}

		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			ICFCElement box = (implObj.Find (_nItemId) as ICFCElement);
			Debug.Assert (box != null);
			box.KindOfCall = _newKindOfCall;
			if ((box != null) && (implObj is ICFCRoutingImplementationObject))
			{
				// remove all associated connections from routing table
				Common.RemoveAllAssociatedConnectionsOutOfRoutingTable ((ICFCRoutingImplementationObject)implObj,box);
			}
			return new long[]{((ICFCItem)(box)).Id};
		}

		#endregion

		#region Member Variables

		long _nItemId;
		KindOfCall _oldKindOfCall;
		KindOfCall _newKindOfCall;

		#endregion
	}

    /// <summary>
    /// Base class for MoveUpAction, MoveDownAction, SendToFrontAction, SendToBackAction and SetExecutionOrderAction.
    /// </summary>
	internal abstract class AbstractOrderAction :AbstractAction
	{
        #region Constructors

        /// <summary>
        /// constructor of base class;
        /// </summary>
        /// <param name="host">host of CFC editor</param>
        /// <param name="itemIds">id of the selected itmes</param>
        /// <param name="selectedPageId">id of currently selected page</param>
		public AbstractOrderAction (IHost host, long[] itemIds, long selectedPageId)
			: base (host)
		{
			// A negative selected page id means the whole item list is in scope rather than one
			// page; see CheckSwapping and GetPositionRange.
			if (host == null)
				throw new ArgumentNullException ("host");
			if (itemIds == null)
                throw new ArgumentNullException("itemIds");
            // The ids are copied, so later changes to the caller's array do not alter what Undo
            // returns or which items Redo treats as selected.
            _itemIds = new long[itemIds.Length];
            Array.Copy(itemIds, _itemIds, itemIds.Length);
            _selectedPageId = selectedPageId;
		}

		#endregion
		
		#region IAction

		/// <summary>
		/// Revert all swapping.
		/// </summary>
		/// <returns>Ids of selected items.</returns>
		public override object Undo ()
		{
            UndoSwapping(GetModifiableImplementationObject().Items);
			return _itemIds;
		}

		#endregion

		#region Methods
		
		/// <summary>
		/// Used by AbstractOrderAction, Subclass.
		/// </summary>
        protected bool FirstRedo
		{
			// Stays true until the first swap is recorded. If a first Redo moves nothing, the next
			// Redo runs the search again instead of replaying.
			get { return (_swapActions == null); }
		}

        /// <summary>
        /// first check, if swapping is allowed when all selected items are on current page;
        /// second, check if items getting swapped are on the same page
        /// </summary>
        /// <param name="implObj">given implementation object, stays unmodified</param>
        /// <param name="oldPosition">Executionorder Position of selected item</param>
        /// <param name="newPosition">Executionorder Position of selected item</param>
        /// <returns>true if swapping is allowed</returns>
        protected bool CheckSwapping(ICFCImplementationObject implObj, int oldPosition, int newPosition)
        {
            // With no selected page every swap is allowed. With a page, both items must be
            // ICFCElement2 and belong to the same page, so no item crosses into another page's
            // block.
            if (_selectedPageId < 0)
                return true;
            ICFCElement2 oldBox = implObj.Items[oldPosition] as ICFCElement2;
            ICFCElement2 newBox = implObj.Items[newPosition] as ICFCElement2;
            return oldBox != null && newBox != null && oldBox.OwningPageId == newBox.OwningPageId;
        }

        /// <summary>
        /// get the itemlist position range of selected page or whole list
        /// </summary>
        /// <param name="implObj">given implementation object, stays unmodified</param>
        /// <param name="firstPosition">will be set to list position of first item to handle</param>
        /// <param name="lastPosition">will be set to list position of last item to handle</param>
        protected void GetPositionRange(ICFCImplementationObject implObj, out int firstPosition, out int lastPosition)
        {
            // The range is used by SendToFrontAction and SendToBackAction as the first and last
            // slot they fill. Without a page it is the whole list.
            if (_selectedPageId < 0)
            {
                firstPosition = 0;
                lastPosition = implObj.Items.Count - 1;
                return;
            }
            int pagePosition = -1;
            for (int i = 0; i < implObj.Items.Count; i++)
                if (implObj.Items[i].Id == _selectedPageId)
                {
                    pagePosition = i;
                    break;
                }
            // The page item must be in the list. Otherwise the range would start at 0 and cover
            // items up to the first page.
            Debug.Assert(pagePosition >= 0);
            // The range runs from the item after the page item to the item before the next page
            // item, or to the list end. Example: P1 a b P2 c with P1 selected gives first = 1 and
            // last = 2.
            firstPosition = pagePosition + 1;
            lastPosition = implObj.Items.Count - 1;
            for (int i = pagePosition + 1; i < implObj.Items.Count; i++)
                if (implObj.Items[i] is ICFCPage)
                {
                    lastPosition = i - 1;
                    break;
                }
        }

        /// <summary>
        /// Records a specific swapping of a specific item list.
        /// </summary>
        /// <param name="nOldPosition">Old position of swapped item in the list.</param>
        /// <param name="nNewPosition">New position of swapped item in the list.</param>
		protected void RecordSwapping (int nOldPosition,int nNewPosition)
		{
			if (_swapActions == null)
				_swapActions = new LList<SwapAction> ();
			// Each record is one "remove at old, insert at new" step, with positions taken from
			// the list as it stood at that moment. The records therefore only make sense replayed
			// in order.
			_swapActions.Add (new SwapAction (nOldPosition,nNewPosition));
		}

        /// <summary>
        /// Reports all recorded swapping for a specific item list. 
        /// </summary>
        /// <param name="list">Item list to be swapped.</param>
		protected void RedoSwapping (ICFCItemList list)
		{
			Debug.Assert (_swapActions != null);
			// Swaps are replayed in recording order because each position depends on the list left
			// by the earlier swaps.
			for (int i = 0;i < _swapActions.Count;++i)
			{
				SwapAction swapAction = _swapActions [i];
				swapAction.Redo (list);
			}
		}

		/// <summary>
		/// Revert all recorded swapping for a specific item list. 
		/// </summary>
		/// <param name="list">Item list to be swapped.</param>
		protected void UndoSwapping (ICFCItemList list)
		{
			if (_swapActions == null)
				return;
			// Undo walks the records backwards. Each SwapAction.Undo restores exactly the list
			// state that its Redo started from.
			for (int i = _swapActions.Count - 1;i >= 0;i--)
			{
				SwapAction swapAction = _swapActions [i];
				swapAction.Undo (list);
			}
		}
		#endregion

		#region Member Variables
		protected long[] _itemIds;
        long _selectedPageId; // id of currently selected page, used for page range checking
		LList<SwapAction> _swapActions;
		#endregion
	}
	
	/// <summary>
	/// Specialized action for moving items backward in execution order.
	/// </summary>
	internal class MoveUpAction :AbstractOrderAction
	{
		#region Constructors

        /// <param name="host">host of CFC editor</param>
        /// <param name="selectedItemIds">id of the selected itmes</param>
        /// <param name="selectedPageId">id of currently selected page</param>
		public MoveUpAction (IHost host,long[] selectedItemIds, long selectedPageId)
			: base (host,selectedItemIds, selectedPageId)
		{}

		#endregion
		
		#region IAction
		
		public override string Description
		{
			get { return string.Empty; }
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
            if (FirstRedo) // first redo => do swapping and record it
            {
                // previousItemIndex is the list index of the last item that has a shown execution
                // order. Items with a negative order are skipped and never take part in a move.
                int previousItemIndex = 0;
                // This starts as true so the first visible item is never moved up, since nothing
                // is above it.
                bool previousItemSelected = true;
                for (int i = 0; i < implObj.Items.Count; i++)
                {
                    ICFCItem item = implObj.Items[i];
                    bool showExecutionOrder = implObj.GetExecutionOrder(item) >= 0;
                    bool itemSelected = Array.IndexOf(_itemIds, item.Id) >= 0;
                    if (showExecutionOrder)
                    {
                        // After the move, the unselected item that was passed slides down to index
                        // i. previousItemIndex = i then points at it again and
                        // previousItemSelected stays false. A following selected item is therefore
                        // moved up past the same item, so a run of selected items moves up as a
                        // block. Example: U S1 S2 becomes S1 S2 U.
                        if (itemSelected && !previousItemSelected && CheckSwapping(implObj, i, previousItemIndex))
                        {
                            // current item is selected but the previous one not => current item is not the first selected in his subtree => move it up
                            implObj.Items.RemoveAt(i);
                            implObj.Items.Insert(previousItemIndex, item);
                            RecordSwapping(i, previousItemIndex);
                        } 
                        else
                        {
                            previousItemSelected = itemSelected; // current item is the new indicator for the beginning of a selected subtree
                        }
                        previousItemIndex = i;
                    }
                }
            }
            else // redo of swapping
            {
                RedoSwapping(implObj.Items);
            }
			return _itemIds;
		}

		#endregion
	}

	/// <summary>
	/// Specialized action for moving items forward in execution order.
	/// </summary>
	internal class MoveDownAction :AbstractOrderAction
	{
		#region Constructors

        /// <param name="host">host of CFC editor</param>
        /// <param name="selectedItemIds">id of the selected itmes</param>
        /// <param name="selectedPageId">id of currently selected page</param>
        public MoveDownAction(IHost host, long[] selectedItemIds, long selectedPageId)
			: base (host, selectedItemIds, selectedPageId)
		{}

		#endregion
		
		#region IAction
		
		public override string Description
		{
			get { return string.Empty; }
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
            if (FirstRedo) // first redo => do swapping and record it
            {
                // This mirrors MoveUpAction but scans from the end. Here "previous" means the next
                // visible item later in the list.
                int previousItemIndex = 0;
                // This starts as true so the last visible item is never moved down.
                bool previousItemSelected = true;
                for (int i = implObj.Items.Count - 1; i >= 0; i--)
                {
                    ICFCItem item = implObj.Items[i];
                    bool showExecutionOrder = implObj.GetExecutionOrder(item) >= 0;
                    bool itemSelected = Array.IndexOf(_itemIds, item.Id) >= 0;
                    if (showExecutionOrder)
                    {
                        // The passed unselected item slides up to index i and stays the comparison
                        // item. A run of selected items therefore moves down together past it.
                        // Example: S1 S2 U becomes U S1 S2.
                        if (itemSelected && !previousItemSelected && CheckSwapping(implObj, i, previousItemIndex))
                        {
                            // current item is selected but the previous one not => current item is not the last selected in his subtree => move it down
                            implObj.Items.RemoveAt(i);
                            implObj.Items.Insert(previousItemIndex, item);
                            RecordSwapping(i, previousItemIndex);
                        }
                        else
                        {
                            previousItemSelected = itemSelected; // current item is the new indicator for the end of a selected subtree
                        }
                        previousItemIndex = i;
                    }
                }
            }
            else // redo of swapping
            {
                RedoSwapping(implObj.Items);
            }
			return _itemIds;
		}

		#endregion		
	}
	
	/// <summary>
	/// Specialized action for sending items to the front (first in execution order).
	/// </summary>
	internal class SendToFrontAction : AbstractOrderAction
	{
		#region Constructors

        /// <param name="host">host of CFC editor</param>
        /// <param name="selectedItemIds">id of the selected itmes</param>
        /// <param name="selectedPageId">id of currently selected page</param>
        public SendToFrontAction(IHost host, long[] selectedItemIds, long selectedPageId)
			: base (host,selectedItemIds, selectedPageId)
		{}

		#endregion
		
		#region IAction
		
		public override string Description
		{
			get { return string.Empty; }
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject (); 
			Debug.Assert (implObj != null);
            if (FirstRedo) //first redo => do swapping and record it
			{
                int firstIndex;
                int dummy;
                // Only the start of the range is used. Selected items are packed from there in
                // their current relative order.
                GetPositionRange(implObj, out firstIndex, out dummy);
                // Each item is removed at i and inserted at firstIndex, which is at or before i.
                // The items in between shift right by one, so index i now holds an item that was
                // already visited and the scan does not see an item twice.
                for (int i = 0; i < implObj.Items.Count; i++)
                {
                    ICFCItem item = implObj.Items[i];
                    bool showExecutionOrder = implObj.GetExecutionOrder(item) >= 0;
                    bool itemSelected = Array.IndexOf(_itemIds, item.Id) >= 0;
                    if (showExecutionOrder && itemSelected)
                    {
                        implObj.Items.RemoveAt(i);
                        implObj.Items.Insert(firstIndex, item);
                        RecordSwapping(i, firstIndex);
                        // Incrementing the slot keeps selected items in the order they were found
                        // instead of reversing them.
                        firstIndex++;
                    }
                }
			}
            else // redo of swapping
			{
				RedoSwapping (implObj.Items);
			}
			return _itemIds;
		}

		#endregion
	}

	/// <summary>
	/// Specialized action for sending items to the back (last in execution order).
	/// </summary>
	internal class SendToBackAction : AbstractOrderAction
	{
		#region Constructors

        /// <param name="host">host of CFC editor</param>
        /// <param name="selectedItemIds">id of the selected itmes</param>
        /// <param name="selectedPageId">id of currently selected page</param>
        public SendToBackAction(IHost host, long[] selectedItemIds, long selectedPageId)
			: base (host,selectedItemIds, selectedPageId)
		{}

		#endregion
		
		#region IAction
		
		public override string Description
		{
			get { return null; }
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject (); 
			Debug.Assert (implObj != null);
            if (FirstRedo)  //first redo => do swapping and record it
            {
                int lastIndex;
                int dummy;
                // Only the end of the range is used. Selected items are packed backwards from
                // there in their current relative order.
                GetPositionRange(implObj, out dummy, out lastIndex);
                // The scan runs backwards because insertion at lastIndex, which is at or after i,
                // shifts the items in between left. Index i then holds an already visited item.
                for (int i = implObj.Items.Count - 1; i >= 0; i--)
                {
                    ICFCItem item = implObj.Items[i];
                    bool showExecutionOrder = implObj.GetExecutionOrder(item) >= 0;
                    bool itemSelected = Array.IndexOf(_itemIds, item.Id) >= 0;
                    if (showExecutionOrder && itemSelected)
                    {
                        implObj.Items.RemoveAt(i);
                        implObj.Items.Insert(lastIndex, item);
                        RecordSwapping(i, lastIndex);
                        // Decrementing the slot keeps the selected items' relative order.
                        lastIndex--;
                    }
                }
            }
            else // redo of swapping
			{
				RedoSwapping (implObj.Items);
			}
			return _itemIds;
		}

		#endregion
	}

	/// <summary>
	/// Specialized action for changing the execution order of one item. (Only relative to visible items.)
	/// </summary>
	internal class SetExecutionOrderAction: AbstractOrderAction
	{
		#region Constructors

		public SetExecutionOrderAction (IHost host,long nSelectedItemId,int nNewOrder, long selectedPageId)
            : base (host, new long[] { nSelectedItemId }, selectedPageId)
		{
			_nNewOrder = nNewOrder;
		}

		#endregion
		
		#region IAction
		
		public override string Description
		{
			get { return null; }
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject (); 
			Debug.Assert (implObj != null);
            if (FirstRedo) //first redo => do swapping and record it
			{
                // Only one id is ever stored, the one passed to the constructor.
                ICFCItem item = implObj.Find(_itemIds[0]);
				Debug.Assert (item != null);
				int nOldPosition = implObj.Items.IndexOf (item);
				Debug.Assert (nOldPosition >= 0);
				// The item is removed first so the search below cannot match its own execution
				// order. Both recorded positions then refer to the list in the "removed, then
				// inserted" sense that SwapAction replays.
				implObj.Items.RemoveAt (nOldPosition);
				int i;
				for (i = 0;i < implObj.Items.Count;++i)
				{
                    ICFCItem otherItem = implObj.Items[i];
					// The item is inserted in front of the item that currently holds the wanted
					// order number, so it takes over that number.
					if (implObj.GetExecutionOrder (otherItem) == _nNewOrder)
					{
						implObj.Items.Insert (i,item);
						RecordSwapping (nOldPosition,i);
						return _itemIds;
					}
				}
				// No item has the wanted order, so i equals Count here and the item is appended at
				// the end.
				implObj.Items.Insert (i,item);
				RecordSwapping (nOldPosition,i);
			}
            else // redo of swapping
			{
				RedoSwapping (implObj.Items);
			}
			return _itemIds;
		}

		#endregion
		
		#region Member Variables
		
		int _nNewOrder;
		
		#endregion		
	}

	/// <summary>
	/// Base class for MovePageUpAction, MovePageDownAction.
	/// </summary>
	internal abstract class AbstractPageOrderAction :AbstractAction
	{
		#region Constructors

		public AbstractPageOrderAction (IHost host,long pageId)
			: base (host)
		{
			if (host == null)
				throw new ArgumentNullException ("host");
			_pageId = pageId;
		}
		
		#endregion		
		
		#region Methods
		
		/// <summary>
		/// Revert all swapping.
		/// </summary>
		/// <returns>Ids of selected items.</returns>
		public override object Undo ()
		{
			UndoSwapping (GetModifiableImplementationObject ().Items);
			return new long[]{_pageId};
		}
		
		/// <summary>
		/// Used by AbstractPageOrderAction, Subclass.
		/// </summary>
		protected bool FirstRedo
		{
			get { return (_swapActions == null); }
		}

        /// <summary>
        /// Records a specific swapping of a specific item list.
        /// </summary>
        /// <param name="oldPosition">Old position of swapped item in the list.</param>
        /// <param name="newPosition">New position of swapped item in the list.</param>
		protected void RecordSwapping (int oldPosition,int newPosition)
		{
			if (_swapActions == null)
				_swapActions = new LList<SwapAction> ();
			_swapActions.Add (new SwapAction (oldPosition,newPosition));
		}

        /// <summary>
        /// Reports all recorded swapping for a specific item list. 
        /// </summary>
        /// <param name="list">Item list to be swapped.</param>
		protected void RedoSwapping (ICFCItemList list)
		{
			Debug.Assert (_swapActions != null);
			for (int i = 0;i < _swapActions.Count;++i)
			{
				SwapAction swapAction = _swapActions [i];
				swapAction.Redo (list);
			}
		}

		/// <summary>
		/// Revert all recorded swapping for a specific item list. 
		/// </summary>
		/// <param name="list">Item list to be swapped.</param>
		protected void UndoSwapping (ICFCItemList list)
		{
			if (_swapActions == null)
				return;
			for (int i = _swapActions.Count - 1;i >= 0;i--)
			{
				SwapAction swapAction = _swapActions [i];
				swapAction.Undo (list);
			}
		}
		
		#endregion
		
		#region Member Variables
		
		LList<SwapAction> _swapActions;
		protected long _pageId;
		
		#endregion		
	}
	
	/// <summary>
	/// Specialized action for moving a page backward in execution order.
	/// </summary>
	internal class MovePageUpAction :AbstractPageOrderAction
	{
		#region Constructors

		public MovePageUpAction (IHost host,long pageId)
			: base (host,pageId)
		{}

		#endregion
		
		#region IAction
		
		public override string Description
		{
			get { return string.Empty; }
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			if (FirstRedo) //first redo => do swapping and record it
			{
				// A page occupies its page item plus all following non-page items up to the next
				// page item.
				int nPageIndex = implObj.Items.IndexOf (_pageId);
				// If no page comes before this one, the block moves to the start of the list.
				int nDestinationIndex = 0;
				// The destination is the index of the preceding page item. Inserting there places
				// this page's whole block in front of that page.
				for (int i = nPageIndex - 1;i >= 0;i--) 
				{
					ICFCItem item = implObj.Items [i];
					if (item is ICFCPage)
					{
						nDestinationIndex = i;
						break;
					}
				}
				// Each item is taken from i and inserted before i. The items in between shift
				// right, so i + 1 still holds the next unvisited item of this page.
				for (int i = nPageIndex;i < implObj.Items.Count;i++) 
				{
					ICFCItem item = implObj.Items [i];
					if (item is ICFCPage)
					{
						if (item.Id != _pageId) // next page is found
							break;
					}  
					implObj.Items.RemoveAt (i);
					implObj.Items.Insert (nDestinationIndex,item);
					RecordSwapping (i,nDestinationIndex);
					// Incrementing the destination keeps the block's internal order. Example: P0 x
					// P1 y becomes P1 y P0 x.
					nDestinationIndex++;
				}
			} 
			else // redo of swapping
			{
				RedoSwapping (implObj.Items);
			}
			return new long[] {_pageId};
		}

		#endregion
	}
	
	/// <summary>
	/// Specialized action for moving a page forward in execution order.
	/// </summary>
	internal class MovePageDownAction :AbstractPageOrderAction
	{
		#region Constructors

        public MovePageDownAction(IHost host, long pageId)
			: base (host,pageId)
		{}
        
        #endregion
		
		#region IAction
		
		public override string Description
		{
			get { return string.Empty; }
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			if (FirstRedo)// first redo => do swapping and record it
			{
				// Moving this page down is done by moving the following page up in front of it,
				// with the same steps as MovePageUpAction.
				int nPageIndex = implObj.Items.IndexOf(_pageId);
                long nextPageId = -1;
                for (int i = nPageIndex + 1; i < implObj.Items.Count; i++)
				{
					if (implObj.Items[i] is ICFCPage) 
					{
						nextPageId = implObj.Items[i].Id;
						break;
					}
				}
                // If no page follows, nothing is moved or recorded.
                if (nextPageId != -1) // next page can be moved up
                {
                    int nextPageIndex = implObj.Items.IndexOf(nextPageId);
                    int nDestinationIndex = 0;
                    for (int i = nextPageIndex - 1; i >= 0; i--)
                    {
                        ICFCItem item = implObj.Items[i];
                        if (item is ICFCPage)
                        {
                            nDestinationIndex = i;
                            break;
                        }
                    }
                    for (int i = nextPageIndex; i < implObj.Items.Count; i++)
                    {
                        ICFCItem item = implObj.Items[i];
                        if (item is ICFCPage)
                        {
                            if (item.Id != nextPageId) // next page is found
                                break;
                        }
                        implObj.Items.RemoveAt(i);
                        implObj.Items.Insert(nDestinationIndex, item);
                        RecordSwapping(i, nDestinationIndex);
                        nDestinationIndex++;
                    }
                }
			}
			else // redo of swapping
			{
				RedoSwapping (implObj.Items);
			}
			return new long[] {_pageId};
		}

		#endregion		
	}
	
	/// <summary>
	/// Specialized action for sending an page to the front (first in execution order).
	/// </summary>
	internal class SendPageToFrontAction : AbstractPageOrderAction
	{
		#region Constructors

		public SendPageToFrontAction (IHost host,long pageId)
			: base (host,pageId)
		{}

		#endregion
		
		#region IAction
		
		public override string Description
		{
			get { return string.Empty; }
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject (); 
			Debug.Assert (implObj != null);
			if (FirstRedo)
			{
				int nPageIndex = implObj.Items.IndexOf (_pageId);
				// Moving to the front means inserting the block at index 0, keeping its internal
				// order.
				int nDestinationIndex = 0;
				for (int i = nPageIndex;i < implObj.Items.Count;i++) //first redo => do swapping and record it
				{
					ICFCItem item = implObj.Items [i];
					if (item is ICFCPage)
					{
						if (item.Id != _pageId) // next page is found
							break;
					}  
					implObj.Items.RemoveAt (i);
					implObj.Items.Insert (nDestinationIndex,item);
					RecordSwapping (i,nDestinationIndex);
					nDestinationIndex++;
				}
			} 
			else // redo of swapping
			{
				RedoSwapping (implObj.Items);
			}
			return new long[] {_pageId};
		}

		#endregion
	}

	/// <summary>
	/// Specialized action for sending a page to the back (last in execution order).
	/// </summary>
	internal class SendPageToBackAction : AbstractPageOrderAction
	{
		#region Constructors

		public SendPageToBackAction (IHost host,long pageId)
			: base (host,pageId)
		{}

		#endregion
		
		#region IAction
		
		public override string Description
		{
			get { return string.Empty; } 
		}
		
		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject (); 
			Debug.Assert (implObj != null);
			if (FirstRedo) //first redo => do swapping and record it
			{
				int nPageIndex = implObj.Items.IndexOf (_pageId);
				// Each item of the page is moved to the end of the list, so the block keeps its
				// order and ends up last.
				int nDestinationIndex = implObj.Items.Count - 1;
				bool bPageMoved = false;
				// i never changes: removing the item at i shifts the next item into i. The loop
				// stops at the next page item, or when this page's own item comes round again
				// after the whole block has been moved.
				for (int i = nPageIndex;i < implObj.Items.Count;i--,i++) 
				{
					ICFCItem item = implObj.Items [i];
					if (item is ICFCPage)
					{
                        if (item.Id != _pageId || bPageMoved) // next page is found or all items of the page are moved
							break;
						bPageMoved = true;
					}  
					implObj.Items.RemoveAt (i);
					implObj.Items.Insert (nDestinationIndex,item);
					RecordSwapping (i,nDestinationIndex);
				}
			} 
			else // redo of swapping
			{
				RedoSwapping (implObj.Items);
			}
			return new long[] {_pageId};
		}

		#endregion
	}

	/// <summary>
	/// Stores one swapping of two items.
	/// </summary>
	internal class SwapAction
	{
		#region Constructors

		/// <summary>
		/// The positions are list indices, not execution order numbers. Old is where the item is
		/// removed and new is where it is reinserted, after the removal.
		/// </summary>
		public SwapAction (int nOldPosition,int nNewPosition)
		{
			_nOldPosition = nOldPosition;
			_nNewPosition = nNewPosition;
		}

		#endregion
		
		#region Methods

        /// <summary>
        /// Do swapping in list.
        /// </summary>
        /// <param name="list">List to modify.</param>
        public void Redo(ICFCItemList list)
		{
			Debug.Assert (list != null);
			// The item is read before RemoveAt because the removal shifts everything after it.
			ICFCItem item = list [_nOldPosition];
			list.RemoveAt (_nOldPosition);
			list.Insert (_nNewPosition,item);
		}
		
        /// <summary>
        /// Get back unswapped list from the swapped one.
        /// </summary>
        /// <param name="list">List to modify.</param>
        public void Undo(ICFCItemList list)
		{
			Debug.Assert (list != null);
			// The exact inverse of Redo: the item now at the new position goes back to the old
			// one. Example: A B C with old = 2 and new = 0 gives C A B, and Undo gives A B C.
			ICFCItem item = list [_nNewPosition];
			list.RemoveAt (_nNewPosition);
			list.Insert (_nOldPosition,item);
		}

		#endregion
		
		#region Member Variables

		int _nOldPosition;
		int _nNewPosition;

		#endregion
	}

	/// <summary>
	/// Specialized action for changing a parameter.
	/// </summary>
	internal class ChangeParameterDataAction :AbstractAction
	{
		#region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="bPreparedParameter">True if parameter is stored in prepared paramter list, false it parameter is store in default parameter list.</param>
        public ChangeParameterDataAction(IHost host, ICFCParameter2 parameterToUpdate, ICFCParameter2 parameterNew, bool bPreparedParameter = false)
			: base (host)
		{
			if (parameterToUpdate == null)
				throw new ArgumentNullException ("parameterSetItemToUpdate");
			if (parameterNew == null)
				throw new ArgumentNullException ("parameterSetItemNew");
			
			// Only the id and copies of the values are kept. Undo and Redo look the parameter up
			// again, so they work on whatever object currently carries that id.
			_nItemId = ((ICFCItem)parameterToUpdate).Id;
            _bPreparedParameter = bPreparedParameter;

			_tOldType = ((ICFCParameter)parameterToUpdate).Type;
			_stOldInitialValue = ((ICFCParameter)parameterToUpdate).InitialValue;

			_stOldCategory = parameterToUpdate.Category;
			_stOldUnit = parameterToUpdate.Unit;
			_stOldMin = parameterToUpdate.Min;
			_stOldMax = parameterToUpdate.Max;
			
			_tNewType = ((ICFCParameter)parameterNew).Type;
			_stNewInitialValue = ((ICFCParameter)parameterNew).InitialValue;
			
			_stNewCategory = parameterNew.Category;
			_stNewUnit = parameterNew.Unit;
			_stNewMin = parameterNew.Min;
			_stNewMax = parameterNew.Max;
		}

		#endregion
		
		#region IAction

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			ICFCParameter2 box = (implObj.Find (_nItemId) as ICFCParameter2);
			Debug.Assert (box != null);
			
			((ICFCParameter)box).Type = _tOldType;
			((ICFCParameter)box).InitialValue = _stOldInitialValue;
			
			box.Category = _stOldCategory;
			box.Unit = _stOldUnit;
			box.Min = _stOldMin;
			box.Max = _stOldMax;
			
			return new long[]{_nItemId};
		}

		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			ICFCParameter2 box = (implObj.Find (_nItemId) as ICFCParameter2);
			Debug.Assert (box != null);
			
            // The type is assigned when exactly one of the current and new types is null.
            // Otherwise it is assigned only when the two type names differ, ignoring case, so an
            // equivalent type is left in place.
            if (((box as ICFCParameter).Type != null && _tNewType == null) || ((box as ICFCParameter).Type == null && _tNewType != null))
            {
                (box as ICFCParameter).Type = _tNewType;
            }
            else
            {
                if ((box as ICFCParameter).Type != null && !(box as ICFCParameter).Type.ToString().Equals(_tNewType.ToString(), StringComparison.InvariantCultureIgnoreCase))
                    (box as ICFCParameter).Type = _tNewType;
            }

			((ICFCParameter)box).InitialValue = _stNewInitialValue;
			// Category, unit and limits are always overwritten, including with null.
			box.Category = _stNewCategory;
			box.Unit = _stNewUnit;
			box.Min = _stNewMin;
			box.Max = _stNewMax;
			
			return new long[]{_nItemId};
		}

		#endregion
		
		#region Member Variables
		
		long _nItemId;
		IType _tOldType;
		IType _tNewType;
		string _stOldInitialValue;
		string _stNewInitialValue;
		string _stOldCategory;
		string _stNewCategory;
		string _stOldUnit;
		string _stNewUnit;
		string _stOldMin;
		string _stNewMin;
		string _stOldMax;
		string _stNewMax;
        bool _bPreparedParameter;
		
		#endregion
	}

	/// <summary>
	/// Specialized action for changing a parameter value.
	/// </summary>
	internal class ChangeParameterAction :AbstractAction
	{
		#region Constructors

		public ChangeParameterAction (IHost host,ICFCParameter parameter,string stNewValue, bool bPreparedParameter = false)
			: base (host)
		{
			if (parameter == null)
				throw new ArgumentNullException ("parameter");
			
			// The old value is captured at construction, so the action must be created before the
			// parameter is changed.
			_nItemId = ((ICFCItem)parameter).Id;
			_stOldValue = parameter.Value;
			_stNewValue = stNewValue;
		}

		#endregion
		
		#region IAction

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			ICFCParameter box = (implObj.Find (_nItemId) as ICFCParameter);
			Debug.Assert (box != null);
			box.Value = _stOldValue;
			return new long[]{_nItemId};
		}

		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			ICFCParameter box = (implObj.Find (_nItemId) as ICFCParameter);
			Debug.Assert (box != null);
			box.Value = _stNewValue;
			return new long[]{_nItemId};
		}

		#endregion
		
		#region Member Variables
		
		long _nItemId;
		string _stOldValue;
		string _stNewValue;
		
		#endregion
	}

	/// <summary>
	/// Specialized action for adding a parameter.
	/// </summary>
	internal class AddParameterAction :AbstractAction
	{
		#region Constructors

		public AddParameterAction (IHost host,long elementId,ICFCParameter parameter, bool bPreparedParameter)
			: base (host)
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			ICFCElement element = implObj == null ? null : (implObj.Find (elementId) as ICFCElement);
			if (element == null)
				throw new ArgumentNullException ("element");
			if (parameter == null)
				throw new ArgumentNullException ("parameter");
			
			// The owning element is stored by id and looked up again on every Undo and Redo.
			_nItemId = ((ICFCItem)element).Id;
			_parameter = parameter;
            _bPreparedParameter = bPreparedParameter;
			// The parameter is kept as a prototype. Each Redo inserts a new clone of it, not the
			// prototype itself.
			AssignPageId (parameter);
		}

		#endregion
		
		#region IAction

		public override string Description
		{
			get { return string.Empty; }
		}

		public override object Undo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			ICFCElement4 element = (implObj.Find (_nItemId) as ICFCElement4);
			Debug.Assert (element != null);
            // The flag chooses whether the prepared or the default parameter list is changed. It
            // must match the list used in Redo.
            if (_bPreparedParameter)
            {
                element.PreparedParameters.Remove(_parameter);
            }
            else
            {
                element.Parameters.Remove(_parameter);
            }
			return new long[]{_nItemId};
		}

		public override object Redo ()
		{
			ICFCImplementationObject implObj = GetModifiableImplementationObject ();
			Debug.Assert (implObj != null);
			ICFCElement4 element = (implObj.Find (_nItemId) as ICFCElement4);
			Debug.Assert (element != null);
			ICFCParameter clone = CreateCloneOfPrototypeItem<ICFCParameter>(_parameter, implObj, false);
            if (_bPreparedParameter)
            {
                // The prepared parameter list is created on first use, so an element without one
                // can still receive a prepared parameter.
                if (element.PreparedParameters == null)
                {
                    element.PreparedParameters = APEnvironment.CreateCFCItemList();
                }
                element.PreparedParameters.Add(clone);
            }
            else
            {
                (element as ICFCElement).Parameters.Add(clone);
            }

            return new long[] { _nItemId };
		}

		#endregion
		
		#region Member Variables
		
		long _nItemId;
		ICFCParameter _parameter;
        bool _bPreparedParameter;
  
		#endregion
	}

}
