/*
 * Walks the connections of a CFC implementation while online and builds a list of monitoring
 * entries: an online watch on a boolean, bit or flow-control variable, or a constant boolean read
 * from a literal. DoAction finds the element that owns the connection's source pin and takes its
 * IEC expression, preferring the neutral element from InlineMonitoring when one exists. That
 * expression may be replaced by a boolean process value, and it is then resolved through GetVarRef
 * with several fallbacks. Entries accumulate in _monitoredConnections, which callers read through
 * MonitoredConnections after the visit. Nothing is collected while no instance path is set.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Visitor, der alle CFCConnections durchgeht und die IEC-Ausdrücke sammelt, die zum Setzen der Watches der LocalVar-Elements gebraucht werden
    /// </summary>
    /// <remarks>Und als Ergebnis die Liste der MonitoringConnections liefert</remarks>
    class CollectMonitoringConnectionsVisitor : AbstractCFCItemVisitor
    {
        /// <summary>
        /// Largest AddressInfo.Size a resolved variable may have and still be watched. Every
        /// watch-creating path checks Size &lt;= this value, so larger variables fall through to
        /// the next fallback.
        /// </summary>
        private const int MaximumAreaSize = 32767;

        /// <summary>
        /// Supplies the neutral element copies whose expressions are preferred over those of the
        /// displayed element.
        /// </summary>
        InlineMonitoring _monitoring;
        ICFCImplementationObject _implObj;
        IHost _host;
        /// <summary>
        /// Precompile context of the host's project and object. It is fetched once in the
        /// constructor and passed to the process-value service for each connection.
        /// </summary>
        IPreCompileContext _pcc;
        ICFCProcessValueService _processValueService;

        /// <summary>
        /// The actual monitoring connections
        /// </summary>
        private LList<ICFCMonitoringConnection> _monitoredConnections = new LList<ICFCMonitoringConnection>();

        /// <summary>
        /// All three arguments are required. They are checked in the order implObj, monitoring,
        /// host, and the first null one raises ArgumentNullException before any field is set.
        /// </summary>
        public CollectMonitoringConnectionsVisitor(InlineMonitoring monitoring, ICFCImplementationObject implObj, IHost host)
        {
            if (implObj == null)
                throw new ArgumentNullException("implObj");

            if (monitoring == null)
                throw new ArgumentNullException("monitoring");

            if (host == null)
                throw new ArgumentNullException("host");

            _monitoring = monitoring;
            _implObj = implObj;
            _host = host;
            _pcc = Common.GetPrecompileContext(_host.ProjectHandle, _host.ObjectGuid);
            _processValueService = APEnvironment.CFCProcessValueService;
        }

        /// <summary>
        /// Returns the MonitoringConnections list
        /// </summary>
        public LList<ICFCMonitoringConnection> MonitoredConnections
        {
            // Returns the field itself, not a copy. Entries are appended in the order connections
            // are handled, and connections that resolve to nothing add no entry.
            get { return _monitoredConnections; }
        }

        /// <summary>
        /// Returns the IVarRef that would be created by this IEC expression
        /// </summary>
        /// <param name="stExpression">The IEC expression</param>
        /// <returns>The IVarRef</returns>
        private IVarRef GetVarRef(string stExpression, long lPosition)
        {
            if (stExpression == null)
                return null;

            IVarRef varRef = null;
            try
            {
                IOnlineApplication12 onlineAppl;
                onlineAppl = APEnvironment.OnlineMgr.GetApplication(_host.OnlineState.OnlineApplication) as IOnlineApplication12;
                // lPosition only matters for flow-control references. Callers pass element, text
                // or pin ids here to try different positions for the same expression.
                if(onlineAppl != null && onlineAppl.FlowControlEnabled)
                    varRef =  APEnvironment.LanguageModelMgr.GetFlowVarReference(stExpression, _host.OnlineState.InstancePath, lPosition);
                else
                    varRef = APEnvironment.LanguageModelMgr.GetVarReference(stExpression, _host.OnlineState.InstancePath);
                if (varRef != null && varRef.GetFlag(VarRefFlag.IsSystemVariable))
                    // ELREVIAControl V3 global variable are to be addressed as "global" not "ProjectBaseName.global"
                    varRef = null;
            }
            catch
            {
            }

            // A first-stage hit is returned directly. The second stage runs only when the first
            // gave null, threw, or found a system variable.
            if (varRef != null)
                return varRef;


            try
            {
                varRef = APEnvironment.LanguageModelMgr.GetVarReference(_host.OnlineState.OnlineApplication, stExpression);
                if (varRef != null && varRef.GetFlag(VarRefFlag.IsSystemVariable))
                    // ELREVIAControl V3 global variable are to be addressed as "global" not "ProjectBaseName.global"
                    varRef = null;
            }
            catch
            {
            }
            return varRef;
        }

        /// <summary>
        /// Fills all variable expressions of the local variables into the MonitoringConnection
        /// </summary>
        /// <param name="item">The connection item to handle</param>
        protected override void DoAction(ICFCConnection item)
        {
            IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(_host.OnlineState.OnlineApplication);

            // Without an instance path no expression can be resolved, so the connection is skipped
            // and gets no entry.
            if (string.IsNullOrEmpty(_host.OnlineState.InstancePath))
                return;

            // The input actually belonging to the current output connection
            ICFCPin inputPin = _implObj.Find(item.SourcePinId) as ICFCPin;
            // The output actually belonging to the current output connection
            ICFCPin outputPin = _implObj.Find(item.DestinationPinId) as ICFCPin;


            // Only pins owned by an element are handled, and the type of the source pin's element
            // picks the branch. Input and output elements use expression 0. Other elements use the
            // expression at the source pin's index among their outputs.
            if (inputPin != null && inputPin.OwningList != null && inputPin.OwningList.Owner != null && inputPin.OwningList.Owner is ICFCElement)
            {
                ICFCElement element = (ICFCElement)inputPin.OwningList.Owner;
                Guid elemGuid = TypeGuidAttribute.FromObject(element).Guid;
                // Ein- oder Ausgang
                if (elemGuid == APEnvironment.CFCInputElementTypeGuid || elemGuid == APEnvironment.CFCOutputElementTypeGuid)
                {
                    try
                    {
                        // When InlineMonitoring holds a neutral element for this id, its
                        // expression is used instead of the displayed element's.
                        ICFCElement inputElementClone = _monitoring.GetNeutralElement(element.Id);
                        string stExpression = inputElementClone != null ? inputElementClone.GetExpression(0) : element.GetExpression(0);

                        string processValueReplacement;
                        // If the connection carries a boolean process value, its replacement
                        // expression wins. A negated source pin wraps it, so replacement A becomes
                        // NOT(A).
                        if (_processValueService.HasBooleanProcessValue(_implObj, item, _pcc, out processValueReplacement))
                        {
                            if (item.SourcePin.Negated)
                            {
                                processValueReplacement = "NOT(" + processValueReplacement + ")";
                            }

                            if (processValueReplacement != null)
                            {
                                stExpression = processValueReplacement.ToString();
                            }
                        }

                        IVarRef varRef = GetVarRef(stExpression, element.Id);

                        IOnlineVarRef watch = null;
                        // A watch is made only for a resolved reference with address info, a Size
                        // of at most 32767, and either a flow-control reference or a Bool watch
                        // type. Otherwise watch stays null and the fallbacks run.
                        if (varRef != null && varRef.AddressInfo != null && varRef.AddressInfo.Size <= MaximumAreaSize)
                        {
                            if (varRef is IFlowVarRef || varRef.WatchExpression.Type.Class == TypeClass.Bool)
                            {
                                watch = CreateWatchAndAdd(item, varRef);
                            }
                        }

                        // Fallback: the element's first text is resolved, with the text id as flow
                        // position, then checked again for Bool and finally for Bit types.
                        if (watch == null)
                        {
                            // Das war wohl nichts, die Variable ist evtl. global
                            System.Diagnostics.Debug.Assert(element.Texts != null && element.Texts.Count > 0);
                            ICFCText text = element.Texts[0] as ICFCText;

                            System.Diagnostics.Debug.Assert(text != null);

                            varRef = GetVarRef(text.Text, text.Id);
                            
                            if (varRef != null && varRef.AddressInfo != null && varRef.AddressInfo.Size <= MaximumAreaSize)
                            {
                                if (varRef is IFlowVarRef || varRef.WatchExpression.Type.Class == TypeClass.Bool)
                                {
                                    watch = CreateWatchAndAdd(item, varRef);
                                }
                            }
                            // if Variable is of type BIT store the value(IFlowVarRef has not ValueClass of type BIT)
                            watch = TryCreateWatchForBitTypes(item, varRef, watch);

                            // Last resort: the text is treated as a literal, which may add a
                            // constant entry instead of a watch.
                            if (watch == null)
                            {
                                HandleBooleanLiteral(item, text.Text, inputPin);
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // catch the case where the expression doesn't resolve to a valid variable
                    }
                }
                // Variable
                else if (inputPin.Direction == PinDirection.Output)
                {
                    // Index of the source pin among the element's outputs. It is used as the
                    // expression index and, for boxes, to locate the output's text.
                    int position = element.Outputs.IndexOf(inputPin);
                    try
                    {
                        ICFCElement neutralInputElement = _monitoring.GetNeutralElement(element.Id);

                        string stExpression = neutralInputElement != null ? neutralInputElement.GetExpression(position) : element.GetExpression(position);

                        string processValueReplacement;
                        if (_processValueService.HasBooleanProcessValue(_implObj, item, _pcc, out processValueReplacement))
                        {
                            if (item.SourcePin.Negated)
                            {
                                processValueReplacement = "NOT(" + processValueReplacement + ")";
                            }

                            if (processValueReplacement != null)
                            {
                                stExpression = processValueReplacement.ToString();
                            }
                        }

                        IVarRef varRef = GetVarRef(stExpression, element.Id);
                        // For box elements the text list holds all input texts first, so output
                        // n's text sits at n + Inputs.Count. For example, output 1 of a box with 3
                        // inputs is Texts[4], whose id is tried as flow position with the same
                        // expression.
                        if (varRef == null && elemGuid == APEnvironment.CFCBoxElementTypeGuid)
                        {
                            // beim Box-Element sind Outputs vor den Inputs, aber die #-Texts sind trotzdem in der Reihenfolge Inputs, Outputs
                            ICFCText outputText = element.Texts[position + element.Inputs.Count] as ICFCText;
                            if (outputText != null)
                            {
                                varRef = GetVarRef(stExpression, outputText.Id);
                            }
                        }

                        // If still unresolved, the destination pin id is tried as flow position.
                        if (varRef == null && outputPin != null)
                        {
                            varRef = GetVarRef(stExpression, outputPin.Id);
                        }
                        
                        IOnlineVarRef watch = null;
                        if (varRef != null && varRef.AddressInfo != null && varRef.AddressInfo.Size <= MaximumAreaSize)
                        {
                            if (varRef is IFlowVarRef || varRef.WatchExpression.Type.Class == TypeClass.Bool)
                            {
                                watch = CreateWatchAndAdd(item, varRef);
                            }
                        }

                        if (watch == null)
                        {
                            // An expression that produced no watch goes to the literal check, with
                            // the source pin supplying the negation.
                            HandleBooleanLiteral(item, stExpression, inputPin);
                        }
                    }
                    catch (Exception)
                    {
                        // catch the case where the expression doesn't resolve to a valid variable
                    }
                }
            }
        }

        /// <summary>
        /// Creates a watch for references that are flow-control or Bit-typed, under the same size
        /// limit. When this matches, a new watch is created, added and returned in place of the
        /// passed one. Otherwise the passed watch, possibly null, is returned unchanged.
        /// </summary>
        private IOnlineVarRef TryCreateWatchForBitTypes(ICFCConnection item, IVarRef varRef, IOnlineVarRef watch)
        {
            if (varRef != null && varRef.AddressInfo != null && varRef.AddressInfo.Size <= MaximumAreaSize)
            {
                if(varRef is IFlowVarRef || varRef.WatchExpression.Type.Class == TypeClass.Bit)
                {
                    watch = CreateWatchAndAdd(item, varRef);
                }
            }

            return watch;
        }

        /// <summary>
        /// Parses the text as a single operand. If the operand's string form passes bool.TryParse,
        /// a constant Bool entry without a watch is added, inverted when the pin is negated.
        /// Anything else adds nothing.
        /// </summary>
        private void HandleBooleanLiteral(ICFCConnection item, string stLiteral, ICFCPin sourcePin)
        {

            IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stLiteral, false, false, false, false);
            System.Diagnostics.Debug.Assert(scanner != null);
            IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
            System.Diagnostics.Debug.Assert(parser != null);
            IExpression exp = parser.ParseOperand();

            bool bValue;
            if ((exp != null) && (bool.TryParse(exp.ToString(), out bValue)))
            {
                if (sourcePin.Negated)
                    bValue = !bValue;

                _monitoredConnections.Add(CreateMonitoringConnection(item.Id, TypeClass.Bool, bValue));
            }
        }

        /// <summary>
        /// Returns the watch so callers can test for null. An entry is added only when CreateWatch
        /// returned a watch.
        /// </summary>
        private IOnlineVarRef CreateWatchAndAdd(ICFCConnection item, IVarRef varRef)
        {
            IOnlineVarRef watch = APEnvironment.OnlineMgr.CreateWatch(varRef);
            if (watch != null)
            {
                _monitoredConnections.Add(CreateMonitoringConnection(item.Id, watch));
            }

            return watch;
        }

        /// <summary>
        /// Builds an entry that carries a fixed value and type class instead of an online
        /// reference; used for boolean literals.
        /// </summary>
        private ICFCMonitoringConnection CreateMonitoringConnection(long connectionId, TypeClass typeclass, object value)
        {
            ICFCMonitoringConnection res = APEnvironment.CreateCFCMonitoringConnection();
            res.ConnectionId = connectionId;
            res.TypeClass = typeclass;
            res.Value = value;
            return res;
        }

        /// <summary>
        /// Builds an entry bound to an online watch. A null watch is rejected with
        /// ArgumentNullException.
        /// </summary>
        private ICFCMonitoringConnection CreateMonitoringConnection(long connectionId, IOnlineVarRef onlineVarRef)
        {
            if (onlineVarRef == null)
                throw new ArgumentNullException("onlineVarRef");

            ICFCMonitoringConnection res = APEnvironment.CreateCFCMonitoringConnection();
            res.ConnectionId = connectionId;
            res.OnlineVarRef = onlineVarRef;
            return res;
        }

        /// <summary>
        /// Nothing is done after the visit; the list is complete once every connection has been
        /// handled.
        /// </summary>
        protected override void DoActionFinal(ICFCImplementationObject item)
        {
        }
    }
}
