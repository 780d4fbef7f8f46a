/*
 * Walks the box tree of one network as a visitor and turns each node into PLCopenXML graphical
 * objects: contacts, input and output variables, coils, blocks, jumps, returns and vendor elements
 * for parallel branches. Data moves through the shared _connections list. Each visit reads it as
 * the incoming wiring and leaves behind the connection or connections that its parent or next
 * sibling uses as input. A set of boolean mode fields is saved and restored around child visits,
 * and these decide how an operand and a box input are drawn. ResetSubnetwork must run before each
 * network so that _connections starts at the left power rail and straight mode is on.
 */
using ELREVIA.PLCopenXMLCommon;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Implements the box-tree visitor for one LD object. The per-network fields are reset by
    /// ResetSubnetwork, while the negation and demux caches keep their entries across calls.
    /// </summary>
    internal class ExportVisitor : IBoxTreeVisitor4
    {
        /// <summary>
        /// During visits gets the next free local id for new elements 
        /// (local to this network).
        /// </summary>
        readonly LD _ld;

        /// <summary>
        /// Reports all issues that occur during the PLCopenXML export of the NWL-BoxTree.
        /// </summary>
        readonly IPLCopenXMLExportReporter _reporter;

        /// <summary>
        /// Stays true until the first operand, box or assignment visit clears it. VisitAssign reads
        /// its old value to decide whether its outputs get the intermediate marker.
        /// </summary>
        bool _bTopLevel;

        /// <summary>
        /// The parallel node being visited and the index of its tree currently being walked. The
        /// index is -1 while the branch input is visited. Both are saved and restored around every
        /// parallel visit, so nested branches leave the outer values intact.
        /// </summary>
        IBoxTreeParallel _ibtpCurrent;
        int _ibtpCurrentIdx;
        /// <summary>
        /// Saved before and restored after each parallel visit, so a nested branch leaves the outer
        /// value in place.
        /// </summary>
        List<Connection> _connectionsOfParallelBranch;

        /// <summary>
        /// Used for exchanging data between standard methods, needed for an 
        /// easy Branch handling.
        /// </summary>
        List<Connection> _connections;

        /// <summary>
        /// When true, a boolean operand may become a contact. ResetSubnetwork sets it to true. The
        /// second input path of VisitBox clears it for each input except the EN input, so those
        /// inputs become input variables instead.
        /// </summary>
        private bool _bStraightConnections;

        /// <summary>
        /// True for the children of wired AND and wired OR boxes. False for the inputs of ordinary
        /// boxes and for parallel trees. A boolean constant becomes a contact only when this flag
        /// or the OR-brace flag is set.
        /// </summary>
        bool _bInLadder;
        /// <summary>
        /// True only while the children of a wired OR box are visited.
        /// </summary>
        bool _bInsideOrBrace;
        /// <summary>
        /// Forces PaintAsContact to return false. VisitBox sets it for a single box input and
        /// clears it again after that input's subtree.
        /// </summary>
        bool _bPreventContact;
        /// <summary>
        /// True while a parallel branch's input and trees are visited. The previous value is
        /// restored afterwards.
        /// </summary>
        bool _bInParallelBranch;
        /// <summary>
        /// Set for every tree of a parallel branch. Within a box it is passed on only to the first
        /// input (or first series child), so only the leading element of a branch counts as joined
        /// to it.
        /// </summary>
        bool _bMayBeConnectedToParallelBranch;

        /// <summary>
        /// Maps each assignment with Negation2 to the local id of its implicit NOT block, so
        /// repeated visits of the same assignment reuse one block.
        /// </summary>
        readonly LDictionary<IBoxTreeAssign, UInt64> _negatedAssignments = new LDictionary<IBoxTreeAssign, UInt64>();

        /// <summary>
        /// Keyed by demux VarId. Holds the connections produced by visiting a demux's input, so
        /// demux nodes without an input can reuse that wiring.
        /// </summary>
        readonly Dictionary<int, List<Connection>> _demuxes = new Dictionary<int, List<Connection>>();

        /// <summary>
        /// Constructor of ExportVisitor. Sets the LD-ProgramObject.
        /// </summary>
        /// <param name="ld">The LD-ProgramObject.</param>
        /// <param name="reporter">During export possible issues will be reported to this object./></param>
        internal ExportVisitor(LD ld, IPLCopenXMLExportReporter reporter)
        {
            // Both dependencies are required. Every created object is registered through _ld, and
            // every add-data lookup passes _reporter.
            _ld = ld ?? throw new ArgumentNullException("ld");
            _reporter = reporter ?? throw new ArgumentNullException("reporter");

            // A fresh visitor starts at top level. Unlike ResetSubnetwork, the constructor does
            // not set straight mode or the power-rail connection.
            _bTopLevel = true;
        }

        /// <summary>
        /// This method generates new Connection-Items depending on the Demux-Items.
        /// </summary>
        /// <param name="ibtdm">The Demux-Item for generating new Connection-Items for the input/output list.</param>
        public void VisitDemux(IBoxTreeDemux ibtdm)
        {
            // A demux with an input evaluates it once and records the result under its VarId.
            // Later demux nodes for the same VarId take the no-input path.
            if (ibtdm.Input != null)
            {
                ibtdm.Input.Visit(this);
                _demuxes[ibtdm.VarId] = _connections;
            }
            else
            {
                // Replays the recorded connections. If no demux with this VarId was visited yet,
                // TryGetValue sets _connections to null.
                _demuxes.TryGetValue(ibtdm.VarId, out _connections);
            }
        }

        /// <summary>
        /// This method generates new Connection-Items depending on the Mux-Items.
        /// </summary>
        /// <param name="ibtm">The new Mux-Item for generating new Connection-Items for the input/output list.</param>
        public void VisitMux(IBoxTreeMux ibtm)
        {
        }

        /// <summary>
        /// This method generates an InVariable-, Contact-, InOutVariable oder OutVariable-Item
        /// depending on the Operand and the local context.
        /// </summary>
        /// <param name="ibto">The operand from which the correct PLCopenXML items will be generated.</param>
        public void VisitOperand(IBoxTreeOperand ibto)
        {
            // The id is reserved before the element kind is chosen. The created element and the
            // outgoing connection share this id.
            UInt64 id = _ld.UniqueIdGenerator.GetNextLocalId();

            _bTopLevel = false;

            // Contacts take the current _connections as input and so sit in series. Input
            // variables have no input and start a new source.
            if (PaintAsContact(ibto))
                CreateContact(ibto, id);
            else
                CreateInVariable(ibto, id);

            // Whatever was wired before is replaced by a single connection to this element, with
            // no formal parameter. The next element connects only to it.
            ReplaceConnectionsWith(id);
        }

        /// <summary>
        /// Determines if an operand should be exported as a contact.
        /// </summary>
        /// <param name="ibto">The operand.</param>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
        private bool PaintAsContact(IBoxTreeOperand ibto)
        {
            bool result = false;
            // An operand with a null or empty expression counts as a constant.
            bool isConstant = String.IsNullOrEmpty(ibto.Operand.OperandExpr);
            bool isBoolean = _ld.IsBoolean(ibto.Operand, TypeHandlingMode.Precise);

            // Worked cases with straight mode on: boolean variable gives a contact; boolean
            // constant inside a wired AND or OR child gives a contact; boolean constant elsewhere
            // gives false; non-boolean gives false. With straight mode off the result is always
            // false.
            if (_bStraightConnections)
            {
                if (isConstant && isBoolean)
                {
                    if (_bInLadder || _bInsideOrBrace)
                        result = true;
                }
                else if (isBoolean)
                {
                    result = true;
                }
            }

            // Applied last, so it overrides every case above.
            if (_bPreventContact)
                result = false;

            return result;
        }

        /// <summary>
        /// This method generates a Block-Item depending on the new Box-Item.
        /// </summary>
        /// <param name="ibtb">The new Box-Item for generating a Block-Item.</param>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
        public void VisitBox(IBoxTreeBox ibtb)
        {
            _bTopLevel = false;

            // These mode values are restored at the end so a box does not leak its child context
            // to its siblings.
            bool bLadder = _bInLadder;
            bool bOrBrace = _bInsideOrBrace;
            bool bWasMaybeConnected = _bMayBeConnectedToParallelBranch;

            var wiredAnd = _ld.IsWiredAnd(ibtb, TypeHandlingMode.Fast);
            var wiredOr = _ld.IsWiredOr(ibtb, TypeHandlingMode.Fast);
            // A snapshot of the incoming wiring. OR branches and box inputs each restart from it,
            // because a child visit overwrites _connections.
            var connectionTree = new List<Connection>(_connections);

            // Wired AND visits its children in series. _connections is not reset between children,
            // so each child takes the previous child's output as its input. Only the first child
            // inherits the parallel-branch flag.
            if (wiredAnd)
            {
                bool isFirst = true;
                foreach (var child in ibtb.InputItemList)
                {
                    _bInLadder = true;
                    _bMayBeConnectedToParallelBranch = (bWasMaybeConnected && isFirst);
                    child.Visit(this);
                    isFirst = false;
                }
            }
            else if (wiredOr)
            {
                // Wired OR gives each child the same incoming snapshot and concatenates all child
                // outputs. The element that follows connects to every OR branch end.
                _bInsideOrBrace = true;
                List<Connection> alConnections = new List<Connection>();
                foreach (var child in ibtb.InputItemList)
                {
                    _bInLadder = true;
                    _connections = connectionTree;

                    child.Visit(this);

                    alConnections.AddRange(_connections);
                }
                _connections = alConnections;
                _bInsideOrBrace = false;
            }
            else
            {
                // For an EN box, the loop below skips the first input and checks every later one.
                // If any of them is a nested box or assignment, isFBBothConstants becomes false.
                // Without EN the flag stays true.
                bool isEN = Common.GetEnByPropertyOrParam(ibtb);
                var alAllVars = new List<List<Connection>>();
                bool isFBBothConstants = true;
                if (isEN)
                {
                    bool continueLoop = true;
                    foreach (var child in ibtb.InputItemList)
                    {
                        if (continueLoop && isEN)
                        {
                            continueLoop = false;
                            continue;
                        }
                        else
                        {
                            continueLoop = false;
                            if (child is IBoxTreeBox || child is IBoxTreeAssign)
                            {
                                isFBBothConstants = false;
                                break;
                            }
                        }
                    }
                }
                // operators (ADD, SUB, ...), function calls and function block calls

                var id = _ld.UniqueIdGenerator.GetNextLocalId();

                // This path is taken in two cases: straight mode without EN, or an EN box that has
                // a nested box or assignment among its non-first inputs. Straight mode is kept for
                // every input here.
                if ((_bStraightConnections && !isEN) || !isFBBothConstants)
                {
                    bool isFirst = true;

                    foreach (var child in ibtb.InputItemList)
                    {
                        _bInLadder = false;
                        // Inside a parallel branch, only the first input counts as joined to the
                        // branch, even if this box did not inherit the flag.
                        _bMayBeConnectedToParallelBranch = ((bWasMaybeConnected || _bInParallelBranch) && isFirst);

                        _bPreventContact = (_bInParallelBranch && !_bMayBeConnectedToParallelBranch); // Prevent bath lines in FBD-Network, when inside a branch
                        _connections = connectionTree;
                        child.Visit(this);
                        // One connection list per input, in InputItemList order. CreateBlock pairs
                        // entry i with input i.
                        alAllVars.Add(_connections);
                        // Cleared right after the input, so the restriction covers only that
                        // input's subtree.
                        _bPreventContact = false;

                        isFirst = false;
                    }
                }
                else
                {
                    // This path covers EN boxes whose other inputs are all plain operands, and
                    // non-EN boxes outside straight mode. Straight mode is switched off for each
                    // input except the EN input, so those operands become input variables.
                    bool isFirst = true;
                    foreach (var child in ibtb.InputItemList)
                    {
                        _bInLadder = false;
                        _bMayBeConnectedToParallelBranch = (bWasMaybeConnected && isFirst);

                        var storedStraightMode = _bStraightConnections;

                        // it's the only input with no local identifier ==> paint as a box
                        // don't remove anything else, we still need default values e.g. for ADD, SUB etc. in LD ...
                        bool isOnlyInputWithoutIdentifier = false;
                        if (isFirst && isEN)
                        {
                            isOnlyInputWithoutIdentifier = true;
                        }

                        if (isOnlyInputWithoutIdentifier == false)
                            _bStraightConnections = false;
                        _connections = connectionTree;
                        child.Visit(this);
                        alAllVars.Add(_connections);
                        // Restored after every input, so the next input and the caller see the
                        // original mode.
                        _bStraightConnections = storedStraightMode;
                        isFirst = false;
                    }
                }
                {
                    // The block is built after its inputs are visited, because it needs their
                    // collected connections.
                    Block veBlock = CreateBlock(ibtb, id, alAllVars);
                    AddObject(veBlock);

                    // replace top-level result operand by block output variable, if it has a return value
                    if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0)
                    {
                        // create a reference to the assigned variable (the block is used locally!)
                        for (int i = 0; i < ibtb.Outputs.List.Length; ++i)
                        {
                            // A null entry marks the output without an assigned operand.
                            // CreateBlock adds one output variable per entry up to and including
                            // the first null, so index i also addresses that null's output
                            // variable. Example: outputs [x, null] connect to OutputVariables[1].
                            if (ibtb.Outputs.List[i] == null)
                            {
                                // Downstream elements then reference the block id together with
                                // that output's formal parameter name.
                                ReplaceConnectionsWith(id, ((AbstractBoxVariable)veBlock.OutputVariables[i]).FormalParameter);
                                break;
                            }
                        }
                    }
                    else if (veBlock.OutputVariables != null && veBlock.OutputVariables.Count == 1)
                    {
                        // With no output list, a single output variable (for example the default
                        // Out1 of a function) becomes the source. If there is no output variable,
                        // _connections keeps what the last input visit left.
                        ReplaceConnectionsWith(id, ((AbstractBoxVariable)veBlock.OutputVariables[0]).FormalParameter);
                    }
                }
            }
            // _bMayBeConnectedToParallelBranch and _bStraightConnections are not restored here.
            _bInLadder = bLadder;
            _bInsideOrBrace = bOrBrace;
        }

        /// <summary>
        /// Generates AssignIn-Item depending on the Assign-Item.
        /// </summary>
        /// <param name="ibta">The Assign-Item for generating a AssignIn-Item.</param>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
        public void VisitAssign(IBoxTreeAssign ibta)
        {
            // Only the assignment reached first at top level is a real network result. Assignments
            // found deeper are marked as intermediate.
            bool bWasTopLevel = _bTopLevel;
            _bTopLevel = false;

            // The right-hand side is visited first, so _connections holds its output when the
            // input point is built.
            ibta.RValue.Visit(this);

            ConnectionPointOut cpo1;
            ConnectionPointIn cpi1;

            // A Negation2 assignment is fed from the Out1 of an implicit NOT block instead of
            // directly from the right-hand side.
            if (ibta.Flags is IFlags2 flags2 && flags2.Negation2)
            {
                cpi1 = GetOrCreateImplicitNegationBox(ibta);
            }
            else
            {
                cpi1 = GetConnectionPointIn();
            }

            LDictionary<string, XmlDocument> attributes = null;
            // The marker is an XML document with an intermediate element whose content is true,
            // stored under the intermediate URI key.
            if (!bWasTopLevel)
            {
                // mark the block as internal for making it visually distinguishable from a "real" network but also not being endless (e.g. Contacts)
                attributes = new LDictionary<string, XmlDocument>();
                var content = new XmlDocument();

                content.AppendChild(content.CreateElement("intermediate"));
                content.DocumentElement.InnerXml = "true";

                attributes[LdIntermediateDocumentationUri] = content;
            }

            if (ibta.Outputs != null && ibta.Outputs.List != null)
            {
                foreach (var operand in ibta.Outputs.List)
                {
                    // Each output operand becomes its own element with a fresh id, and all of them
                    // share the input point cpi1.
                    UInt64 id = _ld.UniqueIdGenerator.GetNextLocalId();
                    var stExpression = operand.OperandExpr;

                    bool isNegation;
                    EdgeModifier edgeModifier;
                    StorageModifier storageModifier;

                    Common.GetFlags(operand.Flags, out isNegation, out edgeModifier, out storageModifier);

                    GraphicalObjectBase cbLast;
                    // Jump targets and return elements take no output point. The negation flag is
                    // carried only as a vendor attribute.
                    if (operand.Flags.Jump)
                    {
                        if (isNegation)
                        {
                            // A fresh attribute set holding only the negation marker takes the
                            // place of the intermediate marker set.
                            attributes = new LDictionary<string, XmlDocument>();
                            var content = new XmlDocument();

                            content.AppendChild(content.CreateElement("negated"));
                            content.DocumentElement.InnerXml = "true";

                            attributes[JumpNegationDocumentationUri] = content;
                        }

                        var addData = GetAddData(operand, attributes, "jump");
                        // The operand expression is used as the jump target label.
                        cbLast = new Jump(null, addData, null, id, 0, 0, null, 0, cpi1, stExpression);

                    }
                    else if (operand.Flags.Return)
                    {
                        if (isNegation)
                        {
                            attributes = new LDictionary<string, XmlDocument>();
                            var content = new XmlDocument();

                            content.AppendChild(content.CreateElement("negated"));
                            content.DocumentElement.InnerXml = "true";

                            attributes[ReturnNegationDocumentationUri] = content;
                        }

                        var addData = GetAddData(operand, attributes, "return");
                        cbLast = new Return(null, addData, null, id, 0, 0, null, 0, cpi1);
                    }
                    else
                    {
                        // Coils and output variables get an empty output point. Nothing from this
                        // visitor connects to it, because _connections is not updated here.
                        cpo1 = new ConnectionPointOut(null, null, null, null, null, false);
                        // For a demux source, each incoming connection is rebuilt to carry the
                        // output's expression as its formal parameter. The connection targets stay
                        // the same.
                        if (ibta.RValue is IBoxTreeDemux)
                        {
                            List<UInt64> ids = new List<UInt64>();
                            foreach (var c in cpi1.GetInputConnections().ToList())
                            {
                                ids.Add(c.RefLocalId);
                            }
                            cpi1 = CreateConnectionPointIn(ids, stExpression);
                        }

                        string stComment = null;
                        if (!string.IsNullOrEmpty(operand.Comment))
                        {
                            stComment = operand.Comment;
                        }

                        // Boolean targets become coils, which keep storage modifier and negation.
                        // Other targets become output variables, which also keep the edge
                        // modifier.
                        if (_ld.IsBoolean(operand, TypeHandlingMode.Precise))
                        {
                            AddData addData = GetAddData(operand, attributes, "coil");
                            cbLast = new Coil(null, addData, stComment, id, 0, 0, null, cpi1, cpo1, stExpression, storageModifier, isNegation);
                        }
                        else
                        {
                            AddData addData = GetAddData(operand, attributes, "outVariable");
                            cbLast = new OutVariable(null, addData, stComment, id, 0, 0, null, 0, cpi1, stExpression, isNegation, edgeModifier, storageModifier);
                        }
                    }


                    AddObject(cbLast);
                }
            }
        }

        /// <summary>
        /// Starts from the given attribute set, or an empty one when null. It then appends every
        /// element returned by each registered add-data provider. Providers receive the element
        /// kind, the owning object's project handle and guid, the item and the reporter.
        /// </summary>
        private AddData GetAddData(INWLItem item, LDictionary<string, XmlDocument> addData, string stElement)
        {
            AddData result;

            if (addData == null)
            {
                result = new AddData(new LDictionary<string, XmlDocument>());
            }
            else
            {
                result = new AddData(addData);
            }

            foreach (IPLCopenXMLAddDataProviderNWL provider in APEnvironment.AddDataProviders)
            {
                var ownerObject = ((IEmbeddedObject)_ld._implObj).OwnerObject;
                var elements = provider.GetAddDataObjectLDBody(stElement, ownerObject.MetaObject.ProjectHandle, ownerObject.MetaObject.ObjectGuid, item, _reporter);
                if (elements != null)
                {
                    foreach (var element in elements)
                    {
                        // HandleUnknown is written as its enum member name.
                        result.AddNewData(element.Name, Enum.GetName(typeof(HandleUnknown), element.HandleUnknown), element.Content);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a ConnectionPointIn item.
        /// </summary>
        public ConnectionPointIn GetConnectionPointIn()
        {
            return GetConnectionPointIn(_connections);
        }

        /// <summary>
        /// Gets a ConnectionPointIn item.
        /// </summary>
        public ConnectionPointIn GetConnectionPointIn(List<Connection> listConnections)
        {
            // Wraps the given list as it is. A null list passes straight to Connections.
            Connections cnns = new Connections(listConnections);

            return new ConnectionPointIn(null, cnns, null, null);
        }

        /// <summary>
        /// Creates one connection per referenced id, and all of them carry the same formal
        /// parameter.
        /// </summary>
        private ConnectionPointIn CreateConnectionPointIn(List<UInt64> refLocalIdList, string stExpression)
        {
            List<Connection> listCnns = new List<Connection>();
            foreach (UInt64 refLocalId in refLocalIdList)
            {
                Connection c = new Connection(null, null, null, refLocalId, stExpression);
                listCnns.Add(c);
            }
            var cnns = new Connections(listCnns);

            return new ConnectionPointIn(null, cnns, null, null);
        }

        private void AddObject(GraphicalObjectBase gob)
        {
            // Every object created by this visitor is handed over here, registered with the LD
            // object's id generator.
            _ld.UniqueIdGenerator.Add(gob);
        }

        /// <summary>
        /// Creates a Contact-Item depending on the Operand and the local context.
        /// </summary>
        /// <param name="ibto">The operand for converting to the PLCopenXML-Items.</param>
        /// <param name="nLocalId">The identifier for the returned Contact-Item.</param>
        private void CreateContact(IBoxTreeOperand ibto, UInt64 nLocalId)
        {
            // The contact's input is the current wiring, so it sits in series after the previous
            // element. VisitOperand then points _connections at it.
            var cpi1 = new ConnectionPointIn(null, new Connections(_connections), null, null);

            bool isNegation;
            EdgeModifier edgeModifier;
            StorageModifier storageModifier;

            Common.GetFlags(ibto.Flags, out isNegation, out edgeModifier, out storageModifier);

            AddData addData = GetAddData(ibto, null, "contact");

            string stComment = null;
            if (!string.IsNullOrEmpty(ibto.Operand.Comment))
            {
                stComment = ibto.Operand.Comment;
            }

            // Position and size are left at zero.
            Contact cbReturn = new Contact(null, addData, stComment, nLocalId, 0, 0, null, cpi1, isNegation, ibto.Operand.OperandExpr, edgeModifier, storageModifier);

            AddObject(cbReturn);
        }

        /// <summary>
        /// Creates a Block-Item depending on the Box-Item.
        /// </summary>
        /// <param name="ibtb">The Box-Item.</param>
        /// <param name="localId">The identifier for the returned Block-Item.</param>
        /// <param name="connectionsInputs">The Connections of the inputs.</param>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
        private Block CreateBlock(IBoxTreeBox ibtb, UInt64 localId, List<List<Connection>> connectionsInputs)
        {
            string stCallType;
            bool defaultOutputIsRequired;
            bool providesBodyContent = false;
            var stBodyContent = string.Empty;
            // Maps the call type to the text of the CallType attribute. Functions, methods, super
            // calls, operators and snippets require a default output. Programs, function blocks
            // and actions do not.
            switch (ibtb.CallType)
            {
                case Operator.Program:
                    stCallType = "program";
                    defaultOutputIsRequired = false;
                    break;

                case Operator.FunctionBlock:
                    stCallType = "functionblock";
                    defaultOutputIsRequired = false;
                    break;

                case Operator.Function:
                    stCallType = "function";
                    defaultOutputIsRequired = true;
                    break;

                case Operator.Action:
                    stCallType = "action";
                    defaultOutputIsRequired = false;
                    break;

                case Operator.Method:
                    stCallType = "method";
                    defaultOutputIsRequired = true;
                    break;

                case Operator.SuperMethodCall:
                    stCallType = "super";
                    defaultOutputIsRequired = true;
                    break;

                default:
                    // A box that provides an ST snippet is exported with call type execute, and
                    // its snippet text becomes body content. If the snippet or its text is null,
                    // the body is empty.
                    var snippet = ibtb as IBoxTreeBox8;
                    if (snippet != null && snippet.ProvidesSTSnippet)
                    {
                        providesBodyContent = true;
                        if (snippet.STSnippet != null && snippet.STSnippet.Snippet != null)
                        {
                            stBodyContent = snippet.STSnippet.Snippet.TextDocument.Text;
                        }

                        stCallType = "execute";
                    }
                    else
                    {
                        stCallType = CallTypeOperator;
                    }
                    defaultOutputIsRequired = true;
                    break;
            }

            List<BoxInputVariable> listInputVariables = new List<BoxInputVariable>();
            List<BoxInOutVariable> listInOutVariables = new List<BoxInOutVariable>();
            string stInputParamTypes = string.Empty;
            if (ibtb.InputItemList != null)
            {
                for (int i = 0; i < ibtb.InputItemList.Length; ++i)
                {
                    string stParamName = null;
                    if (ibtb.InputParams != null && ibtb.InputParams.Names != null && i < ibtb.InputParams.Names.Length)
                    {
                        stParamName = ibtb.InputParams.Names[i];
                    }
                    if (string.IsNullOrEmpty(stParamName))
                    {
                        // An input without a name is numbered from one. For example, the third
                        // unnamed input becomes In3.
                        stParamName = string.Format("In{0}", i + 1);
                    }

                    string stParamType = null;
                    if (ibtb.InputParams != null && ibtb.InputParams.Types != null && i < ibtb.InputParams.Types.Length)
                    {
                        stParamType = ibtb.InputParams.Types[i];
                    }

                    bool isNegation;
                    EdgeModifier inEdgeModifier;
                    StorageModifier inStorageModifier;

                    // Boxes that expose per-input flags take the flags from there. Otherwise the
                    // flags come from the input item itself.
                    var flags = ibtb as IBoxTreeBox6;
                    if (flags != null)
                        Common.GetFlags(flags.InputFlags[i], out isNegation, out inEdgeModifier, out inStorageModifier);
                    else
                        Common.GetFlags(ibtb.InputItemList[i].Flags, out isNegation, out inEdgeModifier, out inStorageModifier);

                    // Index i matches because VisitBox appends exactly one connection list per
                    // input item, in order.
                    ConnectionPointIn cpi1 = GetConnectionPointIn(connectionsInputs[i]);

                    // A parameter type containing [REF] becomes an in-out variable with an empty
                    // output point. Every other input becomes a plain input variable.
                    if (ibtb.InputParams != null && stParamType != null && stParamType.IndexOf("[REF]") >= 0)
                    {
                        ConnectionPointOut cpo1 = new ConnectionPointOut(null, string.Empty, null, null, null, false);
                        BoxInOutVariable biov = new BoxInOutVariable(null, stParamName, isNegation, inEdgeModifier, inStorageModifier, false, cpi1, cpo1);
                        listInOutVariables.Add(biov);
                    }
                    else
                    {
                        BoxInputVariable biv = new BoxInputVariable(null, stParamName, isNegation, inEdgeModifier, inStorageModifier, false, cpi1);
                        listInputVariables.Add(biv);
                    }
                    if (stParamType != null)
                    {
                        // Types are collected space-separated and trimmed when stored. Inputs
                        // without a type add nothing.
                        stInputParamTypes += stParamType + " ";
                    }
                }
            }

            List<BoxOutputVariable> listOutputVariables = new List<BoxOutputVariable>();
            if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0)
            {
                bool bDefaultOutputAdded = false;
                for (int i = 0; i < ibtb.Outputs.List.Length; ++i)
                {
                    IOperand param = ibtb.Outputs.List[i];

                    // Only the first null output becomes an output variable. Example: outputs [a,
                    // null, null] give two output variables, and the last entry is skipped.
                    if (bDefaultOutputAdded && param == null)
                        continue;

                    if (param == null)
                        bDefaultOutputAdded = true;

                    string stParamName = null;
                    if (ibtb.OutputParams != null && ibtb.OutputParams.Names != null && i < ibtb.OutputParams.Names.Length)
                    {
                        stParamName = ibtb.OutputParams.Names[i];
                    }
                    if (string.IsNullOrEmpty(stParamName))
                    {
                        stParamName = string.Format("Out{0}", ((i + 1)));
                    }

                    bool isNegation;
                    EdgeModifier edgeModifier;
                    StorageModifier storageModifier;
                    // The null default output has no operand of its own, so it takes the box's
                    // flags.
                    Common.GetFlags(param != null ? param.Flags : ibtb.Flags, out isNegation, out edgeModifier, out storageModifier);

                    // The expression is null for the default output, so its output point names no
                    // variable.
                    var stExpression = param?.OperandExpr;

                    ConnectionPointOut cpo1 = new ConnectionPointOut(null, stExpression, null, null, null, false);

                    string stComment = null;
                    if (!string.IsNullOrEmpty(param?.Comment))
                    {
                        stComment = param.Comment;
                    }

                    BoxOutputVariable bov = new BoxOutputVariable(stComment, stParamName, isNegation, edgeModifier, storageModifier, false, cpo1);
                    listOutputVariables.Add(bov);
                }
            }
            else if (defaultOutputIsRequired)
            {
                // function needs a default output "Out1"
                var bov = new BoxOutputVariable(null, "Out1", false, EdgeModifier.None, StorageModifier.None, false, null);
                // The default output has no output point. VisitBox still connects to it by the
                // formal parameter Out1.
                listOutputVariables.Add(bov);
            }

            var typeName = ibtb.BoxType;
            // Instance name and comment are taken from the instance operand when present. Function
            // and operator calls typically have none.
            var instanceName = ibtb.Instance?.OperandExpr;
            string stComment1 = null;
            if (!string.IsNullOrEmpty(ibtb.Instance?.Comment))
            {
                stComment1 = ibtb.Instance.Comment;
            }

            // Every block carries the call type, the input parameter types and, for snippets, the
            // ST body. Each is stored as an XML document keyed by its URI.
            var attributes = new LDictionary<string, XmlDocument>();
            var calltype = new XmlDocument();

            calltype.AppendChild(calltype.CreateElement(CallTypeTag));
            calltype.DocumentElement.InnerXml = stCallType;
            attributes[CallTypeDocumentationUri] = calltype;

            if (providesBodyContent)
            {
                var stContent = new XmlDocument();

                stContent.AppendChild(stContent.CreateElement(BodyContentTag));
                // InnerText escapes the content, so ST code with markup characters is stored as
                // plain text. The call type and type list use InnerXml instead.
                stContent.DocumentElement.InnerText = stBodyContent ?? string.Empty;

                attributes[BodyContentDocumentationUri] = stContent;
            }

            var inputParamTypes = new XmlDocument();

            inputParamTypes.AppendChild(inputParamTypes.CreateElement(InputParamTypeTag));
            inputParamTypes.DocumentElement.InnerXml = stInputParamTypes.Trim();
            attributes[InputParamDocumentationUri] = inputParamTypes;

            var addData = GetAddData(ibtb, attributes, "block");

            return new Block(null,
                addData,
                stComment1,
                localId, 0, 0, null, 0,
                listInputVariables,
                listInOutVariables,
                listOutputVariables,
                typeName, instanceName);
        }

        /// <summary>
        /// Resets all local fields for generation of the next network.
        /// </summary>
        internal void ResetSubnetwork()
        {
            // Clears every mode flag and turns on straight mode before the next network is walked.
            _bTopLevel = true;
            _bInLadder = false;
            _bInsideOrBrace = false;
            _bPreventContact = false;
            _bInParallelBranch = false;
            _bMayBeConnectedToParallelBranch = false;

            _bStraightConnections = true;

            // The first element of the network is wired to the reserved left power rail id.
            ReplaceConnectionsWith(Common.ReservedIdLeftPowerRail);
        }

        public void Visit(IBoxTreeParallel ibtp)
        {
            // The vendor element's id is reserved before the children are visited.
            var id = _ld.UniqueIdGenerator.GetNextLocalId();
            var bWasInLadder = _bInLadder;
            var wasInParallelBranch = _bInParallelBranch;
            _bInParallelBranch = true;
            var child = ibtp.Input;
            var parallelConnections = _connectionsOfParallelBranch;
            var parallelCurrent = _ibtpCurrent;
            var parallelCurrentIndex = _ibtpCurrentIdx;
            _ibtpCurrent = ibtp;

            List<Connection> parallelInput;

            // -1 marks that the branch input, not one of its trees, is being visited.
            _ibtpCurrentIdx = -1;
            // Construct input for the ParallelBranch-Item out of this connection
            if (child != null)
            {
                // connect ladder letter to child visit;
                _bInLadder = false;
                child.Visit(this);
                // Copied so that later changes to _connections during the tree visits do not
                // change the recorded branch input.
                parallelInput = new List<Connection>(_connections);
            }
            else
            {
                // connect ladder letter with tree input
                ReplaceConnectionsWith(Common.ReservedIdLeftPowerRail);
                parallelInput = _connections;
            }

            // Each parallel tree gets the same input and returns an output!
            int nIdx = 0;
            var alTreeOutputs = new List<List<Connection>>();
            foreach (var tree in ibtp.Trees)
            {
                _bInLadder = false;
                _bMayBeConnectedToParallelBranch = true;
                _ibtpCurrent = ibtp;
                _ibtpCurrentIdx = nIdx++;
                // Every tree starts from the same branch input. Its output list is kept in tree
                // order for the XML below.
                _connections = parallelInput;
                tree.Visit(this);
                alTreeOutputs.Add(_connections);
            }

            // Merge output connections together
            _connections = alTreeOutputs.SelectMany(c => c).ToList();

            // Restore context
            _connectionsOfParallelBranch = parallelConnections;
            _ibtpCurrent = parallelCurrent;
            _ibtpCurrentIdx = parallelCurrentIndex;
            _bInLadder = bWasInLadder;
            _bInParallelBranch = wasInParallelBranch;
            // Reset to false rather than restored, so the element that follows the branch does not
            // count as joined to it.
            _bMayBeConnectedToParallelBranch = false;

            LDictionary<string, XmlDocument> attributes = new LDictionary<string, XmlDocument>();
            XmlDocument content = new XmlDocument();

            var branch = content.CreateElement(ParallelBranchTag);
            string stMode = null;
            // Only sequential and selective modes produce a mode attribute. Any other mode leaves
            // the attribute off.
            switch (ibtp.Mode)
            {
                case OperationMode.Sequential:
                    stMode = "seq";
                    break;
                case OperationMode.Selective:
                    stMode = "sce";
                    break;
                // OperationMode.Independent is draw as a block and not as a parallel
            }
            if (stMode != null)
                branch.SetAttribute("mode", stMode);

            // The branch input's connection point is serialized without an XML declaration, so it
            // can be embedded as inner XML of the BranchInput element.
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.OmitXmlDeclaration = true;
            StringBuilder sb = new StringBuilder();
            using (XmlWriter xmlWriter = XmlWriter.Create(sb, xmlWriterSettings))
            {
                var cpi = GetConnectionPointIn(parallelInput);
                cpi.Dump(xmlWriter);
                xmlWriter.Flush();
            }
            var input = content.CreateElement(ParallelBranchInputTag);
            input.InnerXml = sb.ToString();
            branch.AppendChild(input);

            var trees = content.CreateElement(ParallelBranchTreeListTag);
            branch.AppendChild(trees);

            // One Tree element per tree, each holding that tree's output connections, in the same
            // order as the trees were visited.
            foreach (var treeOutput in alTreeOutputs)
            {
                var cpi = GetConnectionPointIn(treeOutput);
                sb = new StringBuilder();
                using (XmlWriter xmlWriter = XmlWriter.Create(sb, xmlWriterSettings))
                {
                    cpi.Dump(xmlWriter);
                    xmlWriter.Flush();
                }
                var tree = content.CreateElement(ParallelBranchTreeTag);
                tree.InnerXml = sb.ToString();
                trees.AppendChild(tree);
            }

            content.AppendChild(branch);

            attributes[ParallelBranchDocumentationUri] = content;

            var addData = GetAddData(ibtp, attributes, "vendorElement");
            // The branch becomes a vendor element without connection points. Its input and tree
            // wiring live only in the ParallelBranch attribute document.
            var ve = new VendorElement(null, addData, "ParallelBranch", id, 0, 0, null, 0, null, null, null);
            AddObject(ve);
        }

        /// <summary>
        /// This method starts the recursive visit if the parameters are set in the Terminator-Item.
        /// </summary>
        /// <param name="ibtt">The Terminator-Item.</param>
        public void Visit(IBoxTreeTerminator ibtt)
        {
            // A terminator without an input creates nothing and leaves _connections as it was.
            IBoxTree ibtStart = ibtt.Input;
            if (ibtStart != null)
            {
                ibtStart.Visit(this);
            }
        }

        private ConnectionPointIn GetOrCreateImplicitNegationBox(IBoxTreeAssign ibta)
        {
            // The first call for an assignment builds a NOT block fed from the current
            // _connections. Later calls reuse the cached id and ignore the current wiring.
            if (!_negatedAssignments.TryGetValue(ibta, out var id))
            {
                id = _ld.UniqueIdGenerator.GetNextLocalId();
                var inputIn = GetConnectionPointIn();

                var inputVariables = new LList<BoxInputVariable>();
                var input = new BoxInputVariable(null, "In0", false, EdgeModifier.None, StorageModifier.None, false, inputIn);
                inputVariables.Add(input);

                var outputVariables = new LList<BoxOutputVariable>();
                var output = new BoxOutputVariable(null, "Out1", false, EdgeModifier.None, StorageModifier.None, false, null);
                outputVariables.Add(output);

                var attributes = new LDictionary<string, XmlDocument>();

                var calltype = new XmlDocument();
                calltype.AppendChild(calltype.CreateElement(CallTypeTag));
                calltype.DocumentElement.InnerXml = CallTypeOperator;
                attributes[CallTypeDocumentationUri] = calltype;

                var notFlag = new XmlDocument();
                notFlag.AppendChild(notFlag.CreateElement(InlineNegationTag));
                notFlag.DocumentElement.InnerXml = "true";
                attributes[InlineNegationDocumentationUri] = notFlag;

                var addData = new AddData(attributes);

                var block = new Block(null, addData, null,
                    id, 0, 0, null, 0,
                    inputVariables,
                    null,
                    outputVariables,
                    "NOT", null);

                AddObject(block);
                _negatedAssignments.Add(ibta, id);
            }

            // The assignment's input references the NOT block's Out1 by local id and formal
            // parameter.
            var connection = new Connection(null, null, null, id, "Out1");

            var connections = new Connections(new LList<Connection>() { connection });
            return new ConnectionPointIn(null, connections, null, null);
        }

        private void ReplaceConnectionsWith(UInt64 id, string stFormalParameter = null)
        {
            // Discards the previous wiring entirely. Every following element connects to just this
            // id, optionally through the named formal parameter.
            var conn = new Connection(null, null, null, id, stFormalParameter);
            List<Connection> connect = new List<Connection> { conn };
            _connections = connect;
        }

        /// <summary>
        /// Creates a InVariable-Item depending on the Operand and the local context.
        /// </summary>
        /// <param name="ibto">The operand for converting to the PLCopenXML-Items.</param>
        /// <param name="nLocalId">The identifier for the returned InVariable-Item.</param>
        private void CreateInVariable(IBoxTreeOperand ibto, UInt64 nLocalId)
        {
            // An input variable is a source. It gets an output point but no input, so the current
            // _connections is not consumed here.
            ConnectionPointOut cpo = new ConnectionPointOut(null, null, null, null, null, false);

            // A null operand gives a null expression and no comment.
            var stExpression = ibto.Operand?.OperandExpr;

            string stComment = null;
            if (!string.IsNullOrEmpty(ibto.Operand?.Comment))
            {
                stComment = ibto.Operand.Comment;
            }

            bool isNegation;
            EdgeModifier edgeModifier;
            StorageModifier storageModifier;
            Common.GetFlags(ibto.Flags, out isNegation, out edgeModifier, out storageModifier);

            var addData = GetAddData(ibto, null, "inVariable");
            InVariable cbReturn = new InVariable(null, addData, stComment, nLocalId, 0, 0, null, 0, cpo, stExpression, isNegation, edgeModifier, storageModifier);

            AddObject(cbReturn);
        }

        /// <summary>
        /// The call type written for operators and for the implicit NOT block.
        /// </summary>
        private const string CallTypeOperator = "operator";

        /// <summary>
        /// The URI keys below name the vendor attribute documents in add data. The tag constants
        /// name their root elements.
        /// </summary>
        private const string LdIntermediateDocumentationUri = "http://www.3s-software.com/plcopenxml/ldintermediate";
        private const string JumpNegationDocumentationUri = "http://www.3s-software.com/plcopenxml/jump_negation";
        private const string ReturnNegationDocumentationUri = "http://www.3s-software.com/plcopenxml/return_negation";

        private const string CallTypeTag = "CallType";
        private const string CallTypeDocumentationUri = "http://www.3s-software.com/plcopenxml/fbdcalltype";

        private const string BodyContentTag = "STCode";
        private const string BodyContentDocumentationUri = "http://www.3s-software.com/plcopenxml/stcode";

        private const string InlineNegationTag = "InlineNegation";
        private const string InlineNegationDocumentationUri = "http://www.3s-software.com/plcopenxml/fbdinlinemodifier";

        private const string InputParamTypeTag = "InputParamTypes";
        private const string InputParamDocumentationUri = "http://www.3s-software.com/plcopenxml/inputparamtypes";

        private const string ParallelBranchTag = "ParallelBranch";
        private const string ParallelBranchInputTag = "BranchInput";
        private const string ParallelBranchTreeListTag = "BranchTrees";
        private const string ParallelBranchTreeTag = "Tree";
        private const string ParallelBranchDocumentationUri = "http://www.3s-software.com/plcopenxml/ldparallelbranch";
    }
}
