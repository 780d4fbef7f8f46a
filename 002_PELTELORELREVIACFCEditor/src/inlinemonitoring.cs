/*
 * Keeps the inline value displays (watch boxes) of a CFC diagram in step with the online state.
 * Refill throws away every existing watch box and monitored connection and rebuilds them. It
 * parses an expression for each input, output and box pin, resolves it to a variable reference,
 * and opens an online watch for it. Two maps link each diagram item, and each online reference, to
 * its watch box. SetMonitoringArea records which items lie in the shown rectangle and resumes
 * monitoring only for those; every new reference starts suspended. A single shared handler
 * receives value changes, repaints the connection pins and raises Changed, except while a refill
 * runs. The collapsed state of the boxes is stored as id strings in the options, either directly
 * or through a cache that is loaded and written back explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.CFCObject;
using KindOfCall = PELTELOR.ElreVia.CFCObject.KindOfCall;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Owns the watch boxes and monitored connections for one editor adapter. Dispose and Refill
    /// are the places where existing boxes have the shared handler removed and their online
    /// references released.
    /// </summary>
    internal class InlineMonitoring : IDisposable
    {
        /// <summary>
        /// Raised only from OnOnlineVarRefChanged. Listeners therefore receive either the box whose
        /// reference changed or a placeholder box built for a reference that has no box.
        /// </summary>
        protected virtual void OnChanged(InlineMonitoringEventArgs e)
        {
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        public event InlineMonitoringEventHandler Changed;

        #region members
        /// <summary>
        /// One delegate bound to OnOnlineVarRefChanged. It is used for every subscribe and
        /// unsubscribe on watch box references and connection references.
        /// </summary>
        private OnlineVarRefEventHandler _handler;
        /// <summary>
        /// Online state captured by the last refill that got past both early returns. Refill
        /// compares against it, and it is passed to each new watch box and to the instance path
        /// lookups.
        /// </summary>
        private OnlineState _onlineState;

        private GfxEdAdapter _adapter;

        /// <summary>
        /// Keyed by the diagram item a box belongs to: a whole input or output element, or a single
        /// pin text of a box element.
        /// </summary>
        private LDictionary<ICFCItem, WatchBox> _elementToWatchBox = new LDictionary<ICFCItem, WatchBox>();
        /// <summary>
        /// Reverse lookup so the change handler can find the box for the reference that fired.
        /// </summary>
        private LDictionary<IOnlineVarRef, WatchBox> _onlineVarRefToWatchBox = new LDictionary<IOnlineVarRef, WatchBox>();
        /// <summary>
        /// Items whose box lay inside the rectangle passed to the last SetMonitoringArea call; only
        /// these boxes have monitoring resumed.
        /// </summary>
        private LHashSet<ICFCItem> _visibleElements = new LHashSet<ICFCItem>();
        /// <summary>
        /// Scratch set rebuilt by each SetMonitoringArea call and then compared with
        /// _visibleElements.
        /// </summary>
        private LHashSet<ICFCItem> _newVisibleElements = new LHashSet<ICFCItem>();
        /// <summary>
        /// Cleared in place by ReleaseMonitoringConnections. FillMonitoringConnections replaces it
        /// only when its visitor finds at least one connection.
        /// </summary>
        private LList<ICFCMonitoringConnection> _monitoredConnections = new LList<ICFCMonitoringConnection>();

        /// <summary>
        /// Shared colour settings assigned to every watch box created here, including the
        /// placeholder boxes in the change handler.
        /// </summary>
        private MonitoringColorItems _monitoringColorItems = new MonitoringColorItems();

        /// <summary>
        /// True for the whole of Refill, so value changes fired while references are created or
        /// released are ignored.
        /// </summary>
        private bool _bDuringRefill;

        /// <summary>
        /// Set by the first managed dispose so a second Dispose call releases nothing again.
        /// </summary>
        private bool _bDisposed;

        private IHost _host;

        /// <summary>
        /// Read from the online application at each refill. It decides whether flow-control
        /// references are looked up and is handed to every watch box.
        /// </summary>
        private bool _bFlowControlEnabled;
        #endregion

        /// <summary>
        /// Collapsed box ids; stays null until RefreshWatchBoxStateCache(true) or
        /// CacheSingleWatchBoxState loads it from the options.
        /// </summary>
        private IList<string> _cachedCollapedMonitoring;
        #region constructor
        /// <summary>
        /// Creates no online references; watch boxes appear only once Refill succeeds. The colour
        /// items are initialised from this host here and again on each refill.
        /// </summary>
        public InlineMonitoring(GfxEdAdapter adapter, IHost host)
        {
            if (adapter == null)
                throw new ArgumentNullException("adapter");

            if (host == null)
                throw new ArgumentNullException("host");

            _adapter = adapter;
            _handler = OnOnlineVarRefChanged;
            _host = host;

            _monitoringColorItems.Initialize(_host);

        }

        ~InlineMonitoring()
        {
            // With false, Dispose(bool) skips all of its work, so the finalizer releases nothing.
            Dispose(false /*false = called from destructor*/);
        }
        #endregion

        #region dispose

        public void Dispose()
        {
      
            // Releases online references and restores connection pens; suppressing finalization
            // afterwards keeps the finalizer from running later.
            Dispose(true /*true = public method called*/);

         
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Managed cleanup runs only for an explicit Dispose call and only the first time. Each
        /// box's reference is unsubscribed and released before the box itself, then the connection
        /// pens are reset and their references released.
        /// </summary>
        private void Dispose(bool bDisposing)
        {
            //dispose managed objects
            if (bDisposing && !_bDisposed)
            {
                foreach (WatchBox box in _elementToWatchBox.Values)
                {
                    box.OnlineVarRef.Changed -= _handler;
                    box.OnlineVarRef.Release();

                    box.Release();

                }

                ReleaseMonitoringConnections();

                _bDisposed = true;

            }

        }
        #endregion

        /// <summary>
        /// Returns the live list object. A caller keeping it sees it emptied by the next release,
        /// and it may no longer be the current list after the next fill.
        /// </summary>
        public LList<ICFCMonitoringConnection> MonitoredConnections
        {
            get
            {
                return _monitoredConnections;
            }
        }

        /// <summary>
        /// Compares the given box with the visible boxes only, since GetWatchBoxes skips items
        /// outside the monitoring area. Boxes whose X is zero or less never count as overlapping.
        /// On an overlap, the given box is dropped if it belongs to a pin text rather than an
        /// element; failing that, the other box is dropped under the same rule, and either drop
        /// ends the loop. If both belong to elements, nothing is dropped and the search continues.
        /// The result is true when any overlap was seen, even if nothing was dropped.
        /// </summary>
        public bool CheckWatchboxOverlap(WatchBox watchBox)
        {
            bool b = false;
            foreach (WatchBox current in GetWatchBoxes())
            {
                if (watchBox != current &&
                    watchBox.Bounds.IntersectsWith(current.Bounds) &&
                    watchBox.Bounds.X > 0 &&
                    current.Bounds.X > 0)
                {
                    b = true;
                    // A linear reverse search; when nothing matches, the default pair has a null
                    // Key, which the following test handles.
                    ICFCItem key1 = _elementToWatchBox.FirstOrDefault(p => p.Value == watchBox).Key;
                    if (key1 != null && !(key1 is ICFCElement))
                    {
                        // Safe to change the map here: GetWatchBoxes returned a separate list, and
                        // the loop stops right after.
                        DropWatchBox(key1, watchBox);
                        break;
                    }

                    ICFCItem key2 = _elementToWatchBox.FirstOrDefault(p => p.Value == current).Key;
                    if (key2 != null && !(key2 is ICFCElement))
                    {
                        DropWatchBox(key2, current);
                        break;
                    }
                }
            }
            return b;
        }

        /// <summary>
        /// Drops the map entries of an overlapping watch box and releases its online variable.
        /// </summary>
        private void DropWatchBox(ICFCItem key, WatchBox box)
        {
            // The item may stay in the visible set, but with its map entry gone GetWatchBoxes and
            // GetWatchBoxAt no longer return this box.
            _elementToWatchBox.Remove(key);
            _onlineVarRefToWatchBox.Remove(box.OnlineVarRef);
            box.OnlineVarRef.Changed -= _handler;
            box.OnlineVarRef.Release();
        }

        /// <summary>
        /// Maps the option value 0, 1 or 2 to binary, decimal or hex; any other value falls back to
        /// decimal.
        /// </summary>
        private DisplayMode DisplayMode
        {
            get
            {
                switch (OnlineOptionsHelper.DisplayMode)
                {
                    case 0:
                        return DisplayMode.Binary;
                    case 1:
                        return DisplayMode.Decimal;
                    case 2:
                        return DisplayMode.Hex;
                    default:
                        return DisplayMode.Decimal;
                }
            }
        }

        /// <summary>
        /// Builds expressions from the neutral implementation object by looking up the text with
        /// the same id there. It falls back to the given text's own Text only when no neutral
        /// object exists. It returns an empty string for a null text or for an id that is missing
        /// from the neutral object.
        /// </summary>
        internal string GetNeutralString(ICFCText text)
        {
            string result = string.Empty;
            if (text == null)
                return result;
            ICFCImplementationObject obj = _adapter.Host.GetNeutralImplementationObject();
            if (obj == null)
            {
                result = text.Text;
            }
            else
            {
                ICFCText searchedText = obj.Find(((ICFCItem)text).Id) as ICFCText;
                if (searchedText != null)
                {
                    result = searchedText.Text;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null when there is no neutral object or the id does not resolve to an element.
        /// </summary>
        internal ICFCElement GetNeutralElement(long nId)
        {
            ICFCImplementationObject obj = _adapter.Host.GetNeutralImplementationObject();

            if (obj == null)
            {
                return null;
            }

            return obj.Find(nId) as ICFCElement;
        }
        
        #region refill
        /// <summary>
        /// Skips the work when the host's online state equals the stored one and no forced refill
        /// was asked for, and also while the control has no window handle. Otherwise every box and
        /// monitored connection is released, both maps and both visible sets are cleared, and all
        /// boxes are rebuilt. Because new references start suspended and the visible set is empty,
        /// nothing is monitored until the next SetMonitoringArea call.
        /// </summary>
        public void Refill(IHost host, bool bRefillAlways)
        {
            if (host == null)
                throw new ArgumentNullException("host");

            // The state is stored only after both early returns, so a refill skipped for a missing
            // handle runs again on the next call even with the same state.
            if (_onlineState.Equals(host.OnlineState) && !bRefillAlways)
            {
                return;
            }

            //only refill if control is visible (IsHandleCreated==true)
            if (!_adapter.Control.IsHandleCreated)
            {
                return;
            }
            
            try
            {
                // Set inside try so the finally block clears it even when a step throws.
                _bDuringRefill = true;

                _onlineState = host.OnlineState;
                bool bShowPreparedValue = true;

                IOnlineApplication12 onlineApp = APEnvironment.OnlineMgr.GetApplication(_onlineState.OnlineApplication) as IOnlineApplication12;
                // Must be set before any box is created, because the reference lookup and
                // CreateWatchBox both read it.
                _bFlowControlEnabled = onlineApp != null && onlineApp.FlowControlEnabled;
                
                foreach (WatchBox box in _elementToWatchBox.Values)
                {
                    box.OnlineVarRef.Changed -= _handler;
                    box.OnlineVarRef.Release();

                    box.Release();
                }

                ReleaseMonitoringConnections();

                _elementToWatchBox.Clear();
                _onlineVarRefToWatchBox.Clear();

                _visibleElements.Clear();
                _newVisibleElements.Clear();
                
                // Without an instance path or implementation object the editor is left with no
                // boxes and no monitored connections, since the old ones were already released.
                if (_onlineState.InstancePath != null && host.ImplementationObject != null)
                {
                    DisplayMode displayMode = DisplayMode;

                    // The visitor walks the reduced implementation object and sorts its elements
                    // into inputs, outputs and boxes.
                    CollectMonitoringItemsVisitor collector = new CollectMonitoringItemsVisitor();

                    host.GetReducedImplementationObject(false).Accept(collector);

                    _monitoringColorItems?.Initialize(host);


                    // Each input element gets a box for the operand written in its text, or for
                    // the qualified global variable name when the element is routed over two
                    // editors.
                    foreach (ICFCElement element in collector.InputElements)
                    {

                        // Any exception while scanning, parsing or creating a box skips only the
                        // current element.
                        try
                        {
                            IScanner scanner = null;
                            IExpression parsedExpression;
                            IVariable parsedExpressionAsVariable;
                            IToken tokenAfter;
                            bool bNoMoreTokens;

                            if (element is ICFCElement8 && (element as ICFCElement8).IsRoutedOver2Editors)
                            {
                                ICFCRoutedConnMarkGlobVarDecl gvDecl = RoutedConnectionMarkHandler.GetGlobalVariable(element as ICFCElement8);
                                scanner = APEnvironment.LanguageModelMgr.CreateScanner(gvDecl.QualifiedName, false, false, false, false);
                            }
                            else
                            {
                                System.Diagnostics.Debug.Assert(element.Texts != null && element.Texts.Count > 0);

                                ICFCText neutralText = element.Texts[0] as ICFCText;
                                Debug.Assert(neutralText != null);
                                scanner = APEnvironment.LanguageModelMgr.CreateScanner(GetNeutralString(neutralText), false, false, false, false);
                            }

                            System.Diagnostics.Debug.Assert(scanner != null);

                            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                            Debug.Assert(parser != null);


                            // Parses just one operand; the scanner is checked afterwards for
                            // anything that follows it.
                            parsedExpression = parser.ParseOperand();

                            // Nach einem evtl. gesetzten Substitute Value suchen
                            parsedExpressionAsVariable = Common.GetProcessValueVariableAtPin(element.Outputs[0] as ICFCPin, _adapter.Host.ImplementationObject, _adapter.Host.ObjectGuid, _adapter.Host.ProjectHandle);

                            // If the process value variable at the element's output pin has a
                            // defined input value expression for this operand, that expression is
                            // watched instead.
                            if(parsedExpressionAsVariable != null)
                            {
                                IExpression expOfSubstitute = APEnvironment.CreateCFCLanguageModelHelper().GetDefinedInputValueExpression(parsedExpressionAsVariable.OrgName, parsedExpression.ToString());
                                if (expOfSubstitute != null)
                                {
                                    parsedExpression = expOfSubstitute;
                                }
                            }

                            // read next token, after the watch expression
                            bNoMoreTokens = scanner.GetNext(out tokenAfter) == TokenType.End;

                            // A box is made only for a non-literal operand that is followed
                            // directly by the end of input. For example, the text "a + b" parses
                            // operand a, then finds a further token, so it gets no box; a plain
                            // literal gets none either.
                            if (parsedExpression != null && !parsedExpression.IsLiteral && bNoMoreTokens/*no further expression elements (e.g. operators)*/)
                                CreateWatchBox(element, parsedExpression.ToString(), displayMode, false, bShowPreparedValue,true);

                        }
                        catch
                        {
                        }

                    }

                    // Output elements take the process value variable from their input pin instead
                    // of an output pin.
                    foreach (ICFCElement element in collector.OutputElements)
                    {
                        try
                        {
                            IScanner scanner = null;
                            IExpression parsedExpression;
                            IVariable parsedExpressionAsVariable;

                            if (element is ICFCElement8 && (element as ICFCElement8).IsRoutedOver2Editors)
                            {
                                ICFCRoutedConnMarkGlobVarDecl gvDecl = RoutedConnectionMarkHandler.GetGlobalVariable(element as ICFCElement8);
                                scanner = APEnvironment.LanguageModelMgr.CreateScanner(gvDecl.QualifiedName, false, false, false, false);
                            }
                            else
                            {
                                System.Diagnostics.Debug.Assert(element.Texts != null && element.Texts.Count > 0);

                                ICFCText neutralText = element.Texts[0] as ICFCText;
                                Debug.Assert(neutralText != null);
                                scanner = APEnvironment.LanguageModelMgr.CreateScanner(GetNeutralString(neutralText), false, false, false, false);
                            }

                            System.Diagnostics.Debug.Assert(scanner != null);

                            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
                            Debug.Assert(parser != null);


                            parsedExpression = parser.ParseOperand();

                            parsedExpressionAsVariable = Common.GetProcessValueVariableAtPin(element.Inputs[0] as ICFCPin, _adapter.Host.ImplementationObject, _adapter.Host.ObjectGuid, _adapter.Host.ProjectHandle);

                            if (parsedExpressionAsVariable != null)
                            {
                                IExpression expOfSubstitute = APEnvironment.CreateCFCLanguageModelHelper().GetDefinedInputValueExpression(parsedExpressionAsVariable.OrgName, parsedExpression.ToString());
                                if (expOfSubstitute != null)
                                {
                                    parsedExpression = expOfSubstitute;
                                }
                            }

                            // Unlike inputs, outputs have no literal or trailing-token check; a
                            // null parse result throws and is swallowed by the catch.
                            CreateWatchBox(element, parsedExpression.ToString(), displayMode, false, bShowPreparedValue,true);
                        }
                        catch
                        {
                        }
                    }

                    // For PRG and FB calls, each pin text gets a box watching "name.pin". For
                    // other call kinds, connected inputs watch the expression of the source
                    // output, and outputs watch the box's own output expression.
                    foreach (ICFCElement boxElement in collector.BoxElements)
                    {
                        bool isConnected = false;
                        if (boxElement.KindOfCall == PELTELOR.ElreVia.CFCObject.KindOfCall.Prg || boxElement.KindOfCall == PELTELOR.ElreVia.CFCObject.KindOfCall.Fb)
                        {
                            System.Diagnostics.Debug.Assert(boxElement.Texts != null && boxElement.Texts.Count > 0);

                            // Only elements whose type guid matches the CFC box element type are
                            // handled.
                            if (PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(boxElement).Guid == APEnvironment.CFCBoxElementTypeGuid)
                            {

                                // In Texts, indices 0 to Inputs-1 are input pin texts and the next
                                // Outputs entries are output pin texts. The name used here sits at
                                // Inputs+Outputs+1, with the fallback at Inputs+Outputs. For
                                // example, with 2 inputs and 1 output, pins are 0 to 2, the
                                // fallback is 3 and this name is 4.
                                ICFCText nameText = boxElement.Texts[boxElement.Inputs.Count + boxElement.Outputs.Count + 1] as ICFCText;
                                Debug.Assert(nameText != null);

                                // Bei einem FB-Call ohne Instanzname den Box-Namen verwenden
                                if (boxElement.KindOfCall == KindOfCall.Fb)
                                {
                                    // The test uses the neutral string, which is also empty when
                                    // the neutral object has no text with this id.
                                    if (GetNeutralString(nameText) == string.Empty)
                                    {
                                        nameText = boxElement.Texts[boxElement.Inputs.Count + boxElement.Outputs.Count] as ICFCText;
                                        
                                    }
                                }

                                for (int i = 0; i < boxElement.Inputs.Count; i++)
                                {
                                    ICFCText text = boxElement.Texts[i] as ICFCText;
                                    Debug.Assert(text != null);

                                    ICFCPin pin = (ICFCPin)boxElement.Inputs[i];
                                    // The connection state is passed on so that
                                    // CreateWatchBoxSubCheckMonitoringAllowed can reject connected
                                    // BOOL pins that are not forced.
                                    isConnected = Common.IsConnected(host.GetReducedImplementationObject(false), pin);

                                    // For example, name "inst" and pin text "IN1" give the
                                    // expression "inst.IN1".
                                    string stExpression = GetNeutralString(nameText) + "." + GetNeutralString(text);

                                    // Input pin boxes are created with the collapse-left flag
                                    // false, while output pin boxes further down pass true.
                                    CreateWatchBox(text, stExpression, displayMode, isConnected, bShowPreparedValue, false);
                                }

                                for (int i = boxElement.Inputs.Count; i < boxElement.Inputs.Count + boxElement.Outputs.Count; i++)
                                {
                                    ICFCText text = boxElement.Texts[i] as ICFCText;
                                    Debug.Assert(text != null);

                                    ICFCPin pin = (ICFCPin)boxElement.Outputs[i - boxElement.Inputs.Count];
                                    isConnected = Common.IsConnected(host.GetReducedImplementationObject(false), pin);

                                    string stExpression = GetNeutralString(nameText) + "." + GetNeutralString(text);

                                    CreateWatchBox(text, stExpression, displayMode, isConnected, bShowPreparedValue,true);
                                }
                            }
                        }
                        else
                        {
                            System.Diagnostics.Debug.Assert(boxElement.Texts != null && boxElement.Texts.Count > 0);

                            if (PELTELOR.ElreVia.Core.Components.TypeGuidAttribute.FromObject(boxElement).Guid == APEnvironment.CFCBoxElementTypeGuid)
                            {
                                for (int i = 0; i < boxElement.Inputs.Count; i++)
                                {
                                    ICFCText text = boxElement.Texts[i] as ICFCText;
                                    Debug.Assert(text != null);

                                    ICFCPin pin = (ICFCPin)boxElement.Inputs[i];

                                    ICFCImplementationObject impl = host.GetReducedImplementationObject(false);

                                    // Input boxes are made only for connected inputs whose source
                                    // is an element. The source's output index selects which of
                                    // its expressions to watch.
                                    ICFCItem4 element = Common.GetConnectedInputItem(impl, pin);

                                    isConnected = Common.IsConnected(impl, pin);
                                    if (isConnected == true && element is ICFCElement)
                                    {
                                        ICFCPin sourcePin = Common.GetSourcePin(impl, pin);
                                        int nIndex = (element as ICFCElement).Outputs.IndexOf(sourcePin);
                                        if(element != null && nIndex > -1) {
                                          string stExpression = element.GetExpression(nIndex);
                                          // Passing true for the ignore-flow-control flag means
                                          // these boxes are not created at all while flow control
                                          // is enabled, because the reference lookup returns null.
                                          CreateWatchBox(text, stExpression, displayMode, isConnected, bShowPreparedValue,true,false);
                                        }
                                    }
                                }

                                for (int i = boxElement.Inputs.Count; i < boxElement.Inputs.Count + boxElement.Outputs.Count; i++)
                                {
                                    ICFCText text = boxElement.Texts[i] as ICFCText;
                                    Debug.Assert(text != null);

                                    ICFCPin pin = (ICFCPin)boxElement.Outputs[i - boxElement.Inputs.Count];
                                    ICFCImplementationObject impl = host.GetReducedImplementationObject(false);
                                    ICFCItem4 item = boxElement as ICFCItem4;
                                    isConnected = Common.IsConnected(impl, pin);
                                    int nIndex = boxElement.Outputs.IndexOf(pin);
                                    if (item != null && nIndex > -1)
                                    {
                                        string stExpression = item.GetExpression(nIndex);
                                        // Output boxes of non-PRG and non-FB calls are likewise
                                        // skipped while flow control is enabled.
                                        CreateWatchBox(text, stExpression, displayMode, isConnected, bShowPreparedValue,true,true);
                                    }
                                }
                            }
                        }
                    }

                    // Connection monitoring is rebuilt only after all boxes exist and still within
                    // the refill flag, so their change events are ignored as well.
                    FillMonitoringConnections();

                }
            }
            finally
            {
                _bDuringRefill = false;
            }
        }

        /// <summary>
        /// Resets each monitored connection's pins to the default pen, then unsubscribes and
        /// releases its reference, ignoring any exception from that. Finally it empties the list in
        /// place.
        /// </summary>
        private void ReleaseMonitoringConnections()
        {
            foreach (ICFCMonitoringConnection mc in _monitoredConnections)
            {
                // Looks connections up in the stored host's reduced object, not in the one Refill
                // was given.
                ICFCConnection connection  = _host.GetReducedImplementationObject(false).Find(mc.ConnectionId) as ICFCConnection;
                Common.SetPinPen(_adapter, connection, _adapter.CstPaintColorItems.PenCommonDefaultPinsAndConnections);

                if (mc.OnlineVarRef != null)
                {
                    try
                    {
                        mc.OnlineVarRef.Changed -= _handler;
                        mc.OnlineVarRef.Release();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            _monitoredConnections.Clear();
        }

        /// <summary>
        /// The visitor receives this instance and collects connections that carry an online
        /// reference. If it finds none, the previously cleared list stays in use.
        /// </summary>
        private void FillMonitoringConnections()
        {
            ICFCImplementationObject impl = _host.GetReducedImplementationObject(false);

            CollectMonitoringConnectionsVisitor collector = new CollectMonitoringConnectionsVisitor(this, impl, _host);
            impl.Accept(collector);
            if (collector.MonitoredConnections.Count > 0)
            {
                _monitoredConnections = collector.MonitoredConnections;
                foreach (ICFCMonitoringConnection mc in _monitoredConnections)
                {
                    if (mc.OnlineVarRef != null)
                    {
                        // Removing before adding keeps a reference that appears twice in the list
                        // from getting the handler a second time.
                        mc.OnlineVarRef.Changed -= _handler;
                        mc.OnlineVarRef.Changed += _handler;
                    }
                }
            }
        }

    

        /// <summary>
        /// Recomputes each monitored connection's pen from its current value and applies it to the
        /// connection's pins, using black when no pen is returned. This runs on every value change
        /// that is not ignored.
        /// </summary>
        internal void RepaintPins()
        {
            ICFCImplementationObject impl = _host.GetReducedImplementationObject(false);

            foreach (ICFCMonitoringConnection monitoringConnection in _monitoredConnections)
            {
                ICFCConnection connection = impl.Find(monitoringConnection.ConnectionId) as ICFCConnection;

                Pen pen = Common.GetPenForConnection(monitoringConnection, _adapter);

                if(pen == null) {
                  pen = Pens.Black;
                }
                Common.SetPinPen(_adapter, connection, pen);
            }

        }

        #endregion
        #region GetWatchBox

        /// <summary>
        /// Returns the existing box for the item, or tries to create one with decimal/binary/hex
        /// mode from the options and no connection check; the result is null if creation fails. A
        /// new box starts suspended, and SetMonitoringArea picks it up on its next call because
        /// that method walks all map keys.
        /// </summary>
        internal WatchBox GetParameterWatchBox(ICFCItem item, string stExpression)
        {
            WatchBox parameterBox;
            if (!_elementToWatchBox.TryGetValue(item, out parameterBox))
            {
                parameterBox = CreateWatchBox(item, stExpression, DisplayMode, false, true, true);
            }

            return parameterBox;
        }

        #endregion
        #region CreateWatchBox
        /// <summary>
        /// Overload that never ignores flow control.
        /// </summary>
        private WatchBox CreateWatchBox(ICFCItem item, string stExpression, DisplayMode displayMode, bool bConnected, bool bShowPreparedValue, bool collapseWBtoTheLeft)
        {
            return CreateWatchBox(item, stExpression, displayMode, bConnected, bShowPreparedValue, false,  collapseWBtoTheLeft);
        }

        /// <summary>
        /// Returns null when no variable reference is found, when monitoring is not allowed, or
        /// when the online manager throws while creating the watch. On success the box is
        /// registered in both maps, its reference is suspended, and only then is the handler
        /// attached.
        /// </summary>
        private WatchBox CreateWatchBox(ICFCItem item, string stExpression, DisplayMode displayMode, bool bConnected, bool bShowPreparedValue, bool bIgnoreFlowControl, bool collapseWBtoTheLeft)
        {
            IVarRef varRef = this.CreateWatchSubBoxGetVarRef(item, stExpression, bIgnoreFlowControl);
            bool bReachedOnly = false;

            if (varRef == null)
                return null;

            if (!CreateWatchBoxSubCheckMonitoringAllowed(varRef, item, bConnected))
            {
                return null;
            }

            // ReachedOnly is taken from the reference only while flow control is on; otherwise it
            // stays false.
            if (_bFlowControlEnabled && varRef.GetFlag(VarRefFlag.ReachedOnly))
            {
                bReachedOnly = true;
            }

            IOnlineVarRef onlineVarRef = null;
            try
            {
                onlineVarRef = APEnvironment.OnlineMgr.CreateWatch(varRef);
            }
            catch (Exception)
            {
                return null;
            }

            // Erzeugung einer, nach einem Rebuilt, persitent bleibenden GUID für
            // eine WatchBox, wird für die Speicherung des Zustands der WatchBox benötigt
            // gebildet von der EditorGuid des Objektes + ElementId + Expression
            string stGuid;
            // For a pin text, the owner of its list is the element, so the id combines the object
            // guid, the element id and the expression. For example, pin text "IN1" of element 42
            // watching "inst.IN1" gives guid_42_inst.IN1, and two pins of one element differ only
            // by expression.
            ICFCItem owningElem = (item != null ? item.OwningList?.Owner : null) as ICFCItem;
            if (owningElem != null)
            {
                stGuid = this._host.ObjectGuid + "_" + owningElem.Id + "_" + onlineVarRef.Expression;
            }
            else
            {
                stGuid = this._host.ObjectGuid + "_" + item.Id + "_" + onlineVarRef.Expression;
            }

            WatchBoxParams para = new WatchBoxParams();
            para.ShowPreparedValue = bShowPreparedValue;
            para.FlowControl = _bFlowControlEnabled;
            para.CollapseWBtoTheLeft = collapseWBtoTheLeft;


            WatchBox watchBox = new WatchBox(item, varRef, onlineVarRef, displayMode, para, _onlineState,stGuid);
            watchBox.CstMonitoringColorItems = _monitoringColorItems;

            watchBox.ReachedOnly = bReachedOnly;

            // Indexer assignment replaces any box already stored for the same item or reference.
            _elementToWatchBox[item] = watchBox;
            _onlineVarRefToWatchBox[onlineVarRef] = watchBox;

            // Starts suspended; monitoring resumes only when SetMonitoringArea finds the item
            // inside the shown area.
            onlineVarRef.SuspendMonitoring();
            onlineVarRef.Changed += _handler;

            return watchBox;
        }

        /// <summary>
        /// With flow control on and the ignore flag set, this returns null at once, before the
        /// fallback below. Otherwise it tries the flow reference or the instance path reference,
        /// then falls back to an application-level lookup of the same expression. A reference still
        /// flagged Initializing is discarded at either step, and exceptions count as "not found".
        /// </summary>
        private IVarRef CreateWatchSubBoxGetVarRef(ICFCItem item, string stExpression, bool bIgnoreFlowControl)
        {
            IVarRef varRef = null;
            try
            {
                if (_bFlowControlEnabled && bIgnoreFlowControl == true)
                {
                    return null;
                }

                if (_bFlowControlEnabled)
                {
                    varRef = this.CreateWatchSubBoxGetFlowVarRef(item, stExpression);
                }
                else
                {
                    varRef = APEnvironment.LanguageModelMgr.GetVarReference(stExpression, _onlineState.InstancePath);
                }

                if (varRef != null && varRef.GetFlag(VarRefFlag.Initializing))
                {
                    varRef = null;
                }

            }
            catch { }


            if (varRef == null)
            {
                try
                {
                    varRef = APEnvironment.LanguageModelMgr.GetVarReference(_onlineState.OnlineApplication, stExpression);

                    if (varRef.GetFlag(VarRefFlag.Initializing))
                    {
                        varRef = null;
                    }
                }
                catch { }
            }

            return varRef;
        }

        /// <summary>
        /// Tries the item's own id first; for an element it then tries each of its text ids in
        /// order, and the first non-null reference wins.
        /// </summary>
        private IVarRef CreateWatchSubBoxGetFlowVarRef(ICFCItem item, string stExpression)
        {
            IVarRef varRef = null;
            varRef = APEnvironment.LanguageModelMgr.GetFlowVarReference(stExpression, _onlineState.InstancePath, item.Id);
            if ((null == varRef) && (item is ICFCElement))
            {
                foreach (ICFCText text in ((ICFCElement)item).Texts)
                {
                    varRef = APEnvironment.LanguageModelMgr.GetFlowVarReference(stExpression, _onlineState.InstancePath, text.Id);
                    if (null != varRef)
                    {
                        break;
                    }
                }
            }

            return varRef;
        }

        /// <summary>
        /// Refuses references flagged Byte unless their watch type is a pointer. It also refuses a
        /// BOOL watch on a connected pin text unless the forced value cache holds that text's id.
        /// Everything else is allowed.
        /// </summary>
        private bool CreateWatchBoxSubCheckMonitoringAllowed(IVarRef varRef, ICFCItem item, bool bConnected)
        {
            bool bAllow = true;

            if (varRef.GetFlag(VarRefFlag.Byte))
            {
                if (varRef.WatchExpression.Type.Class != TypeClass.Pointer)
                {
                    return false;
                }
            }

            if (item is ICFCText
                && varRef.WatchExpression.Type.Class == TypeClass.Bool
                && bConnected
               )
            {
                if (!_adapter.ForcedValueCache.Values.Contains(item.Id))
                {
                    return false;
                }
            }

            return bAllow;
        }
        #endregion
        #region SetMonitoringArea
        /// <summary>
        /// The rectangle is in grid units, as the cell bounds are converted with PixelToGrid before
        /// comparing. Elements count as visible when their model bounds or their cell bounds touch
        /// it. A pin text counts when its owner's position plus the text cell's offset, with the
        /// text's own size, touches it. Boxes leaving the area are suspended and boxes entering it
        /// are resumed; boxes already visible are left alone.
        /// </summary>
        public void SetMonitoringArea(Rectangle rect)
        {
            _newVisibleElements.Clear();

            foreach (ICFCItem item in _elementToWatchBox.Keys)
            {
                if (item is ICFCElement)
                {
                    if (item.Bounds.IntersectsWith(rect))
                    {
                        _newVisibleElements.Add(item);
                        continue;
                    }
                }

                // Reached only when the model bounds missed, so the cell bounds give a second
                // chance.
                if (item is ICFCElement)
                {
                    GfxCell cell = _adapter.GetCellForItem(item.Id);

                    if (cell != null)
                    {
                        Rectangle elementRect = _adapter.PixelToGrid(cell.Bounds);
                        if (elementRect.IntersectsWith(rect))
                        {
                            _newVisibleElements.Add(item);
                        }
                    }
                }
                else if (item is ICFCText && item.OwningList.Owner != null && item.OwningList.Owner is ICFCElement)
                {
                    GfxCell cell = _adapter.GetCellForItem(item.Id);
                    if (cell != null)
                    {
                        // The text cell's location is treated as an offset from the owning
                        // element's grid position; for example, an owner at (10,5) with a cell
                        // offset of (2,1) places the text at (12,6).
                        Rectangle textPos = new Rectangle(((ICFCItem)(ICFCElement)item.OwningList.Owner).Bounds.X + _adapter.PixelToGrid(cell.Bounds.Location).X,
                                                          ((ICFCItem)(ICFCElement)item.OwningList.Owner).Bounds.Y + _adapter.PixelToGrid(cell.Bounds.Location).Y,
                                                          item.Bounds.Width,
                                                          item.Bounds.Height);

                        if (textPos.IntersectsWith(rect))
                        {
                            _newVisibleElements.Add(item);
                        }
                    }
                }
            }

            // Items that left the area stop monitoring.
            foreach (ICFCItem item in _visibleElements)
            {
                if (!_newVisibleElements.Contains(item))
                {
                    WatchBox watchBox;
                    _elementToWatchBox.TryGetValue(item, out watchBox);
                    if (watchBox != null)
                    {
                        watchBox.OnlineVarRef.SuspendMonitoring();
                    }
                }
            }

            // Items that entered the area resume monitoring; resuming happens only on this
            // transition.
            foreach (ICFCItem item in _newVisibleElements)
            {
                if (!_visibleElements.Contains(item))
                {
                    WatchBox watchBox;
                    _elementToWatchBox.TryGetValue(item, out watchBox);
                    if (watchBox != null)
                    {
                        watchBox.OnlineVarRef.ResumeMonitoring();
                    }
                }
            }

            _visibleElements.Clear();
            foreach (ICFCItem item in _newVisibleElements)
            {
                _visibleElements.Add(item);
            }
        }
        #endregion

        #region GetWatchBox
        /// <summary>
        /// Looks in the full map, so it also returns boxes outside the monitoring area; it returns
        /// null when the item has none.
        /// </summary>
        public WatchBox GetWatchBox(ICFCItem item)
        {
            WatchBox watchBox;
            _elementToWatchBox.TryGetValue(item, out watchBox);

            return watchBox;
        }

        /// <summary>
        /// Only visible items' boxes are included, in a new list each call, so callers may change
        /// the maps while iterating the result.
        /// </summary>
        public IEnumerable<WatchBox> GetWatchBoxes()
        {
            LList<WatchBox> watchBoxes = new LList<WatchBox>();
            foreach (ICFCItem item in _visibleElements)
            {
                WatchBox watchBox;
                _elementToWatchBox.TryGetValue(item, out watchBox);
                if (watchBox != null)
                {
                    watchBoxes.Add(watchBox);
                }
            }
            return watchBoxes;
        }

        /// <summary>
        /// Returns null when the item has no box.
        /// </summary>
        internal IOnlineVarRef GetOnlineVarRef(ICFCItem item)
        {
            WatchBox watchBox;
            if (_elementToWatchBox.TryGetValue(item, out watchBox))
            {
                return watchBox.OnlineVarRef;
            }

            return null;
        }

        /// <summary>
        /// Same two-step lookup as CreateWatchSubBoxGetVarRef but without the flow-control branch:
        /// instance path first, then application. It returns null when both fail or yield a
        /// reference still flagged Initializing.
        /// </summary>
        internal IVarRef GetVarRef(string stExpression)
        {
            IVarRef varRef = null;

            try
            {
                varRef = APEnvironment.LanguageModelMgr.GetVarReference(stExpression, _onlineState.InstancePath);

                if (varRef.GetFlag(VarRefFlag.Initializing))
                {
                    varRef = null;
                }

            }
            catch { }


            if (varRef == null)
            {
                try
                {
                    varRef = APEnvironment.LanguageModelMgr.GetVarReference(_onlineState.OnlineApplication, stExpression);

                    if (varRef.GetFlag(VarRefFlag.Initializing))
                    {
                        varRef = null;
                    }
                }
                catch { }
            }

            return varRef;
        }

        /// <summary>
        /// Returns the first visible box that contains the point; the out flag tells whether the
        /// hit was on the box's control strip. Boxes tested before the hit have their hover flag
        /// cleared, while boxes after it keep theirs.
        /// </summary>
        internal WatchBox GetWatchBoxAt(Point pointCanvas, out bool isWatchboxControlElement)
        {
            isWatchboxControlElement = false;
            foreach (ICFCItem item in _visibleElements)
            {
                WatchBox watchBox;
                _elementToWatchBox.TryGetValue(item, out watchBox);
                if (watchBox != null && IsPointInsideWatchBox(watchBox, pointCanvas, out isWatchboxControlElement))
                {
                    return watchBox;
                }
                else
                {
                    if (watchBox != null)
                    {
                        watchBox.IsHoovered = false;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Boxes at an X or Y of zero or less are never hit, and the vertical test excludes both
        /// edges. An expanded box is hit strictly inside its width. A hovered expanded box also
        /// reports a control hit in a 12-pixel strip just beyond its right edge. For example, at X
        /// 100 with width 50, points 101 to 149 hit the body and 150 to 161 hit the control.
        /// Collapsed boxes respond only on their control strip.
        /// </summary>
        private bool IsPointInsideWatchBox(WatchBox box, Point pointPosition, out bool isWatchboxControlElement)
        {
            isWatchboxControlElement = false;

            if (box.Location.X <= 0 || box.Location.Y <= 0)
                return false;

            int iMaxWidth = box.Location.X + box.Size.Width;
            int iMaxHeight = box.Location.Y + box.Size.Height;

            if (pointPosition.Y > box.Location.Y && pointPosition.Y < iMaxHeight)
            {
                if (box.IsExpanded)
                {
                    if (pointPosition.X > box.Location.X && pointPosition.X < iMaxWidth)
                    {
                        return true;
                    }
                    else
                    {
                        if (box.IsHoovered)
                        {
                            if (pointPosition.X > (box.Location.X + 12) && pointPosition.X < (iMaxWidth + 12))
                            {
                                isWatchboxControlElement = true;
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    return CheckForWatchboxControl(box, pointPosition, out isWatchboxControlElement);
                }
            }
            return false;
        }

        /// <summary>
        /// The strip is 12 pixels at the left edge for boxes that collapse to the left, and
        /// otherwise at the right edge. For example, with X 100 and width 50, it is 101 to 111 on
        /// the left, or 139 to 149 on the right.
        /// </summary>
        private bool CheckForWatchboxControl(WatchBox box, Point pointPosition, out bool isWatchboxControlElement)
        {
            if ((box.CollapseWBtoTheLeft && (pointPosition.X > box.Location.X && pointPosition.X < box.Location.X + 12)) || (!box.CollapseWBtoTheLeft && pointPosition.X > box.Location.X + (box.Bounds.Width - 12) && pointPosition.X < box.Location.X + box.Bounds.Width))
            {
                isWatchboxControlElement = true;
                return true;
            }
            isWatchboxControlElement = false;
            return false;
        }

        #endregion

        #region event handler
        /// <summary>
        /// Ignored during a refill. Otherwise all monitored connection pins are repainted on any
        /// change. Changed is then raised with the mapped box, or, for references without a box
        /// such as connection references, with a new empty box that carries the flow-control flag
        /// and colour items.
        /// </summary>
        private void OnOnlineVarRefChanged(IOnlineVarRef onlineVarRef)
        {
            if (!_bDuringRefill)
            {
                RepaintPins();

                WatchBox watchBox;
                _onlineVarRefToWatchBox.TryGetValue(onlineVarRef, out watchBox);

                #region OnChanged
                if (watchBox != null)
                {
                    OnChanged(new InlineMonitoringEventArgs(watchBox));
                }
                else
                {
                    watchBox = new WatchBox(_bFlowControlEnabled);
                    watchBox.CstMonitoringColorItems = _monitoringColorItems;
                    OnChanged(new InlineMonitoringEventArgs(watchBox));
                }
                #endregion
            }
        }
        #endregion

        /// <summary>
        /// Removes from the stored collapsed ids those that start with this object's guid and
        /// belong to one of the current boxes, walking backwards so RemoveAt does not shift entries
        /// not yet checked. The boxes' IsExpanded flags are not touched here. The edited list is
        /// written back to the options.
        /// </summary>
        internal void ExpandAllWatches()
        {
            IList<string> storedMonitoringObjects = OptionsHelper.CollapsedMonitoringObjects;
            string hostId = _host.ObjectGuid.ToString();

            IEnumerable<string> matchingIds = _elementToWatchBox.Values.Select(i => i.WatchBoxId);

            // alle watchboxen dieses Objektes aufklappen
            for (int i = storedMonitoringObjects.Count - 1; i >= 0; i--)
            {
                var val = storedMonitoringObjects[i];
                if (val.StartsWith(hostId) && matchingIds.Contains(val))
                {
                    storedMonitoringObjects.RemoveAt(i);
                }
            }
            OptionsHelper.CollapsedMonitoringObjects = storedMonitoringObjects;
        }

        /// <summary>
        /// Collapses every box, visible or not, and adds each id to the stored options list only if
        /// it is not already there.
        /// </summary>
        internal void CollapseAllWatches()
        {
            IList<string> storedMonitoringObjects = OptionsHelper.CollapsedMonitoringObjects;

            foreach (var elem in _elementToWatchBox.Values)
            {
                elem.IsExpanded = false;

                if (!storedMonitoringObjects.Contains(elem.WatchBoxId))
                    storedMonitoringObjects.Add(elem.WatchBoxId);
            }
   
            OptionsHelper.CollapsedMonitoringObjects = storedMonitoringObjects;
        }

        /// <summary>
        /// With true, it loads the options list into the cache; with false, it writes the cache
        /// back to the options. Edits made through CacheSingleWatchBoxState reach the options only
        /// through the false call.
        /// </summary>
        internal void RefreshWatchBoxStateCache(bool initialize)
        {
            if (initialize)
            {
                this._cachedCollapedMonitoring = OptionsHelper.CollapsedMonitoringObjects;
            }
            else
            {
                                 // Übernimmt Zustand der Watchbox-Objekte in Objektoptionen
                OptionsHelper.CollapsedMonitoringObjects = this._cachedCollapedMonitoring;
            }
        }

        /// <summary>
        /// Loads the cache on first use. A collapsed box whose id is absent is added. Whenever the
        /// id is already present, it is removed, whatever the box's expanded state.
        /// </summary>
        internal void CacheSingleWatchBoxState(WatchBox watchbox)
        {
            if (this._cachedCollapedMonitoring == null)
            {
                this.RefreshWatchBoxStateCache(true);
            }

            if (!watchbox.IsExpanded && !_cachedCollapedMonitoring.Contains(watchbox.WatchBoxId))
            {
                this._cachedCollapedMonitoring.Add(watchbox.WatchBoxId);
            }
            else if (this._cachedCollapedMonitoring.Contains(watchbox.WatchBoxId))
            {
                this._cachedCollapedMonitoring.Remove(watchbox.WatchBoxId);
            }
        }
    }
}
