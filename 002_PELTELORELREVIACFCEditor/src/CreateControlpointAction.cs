/*
 * Undoable editor actions that change a CFC implementation object: they add or remove control
 * points on routing paths, clear control points, clear routing paths except those that must be
 * kept, change a text item, and remove items together with the items that depend on them. Each
 * constructor records what its action needs, and Redo applies the change. Where Undo is defined
 * here, it restores state either from a clone taken at construction or from values recorded
 * earlier. The routing actions turn stored connection ids into routing connections through Common
 * and act on the RoutingPaths table. RemoveAction finds owning lists again through descriptors,
 * because the owner objects may have been re-created in the meantime.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCEditor;

namespace PELTELOR.ElreVia.CFCEditor
{
    #region Actions

    /// <summary>
    /// Adds a control point at one grid point to each listed connection's routing path; _host and
    /// _impl come from the base class, and Redo returns null.
    /// </summary>
    internal class CreateControlpointAction : AbstractRoutingAction
    {
        /// <summary>
        /// Enumerated again on every Redo, so a lazy query passed in here is re-evaluated each time
        /// it runs.
        /// </summary>
        readonly IEnumerable<long> _existingConnections;
        /// <summary>
        /// The same point is passed to every CreateControlpoint call in Redo.
        /// </summary>
        readonly System.Drawing.Point _pointGrid;

        public CreateControlpointAction(
            IHost host, ICFCRoutingImplementationObject implementationObject, IEnumerable<long> existingConnections, System.Drawing.Point pointGrid)
            : base(host, implementationObject)
        {
            _existingConnections = existingConnections;
            _pointGrid = pointGrid;
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Redo()
        {
            // With an empty sequence Redo changes nothing.
            foreach (long lConn in _existingConnections)
            {
                // A routing connection is built fresh from the id on each Redo, so no connection
                // object from an earlier state is kept between calls.
                ICFCRoutingConnection conn = Common.CreateCFCRoutingConnection(lConn, _host);
                _impl.RoutingPaths.CreateControlpoint(conn, _pointGrid);                
            }

            return null;
        }
    }

    /// <summary>
    /// Removes the control point at one grid point from each listed connection, then rebuilds the
    /// given routing table from the changed paths.
    /// </summary>
    internal class RemoveControlpointAction : AbstractRoutingAction
    {
        readonly IEnumerable<long> _existingConnections;
        readonly System.Drawing.Point _pointGrid;
        readonly RoutingTable _routingTable;

        public RemoveControlpointAction(
            IHost host, ICFCRoutingImplementationObject implementationObject, RoutingTable routingtable,
            IEnumerable<long> existingConnections, System.Drawing.Point pointGrid)
            : base(host, implementationObject)
        {
            _existingConnections = existingConnections;
            _pointGrid = pointGrid;
            _routingTable = routingtable;
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Redo()
        {
            foreach (long lConn in _existingConnections)
            {
                ICFCRoutingConnection conn = Common.CreateCFCRoutingConnection(lConn, _host);
                _impl.RoutingPaths.RemoveControlpoint(conn, _pointGrid);
            }

            // Runs once, after every removal, so the routing table is rebuilt from the final path
            // table and not once for each connection.
            _routingTable.InitFromPathTable(null, _impl.RoutingPaths, true);

            return null;
        }
    }

    /// <summary>
    /// Clears all control points; the path table is cloned at construction so that Undo can bring
    /// it back.
    /// </summary>
    internal class ClearControlpointsAction : AbstractAction
    {
        ICFCConnectionPathTable _connectionTable;
        ICFCRoutingImplementationObject _impl;

        public ClearControlpointsAction(
            IHost host, ICFCConnectionPathTable connectionTable, 
            ICFCRoutingImplementationObject implementationObject)
            : base(host)
        {
            // The snapshot is taken when the action is created, so the action must be built before
            // Redo changes the table; a table that does not implement ICloneable makes this cast
            // throw InvalidCastException.
            _connectionTable = (ICFCConnectionPathTable)((ICloneable)connectionTable).Clone();
            _impl = implementationObject;
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Redo()
        {
            // Clears the table of the host's reduced implementation object, not _impl. If that
            // object is not a routing implementation object, Redo does nothing, while Undo still
            // assigns to _impl.
            if (_host.GetReducedImplementationObject(false) is ICFCRoutingImplementationObject impl3)
                impl3.RoutingPaths.ClearControlpoints();

            return null;
        }

        public override object Undo()
        {
            // A copy of the stored clone is assigned, so a second Undo after a later Redo restores
            // the same state.
            _impl.RoutingPaths = (ICFCConnectionPathTable)((ICloneable)_connectionTable).Clone();
            return null;
        }
    }

    /// <summary>
    /// Drops routing paths so they can be routed again, but keeps those collected in connIds:
    /// connections in a group, connections on every page except the selected one, and locked
    /// connections on the selected page. Undo restores the cloned table and turns timeout routing
    /// back on.
    /// </summary>
    internal class ExplicitRoutingAction : AbstractAction
    {
        readonly ICFCConnectionPathTable _connectionTable;
        readonly ICFCRoutingImplementationObject _impl;

        public ExplicitRoutingAction(
            IHost host, ICFCConnectionPathTable connectionTable,
            ICFCRoutingImplementationObject implementationObject)
            : base(host)
        {
            _connectionTable = (ICFCConnectionPathTable)((ICloneable)connectionTable).Clone();
            _impl = implementationObject;           
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Redo()
        {
            // Timeout routing is switched off here and switched back on in Undo, but only when the
            // host is a CFCEditor.
            if (_host is CFCEditor cfcEditor)
                cfcEditor.RoutingWithTimeout = false;

            var connIds = new List<long>();
            // Picks items that are both ICFCItem5 and ICFCConnection and belong to a group.
            IEnumerable<ICFCItem5> connInGrp = _impl.Items.OfType<ICFCItem5>().Where(item => item.IsPartOfAGroup && item is ICFCConnection);
            // Group connections are kept only when the path table implements
            // ICFCConnectionPathTable2; otherwise they are not added to the keep list.
            if (connInGrp != null && connInGrp.Any() &&
                _impl.RoutingPaths is ICFCConnectionPathTable2)
            {
                connIds.AddRange(connInGrp.Select(p => p.Id).ToArray());
            }

            long? pageId = Common.GetSelectedPageId(_host);
            // A lazy query over the selected page's connections (pageId may be null); it is
            // evaluated again at each use below, and only its locked entries are kept.
            IEnumerable<ICFCRoutingConnection2> lockedConns = _impl.RoutingPaths.GetConnections(pageId).Cast<ICFCRoutingConnection2>();
            // With a page selected, every connection on the other pages is kept. For example, with
            // pages A (selected) and B, all of B's paths survive and only A's unlocked paths are
            // cleared.
            if (pageId != null)
            {
                var list = new List<ICFCRoutingConnection2>();
                // all connections of all non-selected pages
                foreach (ICFCPage page in Common.GetPages(_impl))
                {
                    if (page.Id != pageId)
                    {
                        IEnumerable<ICFCRoutingConnection2> pageConns = _impl.RoutingPaths.GetConnections(page.Id).Cast<ICFCRoutingConnection2>();
                        list.AddRange(pageConns);
                    }
                }
                IEnumerable<ICFCRoutingConnection2> noPageConns = list.Cast<ICFCRoutingConnection2>();
                if (noPageConns != null)
                {
                    connIds.AddRange(noPageConns.Select(p => p.ConnectionId));
                }
            }

            // Locked connections are kept whatever page they are on, so automatic clearing never
            // drops a locked path.
            if (lockedConns.Any(p => p.IsLocked))
            {
                connIds.AddRange(lockedConns.Where(q => q.IsLocked).Select(p => p.ConnectionId).ToArray());
            }

            // ClearBut keeps the paths of the listed ids. An id can appear twice, for example a
            // locked connection that is also in a group, and it is passed as it is.
            if (connIds.Any())
            {
                ((ICFCConnectionPathTable2)_impl.RoutingPaths).ClearBut(connIds.ToArray());
            }
            else
            {
                // With nothing to keep, the whole table is cleared.
                _impl.RoutingPaths.Clear(); 
            }

            return null;
        }

        public override object Undo()
        {
            if (_host is CFCEditor cfcEditor)
                cfcEditor.RoutingWithTimeout = true;

            // Assigns a copy of the snapshot, so a later Redo and Undo again start from the same
            // saved table.
            _impl.RoutingPaths = (ICFCConnectionPathTable)((ICloneable)_connectionTable).Clone();
            return null;
        }
    }   

    /// <summary>
    /// Sets a text item's text and Modifiable flag, recording their old values when the action is
    /// built. The constructors locate the text in box.Texts: input pin texts come first, then
    /// output pin texts, then further texts.
    /// </summary>
    internal class ChangeTextAction : AbstractAction
    {
        long _nItemId;
        string _stOldText;
        string _stNewText;
        bool _bOldModifiable;
        bool _bNewModifiable;

        public ChangeTextAction(IHost host, long itemId, string stNewText, bool bNewModifiable)
            : base(host)
        {
            Initialize(itemId, stNewText, bNewModifiable);
        }

        /// <summary>
        /// For an output, the index is moved past the input texts. For example, a box with 3 inputs
        /// and nIndex 1 as an output gives Texts[4].
        /// </summary>
        public ChangeTextAction(IHost host, long boxId, int nIndex, bool bInput, string stNewText, bool bNewModifiable)
            : base(host)
        {
            ICFCImplementationObject impl = GetModifiableImplementationObject();
            ICFCElement box = impl?.Find(boxId) as ICFCElement;
            // Thrown both when the box id is not found and when the item found is not an element.
            if (box == null)
                throw new ArgumentNullException(nameof(box));
            long itemId;

            if (bInput)
                itemId = box.Texts[nIndex].Id;
            else
                itemId = box.Texts[box.Inputs.Count + nIndex].Id;

            Initialize(itemId, stNewText, bNewModifiable);
        }

        public ChangeTextAction(IHost host, long boxId, bool bInstance, string stNewText, bool bNewModifiable)
            : base(host)
        {
            ICFCImplementationObject impl = GetModifiableImplementationObject();
            ICFCElement box = impl?.Find(boxId) as ICFCElement;
            if (box == null)
                throw new ArgumentNullException(nameof(box));
            // Selects the first text after all pin texts, or the one after it when bInstance is
            // true. For example, 2 inputs, 1 output and bInstance true gives Texts[4].
            int nDeltaIndex = bInstance ? 1 : 0;
            long itemId = box.Texts[box.Inputs.Count + box.Outputs.Count + nDeltaIndex].Id;            
            Initialize(itemId, stNewText, bNewModifiable);
        }

        /// <summary>
        /// Reads the current text and flag as the old values, so the action must be built before
        /// the text changes. A missing text or a null new text throws; an empty new text is
        /// accepted.
        /// </summary>
        void Initialize(long itemId, string stNewText, bool bNewModifiable)
        {
            ICFCImplementationObject impl = GetModifiableImplementationObject();
            ICFCText text = impl?.Find(itemId) as ICFCText;
            if (text == null)
                throw new ArgumentNullException("item");
            if (stNewText == null)
                throw new ArgumentNullException(nameof(stNewText));

            _nItemId = text.Id;
            _stOldText = text.Text;
            _stNewText = stNewText;
            _bOldModifiable = text.Modifiable;
            _bNewModifiable = bNewModifiable;
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// For a source or sink connection mark routed over two editors, Undo only shows a warning
        /// and returns an empty id array, leaving the text unchanged.
        /// </summary>
        public override object Undo()
        {
            ICFCImplementationObject implementationObject = GetModifiableImplementationObject();
            System.Diagnostics.Debug.Assert(implementationObject != null);
            ICFCText text = implementationObject.Find(_nItemId) as ICFCText;
            System.Diagnostics.Debug.Assert(text != null);

            // Only texts owned by an element are checked for the connection mark case; any other
            // text is restored directly.
            if (text.OwningList.Owner is ICFCElement _element)
            {
                Guid elementTypeGuid = Core.Components.TypeGuidAttribute.FromObject(_element).Guid;
                if (elementTypeGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid ||
                    elementTypeGuid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                {
                    if (_element is ICFCElement8 _element8 &&
                        _element8.IsRoutedOver2Editors)
                    {
                        APEnvironment.MessageService.Warning(
                            Strings.RCMErrUndoOfRenameConnMarkNotImplemented, "Undo");
                        //undo not implemented
                        return new long[] { };
                    }
                }
            }            

            // The text is written while Modifiable is true, and the flag then takes the recorded
            // old value, so the write is never made while the item is marked unmodifiable.
            text.Modifiable = true;
            text.Text = _stOldText;
            text.Modifiable = _bOldModifiable;
            // Returns the id of the changed text as the affected item.
            return new long[] { _nItemId };
        }

        public override object Redo()
        {
            ICFCImplementationObject implementationObject = GetModifiableImplementationObject();
            System.Diagnostics.Debug.Assert(implementationObject != null);
            ICFCText text = implementationObject.Find(_nItemId) as ICFCText;
            System.Diagnostics.Debug.Assert(text != null);
            text.Modifiable = true;
            text.Text = _stNewText;
            text.Modifiable = _bNewModifiable;

            // Called with a null list and the changed text, once the new text and flag are set.
            CFCEditorService.CleanUpMonitoringOption(_host, null, text);

            return new long[] { _nItemId };
        }
    }

    /// <summary>
    /// The constructor expands the given ids into the full set of items to remove, with a
    /// descriptor of each item's owning list. Redo records each index and then removes the item;
    /// Undo reinserts clones at those indices. _indices is only filled by Redo, so Redo must run
    /// before Undo.
    /// </summary>
    internal class RemoveAction : AbstractAction
    {
        ICFCItem[] _items;
        OwningListDescriptor[] _owningListDescriptors;
        int[] _indices;
        bool _bKeepConnectionPathsInTable;

        public RemoveAction(IHost host, long[] itemIds, bool bAutoRemoveConnectedItems, bool bKeepConnectionPathsInTable = false)
            : base(host)
        {

            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            System.Diagnostics.Debug.Assert(implObj != null);

            // Keyed by id, so an item reached twice, such as a connection shared by two removed
            // boxes, is stored only once.
            LDictionary<long, OwningListDescriptor> dtItemIdsToOwningListDescriptors = new LDictionary<long, OwningListDescriptor>();

            // Count pins already scheduled in each direction, across all pins in this call.
            int nPinsInInputs = 0;
            int nPinsInOutputs = 0;
            _bKeepConnectionPathsInTable = bKeepConnectionPathsInTable;

            // First pass: connections, elements and pages are removed from the implementation
            // object's Items. With bAutoRemoveConnectedItems, an element brings its connections,
            // and a page brings its elements and their connections.
            foreach (long itemId in itemIds)
            {
                ICFCItem item = implObj.Find(itemId);
                // Ids that are not found are skipped without error.
                if (item != null)
                {
                    if (item is ICFCConnection)
                        dtItemIdsToOwningListDescriptors[item.Id] = new OwningListDescriptor(implObj);
                    else if (item is ICFCElement)
                    {
                        dtItemIdsToOwningListDescriptors[item.Id] = new OwningListDescriptor(implObj);
                        if (bAutoRemoveConnectedItems)
                        {
                            foreach (ICFCConnection conn in Common.GetAssociatedConnections(implObj, (ICFCElement)item))
                                dtItemIdsToOwningListDescriptors[((ICFCItem)conn).Id] = new OwningListDescriptor(implObj);
                        }
                    }
                    else if (item is ICFCPage)
                    {
                        dtItemIdsToOwningListDescriptors[item.Id] = new OwningListDescriptor(implObj);
                        if (bAutoRemoveConnectedItems)
                        {
                            foreach (ICFCItem itemInPage in implObj.Items)
                            {
                                if (itemInPage is ICFCElement2 &&
                                    ((ICFCElement2)itemInPage).OwningPageId == item.Id)
                                {
                                    dtItemIdsToOwningListDescriptors[itemInPage.Id] = new OwningListDescriptor(implObj);
                                    foreach (ICFCConnection conn in Common.GetAssociatedConnections(implObj, (ICFCElement)itemInPage))
                                        dtItemIdsToOwningListDescriptors[((ICFCItem)conn).Id] = new OwningListDescriptor(implObj);
                                }
                            }
                        }
                    }
                }
            }
            // Second pass, only with bAutoRemoveConnectedItems: pins of a box that is already
            // being removed are skipped. A pin that has connections loses only those connections
            // and stays; an unconnected pin is removed with its text.
            foreach (long itemId in itemIds)
            {
                ICFCItem item = implObj.Find(itemId);
                if (item != null && item is ICFCPin)
                {
                    if (bAutoRemoveConnectedItems)
                    {
                        ICFCPin pin = (ICFCPin)item;
                        ICFCElement box = pin.OwningList.Owner as ICFCElement;
                        System.Diagnostics.Debug.Assert(box != null);
                        if (!dtItemIdsToOwningListDescriptors.ContainsKey(box.Id))
                        {
                            IList<ICFCConnection> conns = Common.GetAssociatedConnections(implObj, pin, true);
                            System.Diagnostics.Debug.Assert(conns != null);
                            if (conns.Count > 0)
                            {
                                foreach (ICFCConnection conn in conns)
                                    dtItemIdsToOwningListDescriptors[((ICFCItem)conn).Id] = new OwningListDescriptor(implObj);
                            }
                            else
                            {
                                switch (pin.Direction)
                                {
                                    case PinDirection.Input:
                                    case PinDirection.InOut:
                                        // Keeps the minimum pin count, and continue moves on to
                                        // the next id. For example, with 3 inputs and a minimum of
                                        // 2, the first pin gives 3-0-1=2 and is removed; a second
                                        // pin gives 3-1-1=1<2 and is kept.
                                        if (box.Inputs.Count - nPinsInInputs - 1 < box.MinInputPinCount) continue;
                                        // An input pin's text has the same index as the pin in
                                        // Inputs.
                                        int nIndex = box.Inputs.IndexOf(pin);
                                        dtItemIdsToOwningListDescriptors[((ICFCItem)pin)
                                            .Id] = new OwningListDescriptor((ICFCItem)box, "Inputs");
                                        dtItemIdsToOwningListDescriptors[box.Texts[nIndex].Id]
                                            = new OwningListDescriptor((ICFCItem)box, "Texts");
                                        ++nPinsInInputs;
                                        break;
                                    case PinDirection.Output:
                                        if (box.Outputs.Count - nPinsInOutputs - 1 < box.MinOutputPinCount) continue;
                                        int nOutputIndex = box.Outputs.IndexOf(pin);
                                        dtItemIdsToOwningListDescriptors[((ICFCItem)pin)
                                            .Id] = new OwningListDescriptor((ICFCItem)box, "Outputs");
                                        // An output pin's text sits after the input texts, so its
                                        // index is Inputs.Count plus the pin's index in Outputs.
                                        dtItemIdsToOwningListDescriptors[box.Texts[box.Inputs.Count + nOutputIndex].Id]
                                            = new OwningListDescriptor((ICFCItem)box, "Texts");
                                        ++nPinsInOutputs;
                                        break;
                                }
                            }
                        }
                    }
                }
            }

            // Three parallel arrays in dictionary enumeration order. The live items are looked up
            // now, before anything is removed, so Undo can later clone them.
            _items = new ICFCItem[dtItemIdsToOwningListDescriptors.Count];
            _owningListDescriptors = new OwningListDescriptor[dtItemIdsToOwningListDescriptors.Count];
            _indices = new int[dtItemIdsToOwningListDescriptors.Count];
            int k = 0;
            foreach (KeyValuePair<long, OwningListDescriptor> pair in dtItemIdsToOwningListDescriptors)
            {
                _items[k] = implObj.Find(pair.Key);
                _owningListDescriptors[k] = pair.Value;
                ++k;
            }
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Inserts clones made from the stored items, not the stored objects, and returns the ids
        /// of all reinserted items.
        /// </summary>
        public override object Undo()
        {
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            System.Diagnostics.Debug.Assert(implObj != null);
            System.Diagnostics.Debug.Assert(_items != null);
            System.Diagnostics.Debug.Assert(_owningListDescriptors != null);
            System.Diagnostics.Debug.Assert(_indices != null);
            System.Diagnostics.Debug.Assert(_items.Length == _owningListDescriptors.Length);
            System.Diagnostics.Debug.Assert(_items.Length == _indices.Length);

            long[] itemIds = new long[_items.Length];
            // Goes from last to first so each index again matches the list as it was when that
            // item was removed. For example, removing a at 0 from [a,b,c] and then c at 1 is
            // undone by inserting c at 1 and then a at 0.
            for (int i = _items.Length - 1; i >= 0; --i)
            {
                itemIds[i] = _items[i].Id;
                ICFCItem item = CreateCloneOfPrototypeItem(_items[i], implObj, false);
                _owningListDescriptors[i].GetOwningList(implObj).Insert(_indices[i], item);
            }
            return itemIds;
        }

        public override object Redo()
        {
            ICFCImplementationObject implObj = GetModifiableImplementationObject();
            System.Diagnostics.Debug.Assert(implObj != null);
            System.Diagnostics.Debug.Assert(_items != null);
            System.Diagnostics.Debug.Assert(_owningListDescriptors != null);
            System.Diagnostics.Debug.Assert(_indices != null);
            System.Diagnostics.Debug.Assert(_items.Length == _owningListDescriptors.Length);
            System.Diagnostics.Debug.Assert(_items.Length == _indices.Length);

            for (int i = 0; i < _items.Length; i++)
            {
                // Unless bKeepConnectionPathsInTable is set, a removed connection's routing path
                // is dropped, and for a pin, every connection of its owning element is dropped
                // from the routing table.
                if (!_bKeepConnectionPathsInTable)
                {
                    if (_items[i] is ICFCConnection)
                    {
                        ICFCConnection conn = _items[i] as ICFCConnection;
                        if (conn != null && implObj is ICFCRoutingImplementationObject)
                        {
                            Common.RemoveConnectionOutOfRoutingTable(
                                ((ICFCRoutingImplementationObject)implObj).RoutingPaths, conn, true);                            
                        }                       
                    }
                    else if (_items[i] is ICFCPin && implObj is ICFCRoutingImplementationObject)
                    {
                        // The pin is found again by id to reach its owning element while it is
                        // still in the list.
                        ICFCElement _element = implObj.Find(_items[i].Id).OwningList?.Owner as ICFCElement;
                        if (_element != null)
                        {
                            Common.RemoveAllAssociatedConnectionsOutOfRoutingTable(implObj as ICFCRoutingImplementationObject, _element);
                        }
                    }
                }

                ICFCItemList itemList = _owningListDescriptors[i].GetOwningList(implObj);
                System.Diagnostics.Debug.Assert(itemList != null);
                // The index is taken at removal time, not at construction, because earlier
                // removals in this loop shift positions in a shared list.
                _indices[i] = itemList.IndexOf(_items[i]);
                System.Diagnostics.Debug.Assert(_indices[i] >= 0);

                // Called while the item is still in its list.
                CFCEditorService.CleanUpMonitoringOption(_host, itemList, _items[i]);

                itemList.RemoveAt(_indices[i]);
            }

            return _items.Select(p => p.Id).ToArray();
        }

        /// <summary>
        /// Stores the owner by id together with the list property's getter, so the list is found
        /// again through Find even after Undo has replaced the owner with a clone. An id of -1
        /// stands for the implementation object's Items.
        /// </summary>
        private class OwningListDescriptor
        {
            long _ownerItemId;
            System.Reflection.MethodInfo _getListMethod;

            public OwningListDescriptor(ICFCItem ownerItem, string stListPropertyName)
            {
                if (ownerItem == null)
                    throw new ArgumentNullException(nameof(ownerItem));
                if (stListPropertyName == null)
                    throw new ArgumentNullException(nameof(stListPropertyName));
                _ownerItemId = ownerItem.Id;
                // Resolved on the owner's runtime type; if no property has that name, GetProperty
                // returns null and this line throws NullReferenceException.
                _getListMethod = ownerItem.GetType().GetProperty(stListPropertyName).GetGetMethod();
            }

            public OwningListDescriptor(ICFCImplementationObject ownerImplObj)
            {
                _ownerItemId = -1;
                // The parameter is not read; the getter comes from the interface and is invoked on
                // whatever implementation object GetOwningList receives.
                _getListMethod = typeof(ICFCImplementationObject).GetProperty("Items").GetGetMethod();
            }

            public ICFCItemList GetOwningList(ICFCImplementationObject implObj)
            {
                // A negative owner id marks the implementation object's own Items list.
                if (_ownerItemId < 0)
                    return (ICFCItemList)_getListMethod.Invoke(implObj, null);
                else
                {
                    ICFCItem ownerItem = implObj.Find(_ownerItemId);
                    System.Diagnostics.Debug.Assert(ownerItem != null);
                    return (ICFCItemList)_getListMethod.Invoke(ownerItem, null); 
                }
            }
        }
    }
    #endregion
}
