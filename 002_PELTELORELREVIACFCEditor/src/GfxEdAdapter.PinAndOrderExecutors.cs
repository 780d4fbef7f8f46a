/*
 * Command executors for the CFC editor's current selection. Each one answers Can (whether the
 * command applies), Is (its checked state) and OfflineOnly. Its Do builds undoable actions and
 * hands each one to the caller's action delegate instead of changing the implementation object
 * itself. Every executor reads the adapter's SelectedItems and resolves each id through the host
 * implementation object's Find. The ordering executors share a base class that supplies the
 * selection check and the single selected page id. Ordering by data flow removes pages and
 * elements, groups elements into networks joined by pins or connection marks, orders each network
 * through CFCOrderByDataFlowService, then adds elements and pages back.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.ActionEditor;
using PELTELOR.ElreVia.OptionStorage;
using PELTELOR.ElreVia.TransitionEditor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.CFCObject;
using System.Diagnostics;

#endregion


namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter
    {
        private partial class ConnectSelectedPinsExecutorImpl : ICommandExecutor
        {
            /// <summary>
            /// Keeps the adapter for later selection lookups; a null adapter is rejected here, so
            /// Can and Do never dereference null.
            /// </summary>
            internal ConnectSelectedPinsExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICommandExecutor Members

            /// <summary>
            /// Returns true only when the selection holds exactly one Output pin and at least one
            /// Input or InOut pin; nInCount counts Output pins and nOutCount counts Input and InOut
            /// pins, and items that are not pins are ignored. Example: one Output pin and two Input
            /// pins give nInCount 1 and nOutCount 2, so the result is true.
            /// </summary>
            public bool Can()
            {
                int nInCount = 0;
                int nOutCount = 0;
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    Debug.Assert(item != null);
                    if (item is ICFCPin)
                    {
                        switch (((ICFCPin)item).Direction)
                        {
                            case PinDirection.Input:
                            case PinDirection.InOut:
                                nOutCount++;
                                break;
                            case PinDirection.Output:
                                nInCount++;
                                break;
                        }
                    }
                    // Returns early once a second Output pin is seen, because the result can no
                    // longer become true.
                    if (nInCount > 1)
                    {
                        return false;
                    }
                }
                return nInCount == 1 && nOutCount >= 1;
            }

            /// <summary>
            /// Connecting is a one-shot command with no checked state, so it never shows as on.
            /// </summary>
            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// execute the command
            /// </summary>
            /// <param name="action"></param>
            public void Do(Action<IUndoableAction> action)
            {
                // Splits the selection as Can does: the single Output pin becomes the source and
                // every Input or InOut pin becomes a destination, so Do relies on Can having
                // returned true first.
                ICFCPin sourcePin = null;
                LList<ICFCPin> destinationPins = new LList<ICFCPin>();
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    if (item is ICFCPin)
                    {
                        switch (((ICFCPin)item).Direction)
                        {
                            case PinDirection.Input:
                            case PinDirection.InOut:
                                destinationPins.Add((ICFCPin)item);
                                break;
                            case PinDirection.Output:
                                Debug.Assert(sourcePin == null);
                                sourcePin = (ICFCPin)item;
                                break;
                        }
                    }
                }
                Debug.Assert(sourcePin != null);
                // One connection is made per destination, in selection order, and each goes
                // through the same action delegate so the caller receives every undoable step.
                foreach (ICFCPin destinationPin in destinationPins)
                {
                    _adapter.EstablishConnection(sourcePin, destinationPin, action);
                }
            }

            #endregion
        }

        /// <summary>
        /// Clears the prepared parameters of those selected elements that hold any.
        /// </summary>
        private class ClearPreparedParametersExecutorImpl : ICommandExecutor
        {
            /// <summary>
            /// The adapter whose selection and host are read; set once by the constructor.
            /// </summary>
            private GfxEdAdapter _adapter;

            internal ClearPreparedParametersExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICommandExecutor Members

            /// <summary>
            /// True as soon as one selected ICFCElement4 has a non-null, non-empty
            /// PreparedParameters collection; an empty selection, or one with no such element,
            /// gives false.
            /// </summary>
            public bool Can()
            {
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    if (item is ICFCElement4)
                    {
                        if (((ICFCElement4)item).PreparedParameters != null &&
                            ((ICFCElement4)item).PreparedParameters.Count > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            public bool Is()
            {
                return true;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// execute the command
            /// </summary>
            /// <param name="action"></param>
            public void Do(Action<IUndoableAction> action)
            {
                // Repeats Can's test for each item, so a ClearParametersAction is issued only for
                // elements that actually hold prepared parameters; null or empty collections
                // produce no action.
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    if (item is ICFCElement4)
                    {
                        if (((ICFCElement4)item).PreparedParameters != null &&
                            ((ICFCElement4)item).PreparedParameters.Count > 0)
                        {
                            action.Invoke(new ClearParametersAction(_adapter.Host, item.Id, false, true));
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Toggles EN/ENO on the selected elements that support it.
        /// </summary>
        private class EnEnoExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal EnEnoExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICommandExecutor Members

            /// <summary>
            /// Enabled when at least one selected element reports HasEnEno; elements without it do
            /// not count.
            /// </summary>
            public bool Can()
            {
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    if (item is ICFCElement)
                    {
                        if (((ICFCElement)item).HasEnEno)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Checked only if every selected element with HasEnEno has EnEno on and at least one
            /// such element exists. Example: two capable elements that are both on give true; one
            /// on and one off returns false at the off one; a selection with no capable element
            /// stays false.
            /// </summary>
            public bool Is()
            {
                bool bResult = false;
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    if (item is ICFCElement)
                    {
                        if (((ICFCElement)item).HasEnEno)
                        {
                            if (((ICFCElement)item).EnEno)
                            {
                                bResult = true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                }
                return bResult;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// execute the command
            /// </summary>
            /// <param name="action"></param>
            public void Do(Action<IUndoableAction> action)
            {
                // Passes the whole selection to a single EnEnoAction, so one undoable step covers
                // all selected items, and picking out the capable elements is left to that action.
                action.Invoke(new EnEnoAction(_adapter.Host, _adapter.SelectedItems));
            }

            #endregion
        }

        /// <summary>
        /// Sets the set/reset reference of the selected pins to the value passed in as data.
        /// </summary>
        private class SetResetRefExecutorImpl : ICommandExecutor<SetResetRef>
        {
            private GfxEdAdapter _adapter;

            internal SetResetRefExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICommandExecutor Members

            /// <summary>
            /// Enabled when any selected pin has HasSetReset; the requested value is not consulted.
            /// </summary>
            public bool Can(SetResetRef data)
            {
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    Debug.Assert(item != null);
                    if (item is ICFCPin)
                    {
                        if (((ICFCPin)item).HasSetReset)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// True only when every selected pin with HasSetReset already has the requested value
            /// and at least one such pin exists. ICFCPin2 pins are compared through their
            /// SetResetRef property, and other pins have SetReset cast to SetResetRef. Example: two
            /// set/reset pins both equal to data give true, and one differing pin returns false at
            /// once.
            /// </summary>
            public bool Is(SetResetRef data)
            {
                bool bResult = false;
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    Debug.Assert(item != null);
                    if (item is ICFCPin)
                    {
                        if (((ICFCPin)item).HasSetReset)
                        {
                            if (item is ICFCPin2)
                            {
                                if (((ICFCPin2)item).SetResetRef == data)
                                {
                                    bResult = true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                if ((SetResetRef)((ICFCPin)item).SetReset == data)
                                {
                                    bResult = true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                return bResult;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }
            /// <summary>
            /// execute the command
            /// </summary>
            /// <param name="action"></param>
            public void Do(SetResetRef data, Action<IUndoableAction> action)
            {
                // Issues one SetResetRefAction for each pin that has HasSetReset, so each pin
                // change is its own undoable step; items that are not pins or lack set/reset are
                // skipped.
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCPin pin = _adapter.Host.ImplementationObject.Find(nSelectedItem) as ICFCPin;
                    if (pin != null && pin.HasSetReset)
                    {
                        action.Invoke(new SetResetRefAction(_adapter.Host, nSelectedItem, data));
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Shared base of the ordering commands: it holds the adapter, supplies the selection check
        /// and the single selected page id, and reports itself as never checked.
        /// </summary>
        private abstract class AbstractOrderExecutorImpl : ICommandExecutor
        {
            protected GfxEdAdapter _adapter;

            protected AbstractOrderExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            public abstract bool Can();

            /// <summary>
            /// When requiresSelection is false the command is enabled at once. Otherwise it is
            /// enabled when at least one selected item has an execution order of zero or more, so a
            /// negative order counts as no place in the order. An empty selection gives false.
            /// </summary>
            protected bool Can(bool requiresSelection)
            {
                if (!requiresSelection)
                {
                    return true;
                }
                foreach (long nSelectedItem in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(nSelectedItem);
                    Debug.Assert(item != null);
                    if (_adapter.Host.ImplementationObject.GetExecutionOrder(item) >= 0)
                    {
                        return true;
                    }
                }
                return false;
            }

            #region ICommandExecutor Members

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }

            public abstract void Do(Action<IUndoableAction> action);

            /// <summary>
            /// Yields a page id only when exactly one page is selected; a null array, no page or
            /// several pages all give -1. Example: pages {7} give 7, and pages {7, 9} give -1.
            /// </summary>
            protected long SelectedPageId
            {
                get
                {
                    if (_adapter.Host.SelectedPageIds == null || _adapter.Host.SelectedPageIds.Length != 1)
                    {
                        return -1L;
                    }
                    return _adapter.Host.SelectedPageIds[0];
                }
            }

            #endregion
        }

        /// <summary>
        /// Enabled only when a selected item has an execution order; Do wraps the selection and
        /// SelectedPageId, which may be -1, in one MoveUpAction.
        /// </summary>
        private class MoveUpExecutorImpl : AbstractOrderExecutorImpl
        {
            internal MoveUpExecutorImpl(GfxEdAdapter adapter)
                : base(adapter)
            {
            }

            #region overrides

            public override bool Can()
            {
                return Can(true);
            }

            public override void Do(Action<IUndoableAction> action)
            {
                action.Invoke(new MoveUpAction(_adapter.Host, _adapter.SelectedItems, SelectedPageId));
            }

            #endregion
        }

        /// <summary>
        /// Enabled and built like MoveUp, but the selection goes into one MoveDownAction.
        /// </summary>
        private class MoveDownExecutorImpl : AbstractOrderExecutorImpl
        {
            internal MoveDownExecutorImpl(GfxEdAdapter adapter)
                : base(adapter)
            {
            }

            #region overrides

            public override bool Can()
            {
                return Can(true);
            }

            public override void Do(Action<IUndoableAction> action)
            {
                action.Invoke(new MoveDownAction(_adapter.Host, _adapter.SelectedItems, SelectedPageId));
            }

            #endregion
        }

        /// <summary>
        /// Same selection check, with the selection and page id wrapped in one SendToFrontAction.
        /// </summary>
        private class SendToFrontExecutorImpl : AbstractOrderExecutorImpl
        {
            internal SendToFrontExecutorImpl(GfxEdAdapter adapter)
                : base(adapter)
            {
            }

            #region overrides

            public override bool Can()
            {
                return Can(true);
            }

            public override void Do(Action<IUndoableAction> action)
            {
                action.Invoke(new SendToFrontAction(_adapter.Host, _adapter.SelectedItems, SelectedPageId));
            }

            #endregion
        }

        /// <summary>
        /// Same selection check, with the selection and page id wrapped in one SendToBackAction.
        /// </summary>
        private class SendToBackExecutorImpl : AbstractOrderExecutorImpl
        {
            internal SendToBackExecutorImpl(GfxEdAdapter adapter)
                : base(adapter)
            {
            }

            #region overrides

            public override bool Can()
            {
                return Can(true);
            }

            public override void Do(Action<IUndoableAction> action)
            {
                action.Invoke(new SendToBackAction(_adapter.Host, _adapter.SelectedItems, SelectedPageId));
            }

            #endregion
        }

        private partial class OrderByDataFlowExecutorImpl : AbstractOrderExecutorImpl
        {
            internal OrderByDataFlowExecutorImpl(GfxEdAdapter adapter)
                : base(adapter)
            {
            }

            #region overrides

            /// <summary>
            /// Ordering by data flow covers the whole implementation object rather than the
            /// selection, so it is always enabled.
            /// </summary>
            public override bool Can()
            {
                return Can(false);
            }

            public override void Do(Action<IUndoableAction> action)
            {
                // Item-changed events are suppressed for the many remove and add actions below and
                // turned back on only at the very end.
                _adapter.IgnoreItemChangedEvents = true;

                // The clone keeps every item while the real implementation object is emptied
                // network by network, so the feedback search and source lookups in OrderNetwork
                // still find elements that are temporarily removed; it is also given the real
                // owner object.
                ICFCImplementationObject implObjForFindingFeedback = (ICFCImplementationObject)_adapter.Host.ImplementationObject.Clone();
                implObjForFindingFeedback.OwnerObject = _adapter.Host.ImplementationObject.OwnerObject;

                // in a first step, remove all items from implObj and re-add them topologically sorted
                TopologicalSortOfAllElements(action);

                // precompute mapping from input pin Ids to output pin Ids
                LDictionary<long, long> inputPinIdsToOutputPinIds = new LDictionary<long, long>();
                // Each connection maps its destination pin id to its source pin id, so an input's
                // source can be looked up directly. Connections missing either pin are skipped,
                // and if two connections end on the same pin, the later one in Items wins.
                foreach (ICFCItem item in _adapter.Host.ImplementationObject.Items)
                {
                    if (item is ICFCConnection)
                    {
                        ICFCPin sourcePin = ((ICFCConnection)item).SourcePin;
                        ICFCPin destPin = ((ICFCConnection)item).DestinationPin;
                        if (sourcePin != null && destPin != null)
                        {
                            inputPinIdsToOutputPinIds[destPin.Id] = sourcePin.Id;
                        }
                    }
                }

                // remove pages and order their elements topologically
                LList<PagePlusIndex> pages = new LList<PagePlusIndex>();
                // Pages are removed from the end backwards so the indices still to be visited stay
                // valid, and Insert(0) keeps the recorded pages in ascending index order. Example:
                // pages at 2 and 5 are removed 5 first, then 2, and the list reads 2, 5.
                for (int nIndex = _adapter.Host.ImplementationObject.Items.Count - 1; nIndex >= 0; nIndex--)
                {
                    ICFCPage page = _adapter.Host.ImplementationObject.Items[nIndex] as ICFCPage;
                    if (page != null)
                    {
                        pages.Insert(0, new PagePlusIndex(page, nIndex));
                        action.Invoke(new RemoveAction(_adapter.Host, new long[] {page.Id}, false, false));
                    }
                }

                // compute networks
                LDictionary<long, int> itemIdToNetwork = new LDictionary<long, int>();
                int nNetworkCount = 0;
                // fill network numbers with -1
                foreach (ICFCItem item in _adapter.Host.ImplementationObject.Items)
                {
                    if (!(item is ICFCPage))
                    {
                        itemIdToNetwork[item.Id] = -1;
                    }
                }

                // assign networks
                foreach (ICFCItem item in _adapter.Host.ImplementationObject.Items)
                {
                    if (!(item is ICFCPage))
                    {
                        if (itemIdToNetwork[item.Id] < 0)
                        {
                            // item is not in a network yet
                            MakeNetwork(item, nNetworkCount, itemIdToNetwork, inputPinIdsToOutputPinIds, _adapter.Host.ImplementationObject);
                            nNetworkCount++;
                        }
                    }
                }

                // init lists for networks
                LList<ICFCItem>[] networks = new LList<ICFCItem>[nNetworkCount];
                // For each network, its items are removed from the implementation object and
                // collected. i steps back after each removal because the next item moves into the
                // freed place and must not be skipped. Each network makes a full pass over the
                // remaining items.
                for (int nNetwork = 0; nNetwork < nNetworkCount; nNetwork++)
                {
                    networks[nNetwork] = new LList<ICFCItem>();
                    for (int i = 0; i < _adapter.Host.ImplementationObject.Items.Count; i++)
                    {
                        ICFCItem item = _adapter.Host.ImplementationObject.Items[i];
                        if (!(item is ICFCPage))
                        {
                            if (itemIdToNetwork[item.Id] == nNetwork)
                            {
                                action.Invoke(new RemoveAction(_adapter.Host, new long[] {item.Id}, false, true));
                                networks[nNetwork].Add(item);
                                i--;
                            }
                        }
                    }
                }

                // sort elements topologically
                for (int nNetwork = 0; nNetwork < nNetworkCount; nNetwork++)
                {
                    // Each network is ordered on its own against the clone while its items are out
                    // of the real implementation object.
                    OrderNetwork(networks[nNetwork], inputPinIdsToOutputPinIds, _adapter.Host.ImplementationObject, implObjForFindingFeedback);
                }
                // Networks are added back one after another in network number order, each in the
                // order OrderNetwork chose, with -1 passed as the position.
                for (int nNetwork = 0; nNetwork < nNetworkCount; nNetwork++)
                {
                    foreach (ICFCItem item in networks[nNetwork])
                    {
                        action.Invoke(new AddAction(_adapter.Host, item, -1, false, false));
                    }
                }

                // re-add pages
                foreach (PagePlusIndex page in pages)
                {
                    action.Invoke(new AddAction(_adapter.Host, page.Page, page.Index, false, false));
                }

                // The clone's item list is emptied once ordering is done, and the reference is
                // then dropped.
                implObjForFindingFeedback.Items.Clear();
                implObjForFindingFeedback = null;

                _adapter.IgnoreItemChangedEvents = false;
            }

            #endregion

            /// <summary>
            /// remove all items from implObj and re-add them in topological order
            /// </summary>
            /// <param name="action">insertaction</param>
            private void TopologicalSortOfAllElements(Action<IUndoableAction> action)
            {
                // Collects the removed elements; because removal runs from the end, newItems holds
                // them in the reverse of their former order.
                LList<ICFCItem> newItems = new LList<ICFCItem>();
                // first, remove from implObj and remember in new list
                for (int nIndex = _adapter.Host.ImplementationObject.Items.Count - 1; nIndex >= 0; nIndex--)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Items[nIndex];
                    if (!(item is ICFCPage))
                    {
                        action.Invoke(new RemoveAction(_adapter.Host, new long[] {item.Id}, false, true));
                        // OwningList is pointed back at the implementation object's item list
                        // after removal, so the item still refers to that list when
                        // TopologicalInsertAction inserts it again.
                        item.OwningList = _adapter.Host.ImplementationObject.Items;
                        newItems.Add(item);
                    }
                }
                // then, topologically add
                foreach (ICFCItem item in newItems)
                {
                    action.Invoke(new TopologicalInsertAction(_adapter.Host, item, false, true));
                }
            }

            /// <summary>
            /// recursively follow data flow elements and assign to all elements a network number
            /// </summary>
            /// <param name="item">item to start at</param>
            /// <param name="nNetworkNumber">number of current network</param>
            /// <param name="itemIdToNetworkNumber">the mapping from element Ids to network numbers - assigned values are stored here</param>
            /// <param name="inputPinIdsToOutputPinIds">precomputed dictionary for faster lookup of connections' source pins</param>
            /// <param name="implObj">implementation object</param>
            private static void MakeNetwork(ICFCItem item, int nNetworkNumber, LDictionary<long, int> itemIdToNetworkNumber, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                // Depth-first flood: the item is marked first so cycles end. Then every element
                // reached through an input or output, including across connection marks, gets the
                // same number if still unassigned. Items that are not elements only mark
                // themselves, and recursion depth grows with the length of the connected chain.
                Debug.Assert(item != null);
                Debug.Assert(itemIdToNetworkNumber != null);
                itemIdToNetworkNumber[item.Id] = nNetworkNumber;
                if (item is ICFCElement)
                {
                    ICFCElement element = (ICFCElement)item;
                    for (int i = 0; i < element.Inputs.Count; i++)
                    {
                        ICFCElement implied = GetElementConnectedAtInput(element, i, inputPinIdsToOutputPinIds, implObj);
                        if (implied != null && itemIdToNetworkNumber[implied.Id] < 0)
                        {
                            MakeNetwork(implied, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, implObj);
                        }
                    }
                    for (int i = 0; i < element.Outputs.Count; i++)
                    {
                        foreach (ICFCElement implied in GetElementsConnectedAtOutput(element, i, inputPinIdsToOutputPinIds, implObj))
                        {
                            if (itemIdToNetworkNumber[implied.Id] < 0)
                            {
                                MakeNetwork(implied, nNetworkNumber, itemIdToNetworkNumber, inputPinIdsToOutputPinIds, implObj);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// order the items of one network by their data flow, through the CFC object's ordering: an
            /// element follows the elements that feed its inputs, except along feedback inputs; of the
            /// elements that may come next the leftmost (then topmost) one comes first
            /// </summary>
            /// <param name="network">the items of the network, reordered in place</param>
            /// <param name="inputPinIdsToOutputPinIds">precomputed dictionary for faster lookup of connections' source pins</param>
            /// <param name="implObj">implementation object</param>
            /// <param name="implObjForFindingFeedback">copy of the implementation object holding every item, to search feedbacks and the
            /// feeding elements in (the network's items are out of implObj while it is ordered)</param>
            private static void OrderNetwork(LList<ICFCItem> network, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj, ICFCImplementationObject implObjForFindingFeedback)
            {
                Debug.Assert(network != null);
                // Feedback inputs per element id, filled by FindFeedbacks and read by
                // FeedingElementIds.
                LDictionary<long, bool[]> itemIdsToFeedbacks = new LDictionary<long, bool[]>();
                // The first element of a loop that FindFeedbacks visits gets the loop's input marked
                // as feedback and runs first in it, so marked feedback starts are visited first.
                foreach (ICFCItem item in network.OrderBy(item => !(item is ICFCElement7 && ((ICFCElement7)item).IsFeedbackStart)))
                {
                    FindFeedbacks(item, itemIdsToFeedbacks, inputPinIdsToOutputPinIds, implObjForFindingFeedback);
                }
                // Sorts by left edge, then by top edge; items that are not elements get
                // int.MinValue for both and so come ahead of every element. Example: elements at
                // (50,10), (20,30) and (20,5) become (20,5), (20,30), (50,10).
                List<ICFCItem> leftToRight = network.OrderBy(item => item is ICFCElement ? ((ICFCElement)item).Bounds.Left : int.MinValue)
                    .ThenBy(item => item is ICFCElement ? ((ICFCElement)item).Bounds.Top : int.MinValue).ToList();
                // The service gets the positional order and, for each item, its feeding element
                // ids with feedback inputs left out, so loops do not block the ordering.
                List<ICFCItem> ordered = CFCOrderByDataFlowService.Order(leftToRight, item => FeedingElementIds(item, itemIdsToFeedbacks, inputPinIdsToOutputPinIds, implObjForFindingFeedback));
                // The list is refilled in place, so the caller's networks array sees the new
                // order.
                network.Clear();
                network.AddRange(ordered);
            }

            /// <summary>
            /// the ids of the elements that feed the element's inputs, except along feedback
            /// </summary>
            private static IEnumerable<long> FeedingElementIds(ICFCItem item, LDictionary<long, bool[]> itemIdsToFeedbacks, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                // Items that are not elements yield nothing, and an element with no feedback entry
                // has every connected input counted.
                ICFCElement element = item as ICFCElement;
                bool[] arFeedbacks;
                itemIdsToFeedbacks.TryGetValue(item.Id, out arFeedbacks);
                for (int i = 0; element != null && i < element.Inputs.Count; i++)
                {
                    // An input marked as feedback yields no source; the length check covers an
                    // array shorter than the element's current input count.
                    ICFCElement source = (arFeedbacks != null && i < arFeedbacks.Length && arFeedbacks[i]) ? null : GetElementConnectedAtInput(element, i, inputPinIdsToOutputPinIds, implObj);
                    if (source != null)
                    {
                        yield return source.Id;
                    }
                }
            }

            /// <summary>
            /// is the element the leftmost element of the set?
            /// </summary>
            /// <param name="element">the element</param>
            /// <param name="itemList">set (including element)</param>
            /// <returns>true iff element is leftmost element of set</returns>
            private static bool IsLeftMostElement(ICFCElement element, LList<ICFCItem> itemList)
            {
                // Starting at Int32.MaxValue means an element with no other elements in the set
                // counts as leftmost. Ties count as leftmost too: with lefts 10, 20 and 10, both
                // elements at 10 return true.
                int nMinLeft = Int32.MaxValue;
                foreach (ICFCElement curr in itemList.OfType<ICFCElement>())
                {
                    if (element.Id != curr.Id)
                    {
                        nMinLeft = Math.Min(curr.Bounds.Left, nMinLeft);
                    }
                }
                return element.Bounds.Left <= nMinLeft;
            }

            /// <summary>
            /// if element is connected to a sink connection mark, return the connected elements, recursively
            /// </summary>
            /// <param name="element">the element to be probed</param>
            /// <param name="nInput">input of interest</param>
            /// <param name="inputPinIdsToOutputPinIds">precomputed dictionary for faster lookup of connections' source pins</param>
            /// <param name="implObj">the implementation object</param>
            /// <returns>the connected element, if any (and if recursion step is allowed)</returns>
            private static ICFCElement GetElementConnectedAtInput(ICFCElement element, int nInput, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(element != null);
                Debug.Assert(nInput >= 0);
                Debug.Assert(nInput < element.Inputs.Count);
                Debug.Assert(inputPinIdsToOutputPinIds != null);
                Debug.Assert(implObj != null);
                // An input that is not a pin, or has no connection in the map, gives null.
                ICFCPin pin = element.Inputs[nInput] as ICFCPin;
                if (pin == null)
                {
                    return null;
                }
                long nSourcePinId;
                if (!inputPinIdsToOutputPinIds.TryGetValue(pin.Id, out nSourcePinId))
                {
                    return null;
                }
                ICFCPin sourcePin = implObj.Find(nSourcePinId) as ICFCPin;
                if (sourcePin == null || sourcePin.OwningList == null)
                {
                    return null;
                }
                // When the source pin belongs to a sink connection mark, the mark's first text is
                // taken as its name, the source connection mark with that name is looked up, and
                // the search continues at that mark's input 0, following chains of marks
                // recursively. A mark equal to the element itself ends the search, which stops a
                // direct self-loop. Texts[0] must exist and be an ICFCText.
                if (TypeGuidAttribute.FromObject(sourcePin.OwningList.Owner).Guid == Common.GUID_CFCSINKCONNECTIONMARK)
                {
                    string sName = ((ICFCText)(sourcePin.OwningList.Owner as ICFCElement).Texts[0]).Text;
                    bool bTooManyFound;
                    ICFCElement conn = Common.GetSourceConnectionMark(implObj, sName, null, out bTooManyFound);
                    if (conn != null && conn != element)
                    {
                        return GetElementConnectedAtInput(conn, 0, inputPinIdsToOutputPinIds, implObj);
                    }
                    return null;
                }
                // A plain connection gives the element that owns the source pin; an owner that is
                // not an element gives null.
                return sourcePin.OwningList.Owner as ICFCElement;
            }

            /// <summary>
            /// if element is connected to a source connection mark, return the connected elements, recursively
            /// </summary>
            /// <param name="element">the element to be probed</param>
            /// <param name="nOutput">output of interest</param>
            /// <param name="inputPinIdsToOutputPinIds">precomputed dictionary for faster lookup of connections' source pins</param>
            /// <param name="implObj">the implementation object</param>
            /// <returns>the connected elements, if any (and if recursion step is allowed)</returns>
            private static IEnumerable<ICFCElement> GetElementsConnectedAtOutput(ICFCElement element, int nOutput, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(element != null);
                Debug.Assert(nOutput >= 0);
                Debug.Assert(nOutput < element.Outputs.Count);
                Debug.Assert(inputPinIdsToOutputPinIds != null);
                Debug.Assert(implObj != null);
                // The result can list an element more than once when several of its pins are fed
                // from this output.
                LList<ICFCElement> result = new LList<ICFCElement>();
                ICFCPin pin = element.Outputs[nOutput] as ICFCPin;
                if (pin != null)
                {
                    // Connections whose source is this output pin are found by scanning the whole
                    // map, so each call takes time linear in the number of connections.
                    foreach (KeyValuePair<long, long> connection in inputPinIdsToOutputPinIds)
                    {
                        long nDestPinId = connection.Key;
                        if (connection.Value == pin.Id)
                        {
                            ICFCPin destPin = implObj.Find(nDestPinId) as ICFCPin;
                            if (destPin != null && destPin.OwningList != null)
                            {
                                if (destPin.OwningList.Owner is ICFCElement)
                                {
                                    // A destination on a source connection mark is replaced by the
                                    // elements reached from output 0 of every sink connection mark
                                    // with the same name, recursively; the probed element itself
                                    // is skipped so it does not recurse into itself.
                                    if (TypeGuidAttribute.FromObject(destPin.OwningList.Owner).Guid == Common.GUID_CFCSOURCECONNECTIONMARK)
                                    {
                                        string sName = ((ICFCText)(destPin.OwningList.Owner as ICFCElement).Texts[0]).Text;
                                        IEnumerable<ICFCItem> conns = Common.GetSinkConnectionMarks(implObj, sName);
                                        if (conns != null)
                                        {
                                            foreach (ICFCItem conn in conns)
                                            {
                                                if (conn != element)
                                                {
                                                    result.AddRange(GetElementsConnectedAtOutput(conn as ICFCElement, 0, inputPinIdsToOutputPinIds, implObj));
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        result.Add((ICFCElement)destPin.OwningList.Owner);
                                    }
                                }
                            }
                        }
                    }
                }
                return result;
            }

            /// <summary>
            /// is any element connected at the given output?
            /// </summary>
            private static bool IsElementConnectedAtOutput(ICFCElement element, int output, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(element != null);
                Debug.Assert(output >= 0);
                Debug.Assert(output < element.Outputs.Count);
                Debug.Assert(inputPinIdsToOutputPinIds != null);
                Debug.Assert(implObj != null);
                // Unlike GetElementsConnectedAtOutput, this follows no connection marks: any
                // destination pin owned by an element counts, connection marks included.
                ICFCPin pin = element.Outputs[output] as ICFCPin;
                if (pin != null)
                {
                    foreach (KeyValuePair<long, long> connection in inputPinIdsToOutputPinIds)
                    {
                        if (connection.Value == pin.Id)
                        {
                            ICFCPin destPin = implObj.Find(connection.Key) as ICFCPin;
                            if (destPin != null && destPin.OwningList != null)
                            {
                                if (destPin.OwningList.Owner is ICFCElement)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// determine for each input of the element whether it is on a feedback loop
            /// </summary>
            /// <param name="item">item to start with</param>
            /// <param name="itemIdsToFeedbacks">for each element visited, its feedback inputs are filled in here</param>
            /// <param name="inputPinIdsToOutputPinIds">precomputed dictionary for faster lookup of connections' source pins</param>
            /// <param name="implObj">implementation object</param>
            private static void FindFeedbacks(ICFCItem item, LDictionary<long, bool[]> itemIdsToFeedbacks, LDictionary<long, long> inputPinIdsToOutputPinIds, ICFCImplementationObject implObj)
            {
                Debug.Assert(item != null);
                Debug.Assert(itemIdsToFeedbacks != null);
                if (item is ICFCElement)
                {
                    ICFCElement element = (ICFCElement)item;
                    // A fresh array, one all-false slot per input, replaces any earlier entry for
                    // this element.
                    bool[] arFeedbacks = new bool[element.Inputs.Count];
                    itemIdsToFeedbacks[element.Id] = arFeedbacks;
                    for (int i = 0; i < element.Inputs.Count; i++)
                    {
                        // Each input starts HasFeedback with a new empty set, so the check for one
                        // input is independent of the others; the input is marked as feedback when
                        // HasFeedback returns true for its source and this element.
                        LHashSet<long> foundInItems = new LHashSet<long>();
                        ICFCElement found = GetElementConnectedAtInput(element, i, inputPinIdsToOutputPinIds, implObj);
                        if (found != null && HasFeedback(found, element, foundInItems, itemIdsToFeedbacks, inputPinIdsToOutputPinIds, implObj))
                        {
                            arFeedbacks[i] = true;
                        }
                    }
                }
            }
        }
    }
}
