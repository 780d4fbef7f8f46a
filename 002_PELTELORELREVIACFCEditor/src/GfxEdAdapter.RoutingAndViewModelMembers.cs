namespace PELTELOR.ElreVia.CFCEditor
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using System.Reflection;

    using PELTELOR.ElreVia.ActionObject;
    using PELTELOR.ElreVia.CFCObject;
    using PELTELOR.ElreVia.ControlsContrib;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.MessageService;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.ControlsContrib.CommandBar;

    using CSC = Strings;

    using IConnectionPathTable = PELTELOR.ElreVia.CFCObject.ICFCConnectionPathTable;
    using GfxCell = PELTELOR.ElreVia.Controls.Controls.GfxCell;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.MessageService;
    using PELTELOR.ElreVia.UndoManager;
    using PELTELOR.ElreVia.Core.Objects;

    using PELTELOR.ElreVia.Commands;

    /// <summary>
    /// GfxEdAdapter provides an adapter to the graphics editor control (e.g. subset of methods
    /// which can be accessed by the control). In addition an adapter to routing is realized.
    /// </summary>
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
    {
        #region methods

        #region Selection

        /// <summary>
        /// Selects all input pins of a selected output pin.
        /// </summary>
        private void SelectConnectedInputPins()
        {
            // If more than one output pin is selected, the selection is treated as ambiguous and
            // nothing happens.
            ICFCPin selectedOutputPin = null;

            // Go through selection and get the selected output pin.
            foreach (long selectedItemId in this.SelectedItems)
            {
                ICFCItem selectedItem = Host.ImplementationObject.Find(selectedItemId);
                if (selectedItem is ICFCPin && ((ICFCPin)selectedItem).Direction == PinDirection.Output)
                {
                    // Check, if it is the only selected item.
                    if (selectedOutputPin == null)
                    {
                        selectedOutputPin = (ICFCPin)selectedItem;
                    }
                    else
                    {
                        selectedOutputPin = null;
                        break;
                    }
                }
            }

            // Source available?
            if (selectedOutputPin != null)
            {
                IList<ICFCConnection> destinationConnections = Common.GetAssociatedConnections(Host.ImplementationObject, selectedOutputPin, false);
                // At least one destination could be found?
                if (destinationConnections != null && destinationConnections.Count > 0)
                {
                    // The deselect and select steps are wrapped in one multi-selection, so the
                    // control handles them as a single change.
                    Control.BeginMultiSelection();

                    // Deselect all first
                    DeselectAll();

                    // Select the destination pins and ensure that the first is visible.
                    for (int i = 0; i < destinationConnections.Count; i++)
                    {
                        GfxCell pinCell = this.GetCellForItem(destinationConnections[i].DestinationPinId);
                        Debug.Assert(pinCell != null);
                        pinCell.Selected = true;

                        // Only the first destination is scrolled into view, so the view does not
                        // jump for every pin.
                        if (i == 0)
                        {
                            Control.EnsureVisible(pinCell);
                        }
                    }

                    Control.EndMultiSelection();
                }
            }
        }

        /// <summary>
        /// Selects all output pins of a selected input pin.
        /// </summary>
        private void SelectConnectedOutputPins()
        {
            // Only one input or in/out pin may be selected. If there are two or more, nothing
            // happens.
            ICFCPin selectedInputPin = null;

            // Go through selection and get the selected input pin.
            foreach (long selectedItemId in this.SelectedItems)
            {
                ICFCItem selectedItem = Host.ImplementationObject.Find(selectedItemId);
                if (selectedItem is ICFCPin &&
                    (((ICFCPin)selectedItem).Direction == PinDirection.Input ||
                     ((ICFCPin)selectedItem).Direction == PinDirection.InOut))
                {
                    // Check, if it is the only selected item.
                    if (selectedInputPin == null)
                    {
                        selectedInputPin = (ICFCPin)selectedItem;
                    }
                    else
                    {
                        selectedInputPin = null;
                        break;
                    }
                }
            }

            // Sources available?
            if (selectedInputPin != null)
            {
                IList<ICFCConnection> sourceConnections = Common.GetAssociatedConnections(Host.ImplementationObject, selectedInputPin, false);
                // At least one source could be found?
                if (sourceConnections != null && sourceConnections.Count > 0)
                {
                    // Deselect all first
                    this.DeselectAll();

                    // Select the source pin and ensure that it is visible.
                    GfxCell pinCell = this.GetCellForItem(sourceConnections[0].SourcePinId);
                    Debug.Assert(pinCell != null);
                    pinCell.Selected = true;
                    this.Control.EnsureVisible(pinCell);
                }
            }
        }



        #endregion

        /// <summary>
        /// Sets the visible.
        /// </summary>
        /// <param name="visible">if set to <c>true</c> [visible].</param>
        internal void SetVisible(bool visible)
        {
            _visible = visible;
        }

        /// <summary>
        /// Activates the send visibility changed notification when visible/invisible.
        /// </summary>
        internal void EnableVisibilityChangedNotification()
        {
            _visibilityChangeNotificationEnabled = true;
        }

        #region Page attributes methods

        /// <summary>
        /// Handles page attributes has changed
        /// </summary>
        internal void HandlePageAttributesChanged()
        {
        }

        #endregion

        #region routing

        /// <summary>
        /// Creates a context menu forrouting.
        /// </summary>
        /// <param name="invisibleCollisions">number of invisible collisions</param>
        private CommandBarContextMenu CreateAutoRoutingContextMenu(int invisibleCollisions)
        {
            // No routing menu is offered while inline monitoring is active.
            if (this.InlineMonitoring != null)
                return null;

            CommandBarContextMenu menu = new CommandBarContextMenu();
            menu.Items.AddButton(CSC.ExplictRoutingCommand_Name, OnAutoRoutingContextMenuClickRouting);
            // The show-next-collision entry is enabled only when the count of collisions passed in
            // is above zero.
            menu.Items.AddButton(CSC.ShowNextCollisionText, OnAutoRoutingContextMenuClickShowNextCollision).IsEnabled = invisibleCollisions > 0;
            return menu;
        }

        /// <summary>
        /// Handles the Clicked event of the AutoRoutingContextMenuClickRouting control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAutoRoutingContextMenuClickRouting(object sender, EventArgs e)
        {
            this.DoExplictRouting();
        }

        /// <summary>
        /// Triggers an explicit routing
        /// </summary>
        private void DoExplictRouting()
        {
            if (this.Host is CFCEditor)
            {
                ((CFCEditor)Host).ExplicitRouting();
            }
        }

        /// <summary>
        /// Gets the number of collisions that may be solved by explicit routing.
        /// </summary>
        /// <returns>
        /// The number of collisions that may be solved by explicit routing.
        /// </returns>
        internal int GetCollisionsInElementGroups()
        {
            int nRet = 0;
            
            if (this._routingTable != null)
            {
                IEnumerable<long> list = this._routingTable.GetCollisionConnectionIds();
                foreach (long connectionId in list)
                {
                    ICFCItem5 item = this.Host.ImplementationObject.Find(connectionId) as ICFCItem5;
                    if ((item != null) && item.IsPartOfAGroup)
                    {
                        nRet++;
                    }
                }
            }
            return nRet;
        }

        /// <summary>
        /// Handles the Clicked event of the AutoRoutingContextMenuClickShowNextCollision control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnAutoRoutingContextMenuClickShowNextCollision(object sender, EventArgs e)
        {
            ICFCImplementationObject impl = Host.GetReducedImplementationObject(false);

            // The index wraps to zero once it has passed the last collision, so repeated clicks
            // cycle through all collision connections.
            if (_nCollisionIndex >= _collisionIds.Count())
            {
                _nCollisionIndex = 0;
            }

            this.Control.DeselectAll();

            // Select connection
            long connectionId = _collisionIds[_nCollisionIndex];
            ICFCConnection connection = impl.Find(connectionId) as ICFCConnection;

            // Both ends of the colliding connection are selected, focused and scrolled into view.
            // The destination pin comes last, so it ends up focused and visible.
            GfxCell sourcePinCell = this.GetCellForItem(connection.SourcePinId);
            if (sourcePinCell != null)
            {
                sourcePinCell.Selected = true;
                sourcePinCell.Focus();
                this.Control.EnsureVisible(sourcePinCell);
            }

            // Select targetpin
            sourcePinCell = this.GetCellForItem(connection.DestinationPinId);
            if (sourcePinCell != null)
            {
                sourcePinCell.Selected = true;
                sourcePinCell.Focus();
                this.Control.EnsureVisible(sourcePinCell);
            }

            // The index is advanced after selecting, so the next click shows the following
            // collision.
            _nCollisionIndex++;
        }

        /// <summary>
        /// Gets the maximum complex routing timespan.
        /// </summary>
        /// <value>The maximum complex routing timespan.</value>
        internal TimeSpan MaximumComplexRoutingTimespan
        {
            get { return MAXIMUM_COMPLEX_ROUTING_TIMESPAN; }
        }

        /// <summary>
        /// The maximum timespan for a routing calculation involving only one connection.
        /// </summary>
        internal TimeSpan MaximumSingleConnectionRoutingTimespan
        {
            get { return MAXIMUM_SINGLE_CONNECTION_ROUTING_TIMESPAN; }
        }

        /// <summary>
        /// Gets or sets the selected Group.
        /// </summary>
        /// <value>The selected Group.</value>
        public Guid? SelectedGroup
        {
            get
            {
                return this._nSelectedGroup;
            }

            set
            {
                this._nSelectedGroup = value;
            }
        }

        /// <summary>
        /// Gets or sets the groupElement for singlegroup element mode
        /// </summary>
        /// <value>The single group part.</value>
        public long SingleGroupPart { get; set; }

        #endregion

        /// <summary>
        /// Rebuilds the per-connection pen table and recolours the pins at both ends of each
        /// connection. Pass null as the list to recolour every connection from scratch. Pass a list
        /// to update only those entries in the existing table.
        /// </summary>
        internal void RefillConnectionColorTable(IList<ICFCConnection> connectionsList, bool bIncludeColorMapping)
        {
            bool oldConnectionList = true;

            if (_connectionColorTable == null)
            {
                _connectionColorTable = new Hashtable();
            }

            // When colour mapping is requested but no type colours are configured, every pin that
            // was recoloured is reset to the default pen, the table is emptied, and nothing else
            // happens.
            if (bIncludeColorMapping)
            {
                if (_lineColors == null || _lineColors.Count == 0)
                {
                    if (_connectionColorTable.Count > 0)
                    {
                        foreach (var cell in _cells.Values.Where(p => p is CFCPinCell))
                        {
                            CFCPinCell pinCell = (GfxCell)cell as CFCPinCell;
                            if (pinCell.Pen.Color != CstPaintColorItems.PenCommonDefaultPinsAndConnections.Color)
                            {
                                pinCell.Pen = CstPaintColorItems.PenCommonDefaultPinsAndConnections;
                            }
                        }
                        _connectionColorTable.Clear();
                    }
                    return;
                }
            }

            // A null list means a full rebuild. The table is replaced, so no stale entries can
            // make the Add call below fail on a duplicate key.
            if (connectionsList == null)
            {
                oldConnectionList = false;
                _connectionColorTable = new Hashtable();
                connectionsList = Host.ImplementationObject.Items.OfType<ICFCConnection>().ToList();
            }

            ICFCPin sourcePin = null;

            IPreCompileContext context = Common.GetPrecompileContext(this.Host.ProjectHandle, Host.ObjectGuid);
            string typeOfPOU;
            string pouName = Common.GetPOUName(Host.ProjectHandle, Host.ObjectGuid, out typeOfPOU);

            var connections = connectionsList;
            foreach (ICFCConnection connection in connections)
            {
                Pen pen = null;
                TypeClass? typeClass = null;

                if (bIncludeColorMapping)
                {
                    sourcePin = connection.SourcePin == null ? Host.ImplementationObject.Find(connection.SourcePinId) as ICFCPin : connection.SourcePin;

                    // During a partial update the old entry is removed first, because the Add call
                    // at the end of the loop throws on a key that already exists.
                    if (oldConnectionList && _connectionColorTable.ContainsKey(connection.Id))
                    {
                        _connectionColorTable.Remove(connection.Id);
                    }

                    // If the type lookup fails, the type class stays null and the connection falls
                    // back to the default pen.
                    try
                    {
                        if (sourcePin != null)
                        {
                            ICFCText pinText = Common.GetTextForPin(sourcePin);
                            ICFCItem5 grandparentGroup = sourcePin != null && sourcePin.OwningList != null ? sourcePin.OwningList.Owner as ICFCItem5 : null;

                            // Variables IN, IN_OUT and OUT 
                            var itemInfo = Common.GetItemInfoForPin(context, sourcePin, Host.ObjectGuid, Host.ProjectHandle);
                            if (itemInfo != null && itemInfo.Type != null)
                            {
                                typeClass = itemInfo.Type.Class;
                            }
                            // Variable EN
                            else if (grandparentGroup != null && grandparentGroup is ICFCElement && ((ICFCElement)grandparentGroup).HasEnEno && pinText != null && pinText.Text.ToLowerInvariant() == "eno")
                            {
                                typeClass = TypeClass.Bool;
                            }
                            // Variable Expression
                            else
                            {
                                typeClass = Common.GetTypeClass(Host, context, connection, pouName, typeOfPOU);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

                // Comparison state takes precedence over the data-type colour. Accepted is checked
                // first, then Added, Changed and Deleted. If none of these flags is set, the pen
                // stays null.
                if (connection is ICFCModification && ((ICFCModification)connection).IsModified)
                {
                    ICFCModification modifiedElement = connection as ICFCModification;
                    if (modifiedElement != null)
                    {
                        if (modifiedElement.Accepted)
                        {
                            pen = new Pen(Color.Gold);
                        }
                        else if (modifiedElement.Added)
                        {
                            pen = new Pen(Color.Green);
                        }
                        else if (modifiedElement.Changed)
                        {
                            pen = new Pen(Color.Red);
                        }
                        else if (modifiedElement.Deleted)
                        {
                            pen = new Pen(Color.Blue);
                        }

                    }
                }
                else if (typeClass != null)
                {
                    Color color;
                    if (_lineColors.TryGetValue(typeClass.Value, out color))
                    {
                        pen = new Pen(color);
                    }
                    else
                    {
                        pen = CstPaintColorItems.PenCommonDefaultPinsAndConnections;
                    }
                }
                else
                {
                    pen = CstPaintColorItems.PenCommonDefaultPinsAndConnections;
                }

                CFCPinCell sourcePinCell = this.GetCellForItem(connection.SourcePinId) as CFCPinCell;
                CFCPinCell destinationPinCell = this.GetCellForItem(connection.DestinationPinId) as CFCPinCell;
                if (sourcePinCell != null && destinationPinCell != null)
                {
                    // In inline monitoring, pins that currently show a Bool TRUE/FALSE monitoring
                    // pen keep it, so live values are not overwritten by the type colour.
                    if (this.InlineMonitoring != null)
                    {
                        if (sourcePinCell.Pen != null && sourcePinCell.Pen != CstPaintColorItems.PenCommonMonitoringBoolFalse && sourcePinCell.Pen != CstPaintColorItems.PenCommonMonitoringBoolTrue &&
                            destinationPinCell.Pen != null && destinationPinCell.Pen != CstPaintColorItems.PenCommonMonitoringBoolFalse && destinationPinCell.Pen != CstPaintColorItems.PenCommonMonitoringBoolTrue)
                        {
                            // The pen is assigned only when the colour differs, which avoids
                            // needless pen changes on cells.
                            if (sourcePinCell.Pen.Color != pen.Color)
                            {
                                sourcePinCell.Pen = pen;
                            }
                            if (destinationPinCell.Pen.Color != pen.Color)
                            {
                                destinationPinCell.Pen = pen;
                            }
                        }
                    }
                    else
                    {
                        if (sourcePinCell.Pen.Color != pen.Color)
                        {
                            sourcePinCell.Pen = pen;
                        }
                        if (destinationPinCell.Pen.Color != pen.Color)
                        {
                            destinationPinCell.Pen = pen;
                        }
                    }
                }

                // The table keeps one pen per connection id. A duplicate id in the list would make
                // this call throw.
                _connectionColorTable.Add(connection.Id, pen);
            }

            this.Control.Repaint();
            // Clears the pending-refresh flag only after the repaint has been requested.
            _bRefreshColors = false;
        }

        /// <summary>
        /// Sets implementation object for printing instead of original implementation
        /// object from host.
        /// </summary>
        internal ICFCRoutingImplementationObject PrintImplementationObject
        {
            set
            {
                _printImpl = value;
            }
        }
        #endregion

        #region ICFCViewModel Members

        /// <summary>
        /// Invokes connections clearing all control points on all paths.
        /// </summary>
        public void ClearControlPoints()
        {
            ICFCRoutingImplementationObject impl = Host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
            if (impl != null && Host.AttemptToModify())
            {
                Host.PerformAction(new ClearControlpointsAction(Host, impl.RoutingPaths, impl), true, false, true);
            }
        }

        /// <summary>
        /// Invokes explicit routing.
        /// </summary>
        public void ExplicitRouting()
        {
            if (Host.GetReducedImplementationObject(true) as ICFCRoutingImplementationObject != null && Host.AttemptToModify())
            {
                // Collisions inside element groups are reported as an error, but routing still
                // runs afterwards. The count is computed again for each message.
                int numCollisionsInGroup = this.GetCollisionsInElementGroups();
                if (numCollisionsInGroup > 0)
                {
                    if (numCollisionsInGroup == 1)
                    {
                        APEnvironment.MessageService.Error(string.Format(CSC.ErrorCollisionInGroupSingle, GetCollisionsInElementGroups()), "ErrorCollisionInGroupSingle");
                    }
                    else
                    {
                        APEnvironment.MessageService.Error(string.Format(CSC.ErrorCollisionInGroupMultiple, GetCollisionsInElementGroups()), "ErrorCollisionInGroupMultiple");
                    }
                }
                // The wait cursor is shown only while the routing action runs. If the action
                // throws, the default cursor is not restored here.
                Cursor.Current = Cursors.WaitCursor;
                Host.PerformAction(new ExplicitRoutingAction(Host, Host.RoutingImplementationObject.RoutingPaths, Host.RoutingImplementationObject), true, false, true);
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Changes the text.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="newText">The new text for the item.</param>
        /// <param name="newModifiable">if set to <c>true</c> [new modifiable].</param>
        void ICFCViewModel.ChangeText(long itemId, string newText, bool newModifiable)
        {
            ChangeTextAction action = new ChangeTextAction(this.Host, itemId, newText, newModifiable);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Changes the text.
        /// </summary>
        /// <param name="boxId">The box id.</param>
        /// <param name="instance">if set to <c>true</c> [instance].</param>
        /// <param name="newText">The new text.</param>
        /// <param name="newModifiable">if set to <c>true</c> [new modifiable].</param>
        void ICFCViewModel.ChangeText(long boxId, bool instance, string newText, bool newModifiable)
        {
            ChangeTextAction action = new ChangeTextAction(this.Host, boxId, instance, newText, newModifiable);
            this.Host.PerformAction(action, true, false, true);

            // A type change may affect boxes on other pages, so it is propagated in addition to
            // the text change itself.
            if (!instance)
            {
                // type has changed: update on all pagesViewUpdate after unlock
                this.HandleBoxTypeChanged(boxId, false);
            }
        }

        /// <summary>
        /// Changes the text.
        /// </summary>
        /// <param name="boxId">The box id.</param>
        /// <param name="index">The index.</param>
        /// <param name="input">if set to <c>true</c> [input].</param>
        /// <param name="newText">The new text.</param>
        /// <param name="newModifiable">if set to <c>true</c> [new modifiable].</param>
        void ICFCViewModel.ChangeText(long boxId, int index, bool input, string newText, bool newModifiable)
        {
            ChangeTextAction action = new ChangeTextAction(this.Host, boxId, index, input, newText, newModifiable);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Removes the specified item ids.
        /// </summary>
        /// <param name="itemIds">The item ids.</param>
        /// <param name="autoRemoveConnectedItems">if set to <c>true</c> [automatic remove connected items].</param>
        void ICFCViewModel.Remove(long[] itemIds, bool autoRemoveConnectedItems)
        {
            RemoveAction removeAction = new RemoveAction(this.Host, itemIds, autoRemoveConnectedItems, false);
            this.Host.PerformAction(removeAction, true, false, true);
        }

        /// <summary>
        /// Removes a pin from complex element with specified element id and index.
        /// </summary>
        /// <param name="elementId">The id of the element.</param>
        /// <param name="index">The index of the parameter to remove.</param>
        /// <param name="input">Signals if the parameter is an input.</param>
        void ICFCViewModel.RemovePinFromComplexElement(long elementId, int index, bool input)
        {
            RemovePinFromComplexElementAction action = new RemovePinFromComplexElementAction(this.Host, elementId, index, input);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Creates at the specified point an object of the specified type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="pointCanvas">The point on the canvas.</param>
        /// <param name="primaryText">The primary text.</param>
        /// <returns>the created item</returns>
        long? ICFCViewModel.Create(ItemType type, Point pointCanvas, out ICFCText primaryText)
        {
            Point pointControl = this.Control.PointToControl(pointCanvas);
            // The point is converted from canvas to control coordinates, and the new object gets a
            // placeholder text.
            return this.InsertNewObject(type, pointControl, out primaryText, "???");
        }

        /// <summary>
        /// Inserts the specified item at the specified index.
        /// If the specified item is already another position in the implementation object,
        /// it is removed before adding.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="index">The index.</param>
        /// <param name="alwaysAssignNewIds">if set to <c>true</c>, Ids of item are always reassigned.</param>
        void ICFCViewModel.Insert(ICFCItem item, int index, bool alwaysAssignNewIds)
        {
            AddAction addAction = new AddAction(this.Host, item, index, alwaysAssignNewIds, false);
            this.Host.PerformAction(addAction, true, false, true);
        }

        /// <summary>
        /// Topologically inserts the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="alwaysAssignNewIds">if set to <c>true</c> Ids of item are always reassigned.</param>
        void ICFCViewModel.TopologicalInsert(ICFCItem item, bool alwaysAssignNewIds)
        {
            TopologicalInsertAction addAction = new TopologicalInsertAction(this.Host, item, alwaysAssignNewIds, false);
            this.Host.PerformAction(addAction, true, false, true);
        }

        /// <summary>
        /// Adds a pin with the specified index and direction to a complex element with the specified element id.
        /// </summary>
        /// <param name="elementId">The id of the element to add the pin to.</param>
        /// <param name="index">The index of the parameter to add.</param>
        /// <param name="direction">The direction of the pin.</param>
        void ICFCViewModel.AddPinToComplexElement(long elementId, int index, PinDirection direction)
        {
            AddPinToComplexElementAction action = new AddPinToComplexElementAction(this.Host, elementId, index, direction, false, "");
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Moves the specified items.
        /// </summary>
        /// <param name="itemIds">The items' ids.</param>
        /// <param name="offset">The offset of the move.</param>
        void ICFCViewModel.Move(long[] itemIds, Point offset)
        {
            MoveAction action = new MoveAction(this.Host, itemIds, offset);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Negates the specified items.
        /// </summary>
        /// <param name="itemIds">The items' ids.</param>
        void ICFCViewModel.Negate(long[] itemIds)
        {
            NegateAction action = new NegateAction(this.Host, itemIds);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Inverts the EN / ENO properties of the specified items.
        /// </summary>
        /// <param name="itemIds">The items' ids.</param>
        void ICFCViewModel.EnEno(long[] itemIds)
        {
            EnEnoAction action = new EnEnoAction(this.Host, itemIds);
            this.Host.PerformAction(action, true, false, true);
        }


        /// <summary>
        /// Sets the kind of the set reset ref.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="setResetRef">The kind of set reset pin.</param>
        void ICFCViewModel.SetResetRef(long itemId, SetResetRef setResetRef)
        {
            SetResetRefAction action = new SetResetRefAction(this.Host, itemId, setResetRef);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Changes the value of a parameter.
        /// </summary>
        /// <param name="parameterId">The parameter id.</param>
        /// <param name="newValue">The new value.</param>
        void ICFCViewModel.ChangeParameter(long parameterId, string newValue)
        {
            ICFCParameter parameter = this.Host.ImplementationObject.Find(parameterId) as ICFCParameter;
            ChangeParameterAction action = new ChangeParameterAction(Host, parameter, newValue, false);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Unlocks the specified connections.
        /// </summary>
        /// <param name="connectionIds">The connection ids.</param>
        void ICFCViewModel.UnlockConnections(long[] connectionIds)
        {
            List<ICFCConnection> selectedConnections = new List<ICFCConnection>();
            if (connectionIds != null)
            {
                foreach (long connectionId in connectionIds)
                {
                    ICFCConnection connection = this.Host.ImplementationObject.Find(connectionId) as ICFCConnection;
                    if (connection != null)
                    {
                        selectedConnections.Add(connection);
                    }
                }
            }
            this.UnlockConnections(selectedConnections);
        }

        /// <summary>
        /// Unlocks the specified connections.
        /// </summary>
        /// <param name="selectedConnections">The selected connections.</param>
        internal void UnlockConnections(IEnumerable<ICFCConnection> selectedConnections)
        {
            IConnectionPathTable connections = this.Host.RoutingImplementationObject.RoutingPaths;
            // Connections are restricted to a page only when exactly one page is selected.
            // Otherwise all pages are searched.
            ICFCRoutingConnection[] allConnections = connections.GetConnections(this.Host.SelectedPageIds != null && this.Host.SelectedPageIds.Length == 1 ? this.Host.SelectedPageIds[0] : (long?)null);
            LList<ICFCRoutingConnection2> selectedRoutingConnections = new LList<ICFCRoutingConnection2>();

            foreach (ICFCConnection selectedConnection in selectedConnections)
            {
                ICFCRoutingConnection2 selectedConnection2 = allConnections.FirstOrDefault(p => p.ConnectionId == selectedConnection.Id) as ICFCRoutingConnection2;
                // Only connections that are currently locked are passed to the unlock action.
                if (selectedConnection2 != null && selectedConnection2.IsLocked)
                {
                    selectedRoutingConnections.Add(selectedConnection2);
                }
            }

            this.Host.PerformAction(new UnlockConnectionsAction(this.Host, selectedRoutingConnections));
        }

        /// <summary>
        /// Gets a list of all selected connections
        /// </summary>
        /// <returns></returns>
        internal IEnumerable<ICFCConnection> GetSelectedConnections()
        {
            if (this.SelectedItems != null && this.SelectedItems.Any())
            {
                foreach (long selectedItemId in this.SelectedItems)
                {
                    ICFCPin pin = this.Host.ImplementationObject.Find(selectedItemId) as ICFCPin;
                    if (pin != null)
                    {
                        // Get connected pins
                        IList<ICFCConnection> connections = Common.GetAssociatedConnections(this.Host.ImplementationObject, pin, false);
                        foreach (ICFCConnection connection in connections)
                        {
                            yield return connection;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves the specified items up.
        /// </summary>
        /// <param name="itemIds">The item ids.</param>
        void ICFCViewModel.MoveUp(long[] itemIds)
        {
            MoveUpAction action = new MoveUpAction(this.Host, itemIds, -1);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Moves the specified items down.
        /// </summary>
        /// <param name="itemIds">The item ids.</param>
        void ICFCViewModel.MoveDown(long[] itemIds)
        {
            MoveDownAction action = new MoveDownAction(this.Host, itemIds, -1);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Sends the specified items to the front.
        /// </summary>
        /// <param name="itemIds">The item ids.</param>
        void ICFCViewModel.SendToFront(long[] itemIds)
        {
            SendToFrontAction action = new SendToFrontAction(this.Host, itemIds, -1);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Sends the specified items to the back.
        /// </summary>
        /// <param name="itemIds">The item ids.</param>
        void ICFCViewModel.SendToBack(long[] itemIds)
        {
            SendToBackAction action = new SendToBackAction(this.Host, itemIds, -1);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Sets the execution order.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="newOrder">The new order.</param>
        void ICFCViewModel.SetExecutionOrder(long itemId, int newOrder)
        {
            SetExecutionOrderAction action = new SetExecutionOrderAction(this.Host, itemId, newOrder, -1);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Groups the specified elements.
        /// </summary>
        /// <param name="itemIds">The item ids.</param>
        void ICFCViewModel.Group(long[] itemIds)
        {
            CreateElementGroupAction action = new CreateElementGroupAction(this.Host, itemIds);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Ungroups the element(s) with the specified group id.
        /// </summary>
        /// <param name="groupId">The id of the group.</param>
        void ICFCViewModel.Ungroup(Guid groupId)
        {
            // The ungroup action takes its target from the host's selected group, so that group
            // must be set before the action is built.
            this.Host.SelectedGroup = groupId;
            UngroupElementsAction action = new UngroupElementsAction(this.Host);
            this.Host.PerformAction(action, true, false, true);
        }

        /// <summary>
        /// Creates a control point at the specified point.
        /// </summary>
        /// <param name="pointCanvas">The point on canvas.</param>
        void ICFCViewModel.CreateControlPoint(Point pointCanvas)
        {
            Point pointGrid = this.PixelToGrid(pointCanvas);
            this.CreateControlPoint(pointGrid);
        }

        /// <summary>
        /// Removes a control point at the specified point.
        /// </summary>
        /// <param name="pointCanvas">The point on canvas.</param>
        void ICFCViewModel.RemoveControlPoint(Point pointCanvas)
        {
            Point pointGrid = this.PixelToGrid(pointCanvas);
            this.RemoveControlPoint(pointGrid);
        }

        /// <summary>
        /// Creates a control point at the specified point.
        /// </summary>
        /// <param name="pointGrid">The point on grid.</param>
        internal void CreateControlPoint(Point pointGrid)
        {
            if (this.Host.AttemptToModify())
            {
                ICFCRoutingImplementationObject impl = this.Host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
                if (impl != null)
                {
                    // The control point applies to every connection that passes through this grid
                    // cell.
                    IEnumerable<long> connectionIds = this.RoutingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
                    this.Host.PerformAction(new CreateControlpointAction(this.Host, impl, connectionIds, pointGrid), true, false, true);
                    this.SelectConnection(pointGrid);
                }
            }
        }

        /// <summary>
        /// Removes a control point at the specified point.
        /// </summary>
        /// <param name="pointGrid">The point on grid.</param>
        internal void RemoveControlPoint(Point pointGrid)
        {
            if (this.Host.AttemptToModify())
            {
                ICFCRoutingImplementationObject impl = this.Host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
                if (impl != null)
                {
                    IEnumerable<long> connectionIds = this.RoutingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
                    this.Host.PerformAction(new RemoveControlpointAction(this.Host, impl, this.RoutingTable, connectionIds, pointGrid), true, false, true);
                    this.SelectConnection(pointGrid);
                }
            }
        }

        /// <summary>
        /// Moves the connection line.
        /// </summary>
        /// <param name="pointCanvasFrom">From point.</param>
        /// <param name="pointCanvasTo">To point.</param>
        void ICFCViewModel.MoveConnectionLine(Point pointCanvasFrom, Point pointCanvasTo)
        {
            Point pointGridFrom = this.PixelToGrid(pointCanvasFrom);
            Point pointGridTo = this.PixelToGrid(pointCanvasTo);

            ICFCRoutingImplementationObject impl = this.Host.RoutingImplementationObject;
            ICFCConnectionPathTable4 pathTable = impl == null ? null : impl.RoutingPaths as ICFCConnectionPathTable4;
            // Only a line segment on the selected page at the start point can be moved. If none is
            // found, nothing happens.
            ICFCLineSegment lineSegment = pathTable == null ? null : pathTable.GetLineSegment(pointGridFrom, Common.GetSelectedPageId(Host));

            if (lineSegment != null)
            {
                MoveConnectionLineAction action = new MoveConnectionLineAction(Host, lineSegment, impl, pointGridTo, _routingTable, this);
                Host.PerformAction(action, true, false, true);
            }
        }

        #endregion

        #region ICFCRoutedViewModel Members

        /// <summary>
        /// Gets the connection path table.
        /// </summary>
        /// <value>The connection path table.</value>
        public ICFCConnectionPathTable ConnectionPathTable
        {
            get
            {
                return this.Host.RoutingImplementationObject.RoutingPaths;
            }
        }

        /// <summary>
        /// Occurs when routing has been done.
        /// </summary>
        public event EventHandler<CFCRoutingEventArgs> RoutingDone;

        /// <summary>
        /// Raises the <see cref="E:RoutingDone"/> event.
        /// </summary>
        /// <param name="e">The <see cref="CFCRoutingEventArgs"/> instance containing the event data.</param>
        protected virtual void OnRoutingDone(CFCRoutingEventArgs e)
        {
            if (RoutingDone != null)
            {
                RoutingDone(this, e);
            }
        }

        #endregion

        #region ICFCViewModel Members


        void ICFCViewModel.Connect(long sourcePinId, long destinationPinId)
        {
            if (!Host.AttemptToModify())
                return;

            ICFCPin sourcePin = Host.ImplementationObject.Find(sourcePinId) as ICFCPin;
            ICFCPin destinationPin = Host.ImplementationObject.Find(destinationPinId) as ICFCPin;

            if (sourcePin == null)
                throw new NullReferenceException("SourcePin cannot be found!");

            if (destinationPin == null)
                throw new NullReferenceException("DestinationPin cannot be found!");

            CFCConnectedEventArgs eArgs = new CFCConnectedEventArgs(sourcePin, destinationPin);
            this.OnConnected(this, eArgs);
        }

        #endregion


        /// <summary>
        /// Returns only the type text of the online preselection. The instance path is computed as
        /// well and then discarded.
        /// </summary>
        internal string GetPreselectedType(long nPosition)
        {
            string stPreselectedType;
            string stInstancePath;
            this.GetOnlinePreselection(nPosition, out stPreselectedType, out stInstancePath);
            return stPreselectedType;
        }

        /// <summary>
        /// Reads the type text and instance path of the box at the given position for online mode.
        /// Both outputs start as empty strings, and every exception inside the lookup is swallowed,
        /// so a failed lookup leaves empty values.
        /// </summary>
        private void GetOnlinePreselection(long nPosition, out string stPreselectedType,
            out string stInstancePath)
        {
            stPreselectedType = stInstancePath = string.Empty;

            long lId;
            short sSub;
            PositionHelper.SplitPosition(nPosition, out lId, out sSub);

            var implObj = Host.ImplementationObject;
            // This throws if the implementation object has no owner object, because it runs before
            // the try block.
            bool ownerIsActionObject = typeof(IActionObject).IsAssignableFrom(implObj.OwnerObject.GetType());

            try
            {
                PositionHelper.SplitPosition(nPosition, out lId, out sSub);
                ICFCItem myItemFind = implObj.Find(lId);

                ICFCElement element = null;
                if (myItemFind is ICFCElement)
                {
                    element = myItemFind as ICFCElement;
                }
                else if (myItemFind is ICFCText)
                {
                    // A hit on a text resolves to the element that owns the text's list, so
                    // clicking a pin label or the type text of a box also finds that box.
                    element = (myItemFind as ICFCText).OwningList.Owner as ICFCElement;
                }

                if (element != null)
                {
                    Guid elementType = TypeGuidAttribute.FromObject(element).Guid;

                    ICFCText declarationPin = null;
                    ICFCText instancePin = null;

                    // A box element's text list holds the input pin texts, then the output pin
                    // texts, then the type (declaration) text, then the instance text. The check
                    // makes sure both of the last two exist. For example, with 2 inputs and 1
                    // output the type text sits at index 3 and the instance text at index 4, so
                    // Texts.Count must be at least 5.
                    if (elementType == APEnvironment.CFCBoxElementTypeGuid && element.Inputs.Count + element.Outputs.Count + 1 < element.Texts.Count)
                    {
                        instancePin = element.Texts[element.Inputs.Count + element.Outputs.Count + 1] as ICFCText;
                        declarationPin = element.Texts[element.Inputs.Count + element.Outputs.Count] as ICFCText;
                        if (declarationPin != null)
                            stPreselectedType = declarationPin.Text;

                        if (instancePin != null)
                        {
                            // An instance path is only built relative to the online state when
                            // that state has one. Otherwise the instance text is resolved as an
                            // external instance.
                            if (!string.IsNullOrEmpty(Host.OnlineState.InstancePath))
                                stInstancePath = GetOnlinePreselectionWithOnlineState(instancePin, ownerIsActionObject);
                            else
                                stInstancePath = GetOnlinePreselectionForExternalInstance(instancePin.Text);
                        }
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Builds the online instance path of a box instance text relative to the instance
        /// currently monitored. Returns an empty string if there is no precompile context or the
        /// identifier is unknown.
        /// </summary>
        private string GetOnlinePreselectionWithOnlineState(ICFCText instanceText, Boolean ownerIsActionObject)
        {
            var instancePath = string.Empty;

            var context = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
            if (context != null)
            {
                var identifierInfo = context.GetIdentifierInfo(Host.ObjectGuid, instanceText.Text);

                if (identifierInfo != null && identifierInfo.Length != 0)
                {
                    // The first identifier info entry alone decides whether the instance is a
                    // function block passed in as an input pin. Owners that are action objects
                    // always use the sibling form in the else branch.
                    if (identifierInfo[0].Flags.HasFlag(IdentifierInfoFlag.FbAsInputPin) && !ownerIsActionObject)
                    {
                        // Only the part after the first dot of the instance text is appended. For
                        // example, with instance path "P" and text "a.b" the result is "P.b", and
                        // with text "a" the result is "P.a".
                        int nDot = instanceText.Text.IndexOf('.');
                        if (nDot < 0)
                            instancePath = String.Format("{0}.{1}", Host.OnlineState.InstancePath, instanceText.Text);
                        else
                            instancePath = String.Format("{0}.{1}", Host.OnlineState.InstancePath, instanceText.Text.Substring(nDot + 1));
                    }
                    else
                    {
                        // A function block passed in as an input pin is addressed below the
                        // current instance path. Any other instance is a sibling of the current
                        // instance, so the last path segment is replaced. For example, with path
                        // "A.B" and text "X" the result is "A.X". This step expects the instance
                        // path to contain a dot.
                        int nDot = Host.OnlineState.InstancePath.LastIndexOf('.');
                        instancePath = String.Format("{0}.{1}", Host.OnlineState.InstancePath.Substring(0, nDot), instanceText.Text);
                    }
                }
            }

            return instancePath;
        }
    }
}
