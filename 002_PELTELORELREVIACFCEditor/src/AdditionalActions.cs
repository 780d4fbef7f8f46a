namespace PELTELOR.ElreVia.CFCEditor
{
    using PELTELOR.ElreVia.CFCObject;
    using System.Collections.Generic;
    using System.Diagnostics;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Utilities;
    using System.Drawing;
    using System;
    using System.Linq;

    /// <summary>
    /// Removes an element's parameters, its prepared parameters, or both. Copies are taken at
    /// construction so that Undo can rebuild them as clones.
    /// </summary>
    internal class ClearParametersAction : AbstractAction
    {
        private ICFCParameter[] _preparedParameters;
        private ICFCParameter[] _parameters;
        private long _nItemId;

        private bool _bParameters;
        private bool _bPreparedParameters;

        public ClearParametersAction(IHost host, long elementId, bool bParameters, bool bPreparedParameters)
            : base(host)
        {
            ICFCImplementationObject implementationObjectToBeModified = this.GetModifiableImplementationObject();
            // A missing implementation object or an id that is not an element both end in
            // ArgumentNullException.
            ICFCElement element = implementationObjectToBeModified != null ? (implementationObjectToBeModified.Find(elementId) as ICFCElement) : null;
            if (element == null)
            {
                throw new System.ArgumentNullException("element");
            }

            _bParameters = bParameters;
            _bPreparedParameters = bPreparedParameters;

            this._nItemId = element.Id;
            if (_bParameters)
            {
                this._parameters = new ICFCParameter[element.Parameters.Count];
                element.Parameters.CopyTo(this._parameters, 0);
            }

            // _preparedParameters stays null when the element has no prepared list. Undo checks
            // for that null before using it.
            if (_bPreparedParameters && element is ICFCElement4 && (element as ICFCElement4).PreparedParameters != null)
            {
                this._preparedParameters = new ICFCParameter[(element as ICFCElement4).PreparedParameters.Count];
                (element as ICFCElement4).PreparedParameters.CopyTo(this._preparedParameters, 0);
            }
        }


        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Undo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);

            ICFCElement element = implObj.Find(this._nItemId) as ICFCElement;
            Debug.Assert(element != null);

            if (this._bParameters)
            {
                foreach (ICFCParameter orgParameter in this._parameters)
                {
                    // Undo adds clones and not the stored instances, because the stored items are
                    // used as prototypes and the same action can be undone more than once.
                    ICFCParameter parameter = CreateCloneOfPrototypeItem<ICFCParameter>(orgParameter, implObj, false);
                    element.Parameters.Add(parameter);
                }
            }

            if (_bPreparedParameters)
            {
                ICFCElement4 element4 = element as ICFCElement4;
                if (element4 != null && _preparedParameters != null)
                {
                    // Each restored prepared parameter is registered as pending again for the
                    // element parameter with the same identifier. Redo clears exactly these
                    // entries.
                    IPendingPreparedParameters pendingParameters = APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(this._host.ObjectGuid);


                    foreach (ICFCParameter prepParam in _preparedParameters)
                    {
                        ICFCParameter parameter = CreateCloneOfPrototypeItem<ICFCParameter>(prepParam, implObj, false);
                        (element as ICFCElement4).PreparedParameters.Add(parameter);

                        // bei abgeleiteten Parameter ist identifier gleich name
                        var eleParam = element.Parameters.OfType<ICFCParameter>().FirstOrDefault(p => string.Equals(p.Identifier, prepParam.Identifier));
                        if (eleParam != null)
                        {
                            pendingParameters.AddValue(eleParam.Id, prepParam.Value, element4.Id);
                        }
                    }

                }
            }

            // Returns the ids of the affected items so the editor can refresh them.
            return new long[] { this._nItemId };
        }

        public override object Redo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);

            ICFCElement element = implObj.Find(this._nItemId) as ICFCElement;
            Debug.Assert(element != null);

            if (this._bParameters)
            {
                // Element parameters are cleared before the prepared ones are looked up by
                // identifier, so when both flags are set no match is found and the pending values
                // are not cleared.
                element.Parameters.Clear();
            }
            if (_bPreparedParameters)
            {
                ICFCElement4 element4 = element as ICFCElement4;
                if (element4 != null && element4.PreparedParameters != null)
                {
                    IPendingPreparedParameters pendingParameters = APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(this._host.ObjectGuid);

                    foreach (ICFCParameter prepParam in element4.PreparedParameters.OfType<ICFCParameter>())
                    {
                        // bei abgeleiteten Parameter ist identifier gleich name
                        var eleParam = element.Parameters.OfType<ICFCParameter>().FirstOrDefault(p => string.Equals(p.Identifier, prepParam.Identifier));
                        if (eleParam != null)
                        {
                            pendingParameters.ClearParameter(eleParam.Id);
                        }
                    }
                    element4.PreparedParameters.Clear();
                }
            }


            return new long[] { this._nItemId };
        }

    }


    internal class SetPageAttributesAction : AbstractAction
    {
        private long _pageId;
        private Size _oldSize;
        private int _oldMarginWidth;
        private Size _newSize;
        private int _newMarginWidth;

        internal SetPageAttributesAction(IHost host, long pageId, Size size, int marginWidth)
            : base(host)
        {
            this._pageId = pageId;
            this._newSize = size;
            this._newMarginWidth = marginWidth;
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);

            ICFCPage page = implObj.Find(pageId) as ICFCPage;
            Debug.Assert(page != null);

            this._oldSize = page.Bounds.Size;
            this._oldMarginWidth = page.MarginWidth;
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }


        public override object Undo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            ICFCPage page = implObj.Find(this._pageId) as ICFCPage;
            Debug.Assert(page != null);

            // Only the size changes. The page keeps its current location in both Undo and Redo.
            var l = page.Bounds.Location;
            page.Bounds = new Rectangle(l, this._oldSize);
            page.MarginWidth = this._oldMarginWidth;

            return new long[] { this._pageId };
        }

        public override object Redo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            ICFCPage page = implObj.Find(this._pageId) as ICFCPage;
            Debug.Assert(page != null);

            var l = page.Bounds.Location;
            page.Bounds = new Rectangle(l, _newSize);
            page.MarginWidth = _newMarginWidth;

            return new long[] { this._pageId };
        }

    }

    /// <summary>
    /// Moves an element to another page. If the id is not an ICFCElement2 when the action is built,
    /// the old page id stays 0.
    /// </summary>
    internal class SetOwningPageAction : AbstractAction
    {
        private long _itemId;
        private long _oldOwningPageId;
        private long _newOwningPageId;

        internal SetOwningPageAction(IHost host, long itemId, long owningPageId) :
            base(host)
        {
            this._itemId = itemId;
            this._newOwningPageId = owningPageId;

            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);

            ICFCElement2 element = implObj.Find(itemId) as ICFCElement2;
            if (element != null)
            {
                this._oldOwningPageId = element.OwningPageId;
            }
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }


        public override object Undo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            ICFCElement2 element = implObj.Find(this._itemId) as ICFCElement2;
            ICFCPage page = implObj.Find(this._oldOwningPageId) as ICFCPage;
            // An id that does not resolve to a page, such as an old page id of 0, leaves the
            // element where it is.
            if (element != null && page != null)
            {
                element.OwningPage = page;
            }
            return new Int64[] { this._itemId };
        }

        public override object Redo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            ICFCElement2 element = implObj.Find(this._itemId) as ICFCElement2;
            ICFCPage page = implObj.Find(this._newOwningPageId) as ICFCPage;
            if (element != null && page != null)
            {
                element.OwningPage = page;
            }
            return new Int64[] { this._itemId };
        }
    }

    #region Element Groups

    /// <summary>
    /// Base class for grouping. _groupId starts as a new Guid but is always replaced by the host's
    /// selected group, which can be null.
    /// </summary>
    internal abstract class AbstractElementGroupAction : AbstractAction
    {
        protected long[] _selectedItems;

        protected Guid? _groupId = Guid.NewGuid();

        public AbstractElementGroupAction(IHost host, long[] selectedItems)
            : base(host)
        {
            _selectedItems = selectedItems;
            _groupId = _host.SelectedGroup;
        }

        /// <summary>
        /// Clears the group id on every item that has the current group, across the whole diagram
        /// and not only the selection, and returns the ids of those items.
        /// </summary>
        protected long[] Ungroup()
        {
            ICFCItem5[] items = _host.ImplementationObject.Items.OfType<ICFCItem5>().Where(item => item.ElementGroupId == _groupId).ToArray();
            foreach (ICFCItem5 item in items)
            {
                item.ElementGroupId = (Guid?)null;
            }
            return items.Select(item => item.Id).ToArray();
        }

        protected object Group()
        {
            // Creates a new group id only when the host has no selected group. The id is then
            // kept, so a later Redo reuses it.
            if (!_groupId.HasValue)
            {
                _groupId = Guid.NewGuid();
            }

            LList<ICFCElement> elements = new LList<ICFCElement>();
            foreach (long itemId in _selectedItems)
            {
                ICFCItem5 item = _host.ImplementationObject.Find(itemId) as ICFCItem5;

                // Connections attached to an element join its group, so Ungroup also releases
                // them.
                if (item is ICFCElement && item != null)
                {
                    elements.Add(item as ICFCElement);
                    foreach (ICFCConnection connection in Common.GetAssociatedConnections(_host.ImplementationObject, (ICFCElement)item))
                    {
                        if (connection is ICFCItem5)
                        {
                            ((ICFCItem5)connection).ElementGroupId = _groupId.Value;
                        }
                    }
                }
                if (item != null)
                {
                    item.ElementGroupId = _groupId.Value;
                }

            }


            // Returns only the element ids, not the ids of other grouped items or connections.
            return elements.Select(element => element.Id).ToArray();
        }


    }

    internal class CreateElementGroupAction : AbstractElementGroupAction
    {
        public CreateElementGroupAction(IHost host, long[] selectedItems)
            : base(host, selectedItems)
        {
        }
        public override object Redo()
        {
            return Group();
        }

        public override object Undo()
        {
            Ungroup();
            return new long[0];
        }

        public override string Description
        {
            get { return string.Empty; }
        }
    }

    /// <summary>
    /// Passes null as the selection. Redo records the ids of the items it ungroups, and Undo groups them again.
    /// </summary>
    internal class UngroupElementsAction : AbstractElementGroupAction
    {
        public UngroupElementsAction(IHost host) : base(host, null)
        {

        }

        public override string Description
        {
            get { return string.Empty; }
        }

        public override object Redo()
        {
            long[] ungroupedItems = Ungroup();
            _selectedItems = _groupId.HasValue ? ungroupedItems : new long[0];
            return null;
        }

        public override object Undo()
        {
            Group();
            return null;
        }
    }
    #endregion////Element Groups

    /// <summary>
    /// Stores the live connection objects rather than ids, so Undo relocks those same instances.
    /// </summary>
    internal class UnlockConnectionsAction : AbstractAction
    {
        private IEnumerable<ICFCRoutingConnection2> _connectionsToUnlock;

        public UnlockConnectionsAction(IHost host, IEnumerable<ICFCRoutingConnection2> connectionsToUnlock)
            : base(host)
        {
            this._connectionsToUnlock = connectionsToUnlock;
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Undo()
        {
            foreach (ICFCRoutingConnection2 connection in _connectionsToUnlock)
            {
                connection.IsLocked = true;
            }
            return null;
        }


        public override object Redo()
        {
            foreach (ICFCRoutingConnection2 connection in _connectionsToUnlock)
            {
                connection.IsLocked = false;
            }
            return null;
        }

    }

    /// <summary>
    /// Applies prepared parameter values to the matching data-flow inputs of their owning elements
    /// and removes the prepared entries. _indexToValue maps a list position to the owner id and the
    /// input value it replaced, and Undo uses it to put both back.
    /// </summary>
    internal class IncurPreparedParametersAction : AbstractAction
    {
        LDictionary<int, Tuple<long, string>> _indexToValue;

        IList<ICFCParameter> _preparedParameters;
        public IncurPreparedParametersAction(IHost host, IList<ICFCParameter> preparedParameters) :
            base(host)
        {
            this._preparedParameters = preparedParameters;
            this._indexToValue = new LDictionary<int, Tuple<long, string>>();
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        public override object Undo()
        {
            ICFCParameterImplementationObject implObj = this.GetModifiableImplementationObject() as ICFCParameterImplementationObject;
            Debug.Assert(implObj != null);
            
            // _preparedParameters could be contained by an item group:
            // no check stating that the Parent's type is ICFCElement4
            for (int i = 0; i < _preparedParameters.Count; i++)
            {
                ICFCParameter preparedParameter = _preparedParameters[i];
                // A clone of the prototype is made before the owner is checked, so it is simply
                // dropped when there is no saved entry or owner.
                ICFCParameter parameter = CreateCloneOfPrototypeItem<ICFCParameter>(preparedParameter, implObj, false);

                Tuple<long, string> tuple;
                if (_indexToValue.TryGetValue(i, out tuple) && tuple != null)
                {
                    var owner = implObj.Find(tuple.Item1) as ICFCElement4;
                    if (owner != null && owner.PreparedParameters != null)
                    {
                        owner.PreparedParameters.Add(parameter);
                        var eleParam = owner.Parameters.OfType<ICFCParameter2>().FirstOrDefault(p => p.Origin == ParameterOrigin.DataFlowIn && p.Identifier.Equals(preparedParameter.Identifier, StringComparison.InvariantCultureIgnoreCase));
                        if (eleParam != null)
                        {
                            eleParam.Value = tuple.Item2;
                            // The pending prepared value is registered again under the element
                            // input's id, which reverses the ClearParameter call made in Redo.
                            APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(implObj.OwnerObject.MetaObject.ObjectGuid).AddValue(eleParam.Id, preparedParameter.Value, owner.Id);
                        }
                    }
                }
            }

            return null;
        }

        public override object Redo()
        {
            ICFCParameterImplementationObject implObj = this.GetModifiableImplementationObject() as ICFCParameterImplementationObject;
            Debug.Assert(implObj != null);
            // _preparedParameters could be contained by an item group:
            // no check stating that the Parent's type is ICFCElement4
            for (int i = 0; i < _preparedParameters.Count; i++)
            {
                ICFCParameter preparedParameter = _preparedParameters[i];
                
                ICFCElement4 owner = null;
                ICFCElement ICFCowner = Common.GetOwner(preparedParameter) as ICFCElement;
                if (ICFCowner != null)
                    owner = implObj.Find(ICFCowner.Id) as ICFCElement4;
                Tuple<long, string> tuple;
                // Once a parameter has been removed, Common.GetOwner may no longer find its owner,
                // so a repeated Redo falls back to the owner id saved by the first run.
                if (owner == null && _indexToValue.TryGetValue(i, out tuple))
                {
                    owner = implObj.Find(tuple.Item1) as ICFCElement4;
                }
                
                if (owner != null)
                {
                    Debug.Assert(owner.PreparedParameters != null);

                    // Prepared and element parameters are matched by identifier, ignoring case,
                    // and only among DataFlowIn parameters.
                    var eleParam = owner.Parameters.OfType<ICFCParameter2>().FirstOrDefault(p => p.Origin == ParameterOrigin.DataFlowIn && p.Identifier.Equals(preparedParameter.Identifier, StringComparison.InvariantCultureIgnoreCase));

                    if (eleParam != null)
                    {
                        // The index is taken before the value is overwritten and the entry
                        // removed. IndexOf uses the list reference, so a parameter that is no
                        // longer in the list gives -1.
                        int indexIn = owner.PreparedParameters.IndexOf(preparedParameter);
                        // The current input value is saved before it is overwritten, and Undo
                        // writes it back.
                        _indexToValue[i] = new Tuple<long, string>(owner.Id, eleParam.Value);

                        eleParam.Value = preparedParameter.Value;
                        owner.PreparedParameters.RemoveAt(indexIn);

                        APEnvironment.CFCPreparedParameterHandler.GetOrAddParameter(implObj.OwnerObject.MetaObject.ObjectGuid).ClearParameter(eleParam.Id);
                    }
                    else
                    {
                        // A null entry means this prepared parameter changed nothing. Undo skips
                        // null entries, so it never adds back a parameter that was never removed.
                        _indexToValue[i] = null;
                    }
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Fills each selected defined-input pin with the name and access of the process value variable
    /// found at its input. Pins with no such variable are skipped.
    /// </summary>
    internal class SetDefinedInputValueAction : AbstractAction
    {
        private long[] _selectedItems;

        public SetDefinedInputValueAction(IHost host, long[] selectedItems)
            : base(host)
        {
            this._selectedItems = selectedItems;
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
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            foreach (long itemId in _selectedItems)
            {
                ICFCPin pin = implObj.Find(itemId) as ICFCPin;

                if (pin != null)
                {
                    ProcessValueAccess access;
                    IVariable vVar = Common.GetProcessValueVariableAtInput(pin, implObj, this._host.ObjectGuid, this._host.ProjectHandle, out access);
                    if (pin is ICFCDefinedInputValuePin && vVar != null)
                    {
                        (pin as ICFCDefinedInputValuePin).DefinedInputValue = vVar.OrgName;
                        (pin as ICFCDefinedInputValuePin).Access = access;
                    }
                }

            }

            return null;
        }

        public override object Undo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            Debug.Assert(implObj != null);
            foreach (long itemId in _selectedItems)
            {
                ICFCPin pin = implObj.Find(itemId) as ICFCPin;

                if (pin != null && pin is ICFCDefinedInputValuePin)
                {
                    (pin as ICFCDefinedInputValuePin).DefinedInputValue = string.Empty;
                    (pin as ICFCDefinedInputValuePin).Access = ProcessValueAccess.NoAccess;
                }
            }

            return null;
        }


    }

    /// <summary>
    /// The same step with Redo and Undo swapped. Undoing a removal fills the value again from the
    /// process value variable, not from the value that was removed.
    /// </summary>
    internal class RemoveDefinedInputValueAction : SetDefinedInputValueAction
    {
        public RemoveDefinedInputValueAction(IHost host, long[] selectedItems)
            : base(host, selectedItems)
        {
        }

        public override object Redo()
        {
            return base.Undo();
        }

        public override object Undo()
        {
            return base.Redo();
        }
    }

    /// <summary>
    /// Marks one element as the start of a feedback loop. If another element inside the same
    /// feedback already holds the mark, it is recorded so that Redo clears it and Undo restores it,
    /// which keeps one start per loop.
    /// </summary>
    internal class SetFeedbackStartAction : AbstractAction
    {
        private long _nIdSelectedElement;
        private bool _bValue;

        public SetFeedbackStartAction(IHost host, long[] selectedItems, bool bValue)
            : base(host)
        {
            this._nIdFormerFeedbackStart = -1;

            if (selectedItems == null)
            {
                throw new ArgumentNullException("selectedItems");
            }
            if (selectedItems.Length != 1)
            {
                throw new ArgumentOutOfRangeException("There is exactly one selected item expected.");
            }

            this._nIdSelectedElement = selectedItems[0];
            this._bValue = bValue;

            // All current feedback starts are gathered before anything changes, so the former
            // start is found from the diagram as it was when the action was built.
            List<ICFCElement7> feedbackStarts = _host.ImplementationObject.Items.OfType<ICFCElement7>().Where(p => p.IsFeedbackStart).ToList();
            ICFCElement7 formerFeedbackStart = null;

            ICFCOrderByDataFlowService orderService = APEnvironment.CreateCFCOrderByDataFlowService();
            ICFCPage firstPage = _host.ImplementationObject.Items.OfType<ICFCPage>().FirstOrDefault();
            // The order service is started on the first page only, and on null when the diagram
            // has no page.
            orderService.Initialize(_host.ImplementationObject, firstPage != null ? new long[] { firstPage.Id } : null);
            IEnumerable<long> feedbackAffectedItems = null;
            ICFCElement selectedElement = _host.ImplementationObject.Find(this._nIdSelectedElement) as ICFCElement;

            // feedbackAffectedItems starts out null and is read on the next line without a null
            // check, so this call has to fill it in.
            orderService.IsWithinFeedback(selectedElement, out feedbackAffectedItems);

            // Of the existing starts that lie in the same feedback as the selection, the last one
            // in item order is taken as the former start.
            formerFeedbackStart = feedbackStarts.LastOrDefault(fse => feedbackAffectedItems.Any(p => p == fse.Id));

            // When the selected element is itself the former start, _nIdFormerFeedbackStart stays
            // -1 so that Undo and Redo do not set the same element twice.
            if (formerFeedbackStart != null && formerFeedbackStart.Id != this._nIdSelectedElement)
            {
                this._nIdFormerFeedbackStart = formerFeedbackStart.Id;
            }
        }

        private long _nIdFormerFeedbackStart;

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }


        public override object Undo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            // A negative id means there was no other start. The former start gets back the value
            // opposite to its Redo value before the selection is reverted.
            if (this._nIdFormerFeedbackStart >= 0)
            {
                SetFeedback(this._nIdFormerFeedbackStart, this._bValue, implObj);
            }
            return SetFeedback(this._nIdSelectedElement, !this._bValue, implObj);
        }

        public override object Redo()
        {
            ICFCImplementationObject implObj = this.GetModifiableImplementationObject();
            if (this._nIdFormerFeedbackStart >= 0)
            {
                SetFeedback(this._nIdFormerFeedbackStart, !this._bValue, implObj);
            }
            return SetFeedback(this._nIdSelectedElement, this._bValue, implObj);
        }

        /// <summary>
        /// Returns the element id as a one-item array, or null when the id does not resolve to an
        /// ICFCElement7.
        /// </summary>
        private object SetFeedback(long nIdElement, bool bValue, ICFCImplementationObject implObj)
        {
            Debug.Assert(implObj != null);
            ICFCElement7 element = implObj.Find(nIdElement) as ICFCElement7;
            if (element != null)
            {
                element.IsFeedbackStart = bValue;
                return new long[] { element.Id };
            }
            return null;
        }
    }
}
