/*
 * Converts between PLCopen XML FBD bodies and the network list of an implementation object, in
 * both directions. For export, the constructor taking an implementation object walks each
 * network's box trees with a visitor that emits blocks, variables, jumps and returns, folding the
 * network number into every local id. For import, the XML constructor parses the body into
 * graphical objects keyed by local id. Build then maps each element to its consumers and repairs
 * fan-outs that reconverge in a block. It cuts the objects into networks starting from terminal
 * elements and reorders each network's subnetworks so branch sources precede their destinations.
 * Dump writes the held objects back out as XML.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.PLCopenXMLCommon;
using System.Diagnostics.CodeAnalysis;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
    /// <summary>
    /// Contains a collection of objects which are part of a PLCopen XML graph body.
    /// </summary>
    internal class FBD : IGraphicalLanguage
    {
        /// <summary>
        /// Lower bound from which GetNextLocalId searches for a free id. Import sets it to the
        /// largest id below NETWORK_START seen in the body; export starts at NETWORK_START and
        /// moves it to each network's combined base id.
        /// </summary>
        private ulong _nNextLocalIdCandidate;
        /// <summary>
        /// Set only by the export constructor; the export visitor reads the owner object's project
        /// handle and guid through it when asking add-data providers.
        /// </summary>
        private INWLImplementationObject _implObj;
        /// <summary>
        /// Set only by the import constructor and exposed as OwnerObject.
        /// </summary>
        private IObject _ownerObject;
        /// <summary>
        /// False until ReadAttributes finds a well-formed BoxInputFlagsSupported attribute.
        /// </summary>
        private bool _bSupportBoxFlags;
        /// <summary>
        /// Objects in the order they were added; Dump and CreateConnectionsMap walk this list,
        /// while lookups by id go through _table. AddObject and Build's replacement step keep both
        /// in step.
        /// </summary>
        private LList<GraphicalObjectBase> _objects = new LList<GraphicalObjectBase>();
        /// <summary>
        /// Local id to object; the import constructor keeps the first object with a given id and
        /// reports the rest.
        /// </summary>
        private LDictionary<ulong, GraphicalObjectBase> _table = new LDictionary<ulong, GraphicalObjectBase>();
        /// <summary>
        /// Reverse connection map: referenced local id to the ids of the objects whose input
        /// connections point at it. A consumer appears once per connection, so a block with two
        /// inputs from the same source is listed twice. Empty until CreateConnectionsMap runs.
        /// </summary>
        private LDictionary<ulong, LList<ulong>> _map = new LDictionary<ulong, LList<ulong>>();

        /// <summary>
        /// Name of the vendor element containing the FBD implementation attributes.
        /// </summary>
        public static readonly string _3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES = "http://www.3s-software.com/plcopenxml/fbd/implementationattributes";
            /// <summary>
        /// Methods for excplicit coding of FBD positions.
        /// </summary>
        private static class Position
        {
            /// <summary>
            /// Start offset for elements form network with given number.
            /// </summary>
            public static readonly ulong NETWORK_START = 10000000000uL;

            /// <summary>
            /// Creates a combined local id for an element withing the FBD body of a POU, combining the element's network number and it's own id.
            /// </summary>
            /// <param name="nNetworkNumber">Number of the network containing the element.</param>
            /// <param name="ulElementId">ID of the element within the network.</param>
            /// <returns>A unique id for an element within a FBD body.</returns>
            public static ulong GetCombinedId(int nNetworkNumber, ulong ulElementId)
            {
                // Network n owns the ids from n times NETWORK_START up to the next multiple;
                // network 3, element 7 gives 30000000007. An element id of NETWORK_START or more
                // would land in a later network, so element ids must stay below it to split back
                // correctly.
                return NETWORK_START * (ulong)nNetworkNumber + ulElementId;
            }

            /// <summary>
            /// Extracts the network number from a combined unique local id.
            /// </summary>
            /// <param name="ulCombinedId">Unique local id as created by <see cref="GetCombinedId"/>.</param>
            /// <returns>Number of the network containing the element.</returns>
            public static int GetNetworkNumber(ulong ulCombinedId)
            {
                // Integer division drops the element part: 30000000007 gives 3. Ids below
                // NETWORK_START, as written by unpacked sources, give 0.
                return (int)(ulCombinedId / NETWORK_START);
            }

            /// <summary>
            /// Extracts the element's local id from a combined unique local id.
            /// </summary>
            /// <param name="ulCombined">Unique local id as created by <see cref="GetCombinedId"/>.</param>
            /// <returns>ID of the element within the network.</returns>
            public static ulong GetLocalId(ulong ulCombined)
            {
                // The remainder keeps the element part: 30000000007 gives 7.
                return ulCombined % NETWORK_START;
            }

            /// <summary>
            /// Extract the network number and the element's local id form a combined unique local id.
            /// </summary>
            /// <param name="ulCombinedId">Unique local id as created by <see cref="GetCombinedId"/>.</param>
            /// <param name="nNetworkNumber">Number of the network containing the element.</param>
            /// <param name="ulLocalId">ID of the element within the network.</param>
            public static void SplitNetworkNumberAndLocalId(ulong ulCombinedId, out int nNetworkNumber, out ulong ulLocalId)
            {
                // Both parts come from the same id, so GetCombinedId(n, e) splits back into n and
                // e whenever e is below NETWORK_START.
                nNetworkNumber = GetNetworkNumber(ulCombinedId);
                ulLocalId = GetLocalId(ulCombinedId);
            }
        }

        /// <summary>
        /// Class to build a PLCopen XML FBD representation from the IBoxTree items of the networks.
        /// </summary>
        private class ExportVisitor : IBoxTreeVisitor2
        {
            /// <summary>
            /// Target FBD that receives every emitted object and hands out the local ids.
            /// </summary>
            private FBD _fbd;
            /// <summary>
            /// Passed on to the add-data providers; the constructor checks only fbd, so this may be
            /// null.
            /// </summary>
            private IPLCopenXMLExportReporter _reporter;
            /// <summary>
            /// Box tree node to the object emitted for it, so a consumer visited later can connect
            /// to that object's local id. An assignment with several outputs keeps only its last
            /// output object here.
            /// </summary>
            private LDictionary<IBoxTree, GraphicalObjectBase> _map = new LDictionary<IBoxTree, GraphicalObjectBase>();
            /// <summary>
            /// Demuxes that carry an input, by VarId. Demuxes without input are branch destinations
            /// and reach the source's input through this table.
            /// </summary>
            private LDictionary<int, IBoxTreeDemux> _topLevelDemuxes = new LDictionary<int, IBoxTreeDemux>();
            /// <summary>
            /// Assignment to the local id of the implicit NOT or AND block created for it, so
            /// repeated references to the same assignment reuse one block.
            /// </summary>
            private LDictionary<IBoxTreeAssign, ulong> _negatedAssignments = new LDictionary<IBoxTreeAssign, ulong>();

            internal ExportVisitor(FBD fbd, IPLCopenXMLExportReporter reporter)
            {
                if (fbd == null)
                {
                    throw new ArgumentNullException("fbd");
                }
                this._fbd = fbd;
                this._reporter = reporter;
            }

            /// <summary>
            /// See <see cref="IBoxTreeVisitor.VisitDemux"/>.
            /// </summary>
            /// <param name="ibtdm"></param>
            public void VisitDemux(IBoxTreeDemux ibtdm)
            {
                // Only a demux with an input is a branch source: its input tree is emitted first
                // and the demux is recorded afterwards, so later references to the same VarId
                // connect to that tree's output. A destination resolved before its source is
                // recorded gets an unconnected point.
                if (ibtdm.Input != null)
                {
                    ibtdm.Input.Visit(this);
                    _topLevelDemuxes[ibtdm.VarId] = ibtdm;
                }
            }

            /// <summary>
            /// See <see cref="IBoxTreeVisitor.VisitMux"/>.
            /// </summary>
            /// <param name="ibtm"></param>
            public void VisitMux(IBoxTreeMux ibtm)
            {
            }

            /// <summary>
            /// See <see cref="IBoxTreeVisitor.VisitOperand"/>.
            /// </summary>
            /// <param name="ibto"></param>
            public void VisitOperand(IBoxTreeOperand ibto)
            {
                // The id is taken before the object is added; GetNextLocalId does not reserve it,
                // so nothing else may be added in between.
                ulong ulLocalId = _fbd.GetNextLocalId();
                ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, null, null);
                string stExpression = ibto.Operand != null ? ibto.Operand.OperandExpr : null;
                bool bNegated;
                EdgeModifier edge;
                StorageModifier storage;
                Common.GetFlags(ibto.Flags, out bNegated, out edge, out storage);
                var ad = this.GetAddData(ibto, null, "inVariable");

                // Positions are zero; the operand's flags become the variable's negation, edge and
                // storage modifiers, and the expression is null when the node has no operand.
                var inVariable = new InVariable(null, ad, null, ulLocalId, 0, 0, null, 0, connectionPointOut, stExpression, bNegated, edge, storage);

                // Registering the node lets a consumer's CreateConnectionPointIn reference this
                // variable's id, with no formal parameter.
                AddObject(ibto, inVariable);
            }

            /// <summary>
            /// Expresses the assignment's negation as an operator block named NOT whose input In0
            /// is fed from the assignment's right value and whose output is Out1. The first call
            /// builds and records the block; later calls for the same assignment only return a
            /// fresh connection point to its Out1, so several consumers share one block.
            /// </summary>
            private ConnectionPointIn GetOrCreateImplicitNegationBox(IBoxTreeAssign ibta)
            {
                ulong ulLocalId;
                ConnectionPointIn connectionPointIn = null;
                if (!_negatedAssignments.TryGetValue(ibta, out ulLocalId))
                {
                    ulLocalId = _fbd.GetNextLocalId();
                    connectionPointIn = CreateConnectionPointIn(ibta.RValue);

                    // add NOT-block
                    var inputVariables = new LList<BoxInputVariable>();
                    BoxInputVariable BoxInputVariable = new BoxInputVariable(null, "In0", false, EdgeModifier.None, StorageModifier.None, false, connectionPointIn);
                    inputVariables.Add(BoxInputVariable);

                    var outputVariables = new LList<BoxOutputVariable>();
                    BoxOutputVariable boxOutputVariable = new BoxOutputVariable(null, "Out1", false, EdgeModifier.None, StorageModifier.None, false, null);
                    outputVariables.Add(boxOutputVariable);

                    var cdata = new LDictionary<string, XmlDocument>();
                    XmlDocument xmlElementCallType = new XmlDocument();
                    xmlElementCallType.AppendChild(xmlElementCallType.CreateElement("CallType"));
                    xmlElementCallType.DocumentElement.InnerXml = "operator";
                    // Call type and inline negation travel as vendor add data under these
                    // namespace keys; VisitBox writes the same call-type key for ordinary boxes.
                    cdata["http://www.3s-software.com/plcopenxml/fbdcalltype"] = xmlElementCallType;
                    XmlDocument xmlElementInlineNegation = new XmlDocument();
                    xmlElementInlineNegation.AppendChild(xmlElementInlineNegation.CreateElement("InlineNegation"));
                    xmlElementInlineNegation.DocumentElement.InnerXml = "true";
                    cdata["http://www.3s-software.com/plcopenxml/fbdinlinemodifier"] = xmlElementInlineNegation;

                    var ad = new AddData(cdata);
                    Block blockNegation = new Block(null, ad, null, ulLocalId, 0, 0, null, 0, inputVariables, null, outputVariables, "NOT", null);
                    // Added straight to the FBD rather than through the visitor's AddObject, so
                    // the node map is untouched; _negatedAssignments records the block instead.
                    _fbd.AddObject(blockNegation);
                    _negatedAssignments.Add(ibta, ulLocalId);
                }
                Connection connection = new Connection(null, null, null, ulLocalId, "Out1");
                Connections connections = new Connections(new LList<Connection>() { connection });
                return new ConnectionPointIn(null, connections, null);
            }

            /// <summary>
            /// Expresses an edge modifier on an assignment as an AND operator block: In0 carries
            /// the edge and is fed from the right value, In1 is fed from a new input variable with
            /// expression true. ANDing with TRUE leaves In0's value unchanged, so the block only
            /// applies the edge. The block has no output variables, so the returned connection
            /// names no formal parameter.
            /// </summary>
            private ConnectionPointIn GetOrCreateImplicitEdgeBox(IBoxTreeAssign ibta, EdgeModifier edge)
            {
                ulong ulLocalId;
                ConnectionPointIn connectionPointInIn0 = null;
                ConnectionPointIn connectionPointInIn1 = null;
                // Shares _negatedAssignments with the negation block; CreateConnectionPointIn
                // tests negation first, so an assignment receives at most one of the two blocks.
                if (!_negatedAssignments.TryGetValue(ibta, out ulLocalId))
                {
                    ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, null, null);

                    ulLocalId = _fbd.GetNextLocalId();
                    connectionPointInIn0 = CreateConnectionPointIn(ibta.RValue);

                    var ad = this.GetAddData(ibta, null, "inVariable");
                    var variable = new InVariable(null, ad, null, ulLocalId, 0, 0, null, 0, connectionPointOut, "true", false, EdgeModifier.None, StorageModifier.None);
                    // AddObject must run before the next GetNextLocalId call, or the AND block
                    // would get the same id as this variable. It also maps the assignment node to
                    // this variable until the assignment's outputs overwrite the entry.
                    AddObject(ibta, variable);
                    Connection trueConnection = new Connection(null, null, null, ulLocalId, null);
                    Connections trueConnections = new Connections(new LList<Connection>() { trueConnection });
                    connectionPointInIn1 = new ConnectionPointIn(null, trueConnections, null);

                    // add AND - block
                    var inputVariables = new LList<BoxInputVariable>();
                    BoxInputVariable variable0 = new BoxInputVariable(null, "In0", false, edge, StorageModifier.None, false, connectionPointInIn0);
                    inputVariables.Add(variable0);
                    BoxInputVariable variable1 = new BoxInputVariable(null, "In1", false, EdgeModifier.None, StorageModifier.None, false, connectionPointInIn1);
                    inputVariables.Add(variable1);

                    var outputVariables = new LList<BoxOutputVariable>();

                    var cdata = new LDictionary<string, XmlDocument>();
                    XmlDocument xmlElementCallType = new XmlDocument();
                    xmlElementCallType.AppendChild(xmlElementCallType.CreateElement("CallType"));
                    xmlElementCallType.DocumentElement.InnerXml = "operator";
                    cdata["http://www.3s-software.com/plcopenxml/fbdcalltype"] = xmlElementCallType;
                    XmlDocument xmlElementInlineNegation = new XmlDocument();
                    xmlElementInlineNegation.AppendChild(xmlElementInlineNegation.CreateElement("InlineNegation"));
                    xmlElementInlineNegation.DocumentElement.InnerXml = "true";
                    cdata["http://www.3s-software.com/plcopenxml/fbdinlinemodifier"] = xmlElementInlineNegation;

                    ad = new AddData(cdata);
                    // A second fresh id, now for the block; from here ulLocalId refers to the
                    // block, which is what gets recorded and returned.
                    ulLocalId = _fbd.GetNextLocalId();
                    Block blockEdge = new Block(null, ad, null, ulLocalId, 0, 0, null, 0, inputVariables, null, outputVariables, "AND", null);
                    _fbd.AddObject(blockEdge);
                    _negatedAssignments.Add(ibta, ulLocalId);
                }
                Connection connection = new Connection(null, null, null, ulLocalId, null);
                Connections connections = new Connections(new LList<Connection>() { connection });
                return new ConnectionPointIn(null, connections, null);
            }

            /// <summary>
            /// See <see cref="IBoxTreeVisitor.VisitBox"/>.
            /// </summary>
            /// <param name="ibtb"></param>
            public void VisitBox(IBoxTreeBox ibtb)
            {
                // Inputs are visited first so their objects are already in the node map when
                // CreateConnectionPointIn looks them up below.
                if (ibtb.InputItemList != null)
                {
                    foreach (IBoxTree child in ibtb.InputItemList)
                    {
                        child.Visit(this);
                    }
                }

                // The block's id is fetched here, but the block itself is added only at the end of
                // the method.
                ulong ulLocalId = _fbd.GetNextLocalId();
                var boxInfo = ibtb as IBoxTreeBox6;
                bool isExecute = false;
                string stSTCode = string.Empty;
                string callType;
                bool bHasReturnValue;
                // Maps the call kind to the call-type string written into vendor data and decides
                // whether the block has an implicit return value: functions, methods, super calls
                // and everything in the default branch do, programs, function blocks and actions
                // do not.
                switch (ibtb.CallType)
                {
                    case PELTELOR.ElreVia.Core.LanguageModel.Operator.Program:
                        callType = "program";
                        bHasReturnValue = false;
                        break;
                    case PELTELOR.ElreVia.Core.LanguageModel.Operator.FunctionBlock:
                        callType = "functionblock";
                        bHasReturnValue = false;
                        break;
                    case PELTELOR.ElreVia.Core.LanguageModel.Operator.Function:
                        callType = "function";
                        bHasReturnValue = true;
                        break;
                    case PELTELOR.ElreVia.Core.LanguageModel.Operator.Action:
                        callType = "action";
                        bHasReturnValue = false;
                        break;
                    case PELTELOR.ElreVia.Core.LanguageModel.Operator.Method:
                        callType = "method";
                        bHasReturnValue = true;
                        break;
                    case PELTELOR.ElreVia.Core.LanguageModel.Operator.SuperCall:
                        callType = "super";
                        bHasReturnValue = true;
                        break;
                    default:
                        var box8 = ibtb as IBoxTreeBox8;
                        // A box that provides an ST snippet is exported with call type execute and
                        // its snippet text is carried as STCode; any other box in the default
                        // branch is an operator.
                        if (box8 != null && box8.ProvidesSTSnippet)
                        {
                            isExecute = true;
                            if(box8.STSnippet != null && box8.STSnippet.Snippet != null)
                            {
                                stSTCode = box8.STSnippet.Snippet.TextDocument.Text;
                            }
                            callType = "execute";
                        }
                        else
                        {
                            callType = "operator";
                        }
                        bHasReturnValue = true;
                        break;
                }

                // Parameter types are gathered as space-separated lists; types BOOL and INT end up
                // as BOOL INT after trimming.
                string stParamInTypes = string.Empty, stParamOutTypes = string.Empty;
                var cdata = new LDictionary<string, XmlDocument>();
                XmlDocument xmlElementCallType = new XmlDocument();
                xmlElementCallType.AppendChild(xmlElementCallType.CreateElement("CallType"));
                xmlElementCallType.DocumentElement.InnerXml = callType;
                cdata["http://www.3s-software.com/plcopenxml/fbdcalltype"] = xmlElementCallType;

                LList<BoxInputVariable> inputVariables = new LList<BoxInputVariable>();
                LList<BoxInOutVariable> inOutVariables = new LList<BoxInOutVariable>();
                {
                    if (ibtb.InputItemList != null)
                    {
                        for (int nParm = 0; nParm < ibtb.InputItemList.Length; nParm++)
                        {
                            string stParamName = null;
                            // A name is taken only when the names array covers this index, and the
                            // type at the same index is appended then, so Types must be at least
                            // as long as Names. Unnamed inputs are numbered from one: the third
                            // input becomes In3.
                            if (ibtb.InputParams != null && ibtb.InputParams.Names != null && nParm < ibtb.InputParams.Names.Length)
                            {
                                stParamName = ibtb.InputParams.Names[nParm];
                                stParamInTypes += ibtb.InputParams.Types[nParm] + " ";
                            }
                            if (string.IsNullOrEmpty(stParamName))
                            {
                                stParamName = "In" + (nParm + 1).ToString();
                            }

                            bool bNegated;
                            EdgeModifier edge;
                            StorageModifier storage;
                            // With IBoxTreeBox6 the flags come from the box's per-input flag
                            // array, otherwise from the input item's own flags.
                            if (boxInfo != null)
                            {
                                Common.GetFlags(boxInfo.InputFlags[nParm], out bNegated, out edge, out storage);
                            }
                            else
                            {
                                Common.GetFlags(ibtb.InputItemList[nParm].Flags, out bNegated, out edge, out storage);
                            }
                            ConnectionPointIn connectionPointIn = CreateConnectionPointIn(ibtb.InputItemList[nParm]);

                            // A parameter type ending in [REF] marks an in-out parameter, exported
                            // as a BoxInOutVariable with an output point whose expression is
                            // empty; every other input becomes a plain input variable.
                            if(ibtb.InputParams != null && nParm < ibtb.InputParams.Types.Length && ibtb.InputParams.Types[nParm].EndsWith("[REF]"))
                            {
                                // inout variable
                                var connectionPointOut = new ConnectionPointOut(null, string.Empty, null, null, null);
                                var boxInOutVariable = new BoxInOutVariable(null, stParamName, bNegated, edge, storage, false, connectionPointIn, connectionPointOut);
                                inOutVariables.Add(boxInOutVariable);
                            }
                            else
                            {
                                BoxInputVariable boxInputVariable = new BoxInputVariable(null, stParamName, bNegated, edge, storage, false, connectionPointIn);
                                inputVariables.Add(boxInputVariable);
                            }
                        }
                    }

                    var outputVariables = new LList<BoxOutputVariable>();
                    // Outputs are listed when there is at least one, except that a single null
                    // slot with no output parameter names counts as none unless the call has a
                    // return value. A null slot is an output wired into another box rather than a
                    // variable; CreateConnectionPointIn later finds it by index.
                    if (ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length > 0
                        && (!(ibtb.Outputs.List.Length == 1 && ibtb.Outputs.List[0] == null && ibtb.OutputParams.Names.Length == 0) || bHasReturnValue))
                    {
                        for (int nParm = 0; nParm < ibtb.Outputs.List.Length; nParm++)
                        {
                            string stParamName = null;
                            if (ibtb.OutputParams != null && ibtb.OutputParams.Names != null && nParm < ibtb.OutputParams.Names.Length)
                            {
                                stParamName = ibtb.OutputParams.Names[nParm];
                                stParamOutTypes += ibtb.OutputParams.Types[nParm] + " ";
                            }
                            if (string.IsNullOrEmpty(stParamName))
                            {
                                stParamName = "Out" + (nParm + 1).ToString();
                            }
                            
                            // A bound output takes its operand's flags; a null slot takes the
                            // box's own flags.
                            Common.GetFlags(ibtb.Outputs.List[nParm] != null ? ibtb.Outputs.List[nParm].Flags : ibtb.Flags, out bool bNegated, out EdgeModifier edge, out StorageModifier storage);
                            string stTarget = null;
                            if (ibtb.Outputs.List[nParm] != null)
                            {
                                stTarget = ibtb.Outputs.List[nParm].OperandExpr;
                            }
                            // The target is the operand bound to this output, or null for a slot
                            // feeding another box.
                            ConnectionPointOut connectionPointOut = new ConnectionPointOut(null, stTarget, null, null, null);

                            BoxOutputVariable boxOutputVariable = new BoxOutputVariable(null, stParamName, bNegated, edge, storage, false, connectionPointOut);
                            outputVariables.Add(boxOutputVariable);
                        }
                    }
                    else if (bHasReturnValue)
                    {
                        // Without listed outputs, a call with a return value still gets one output
                        // named Out1; the box's flags apply to it only for an operator whose
                        // outputs list exists but is empty.
                        bool bNegated = false;
                        EdgeModifier edge = EdgeModifier.None;
                        StorageModifier storage = StorageModifier.None;
                        if (callType == "operator" && ibtb.Outputs != null && ibtb.Outputs.List != null && ibtb.Outputs.List.Length == 0)
                        {
                            Common.GetFlags(ibtb.Flags, out bNegated, out edge, out storage);
                        }
                        BoxOutputVariable boxOutputVariable = new BoxOutputVariable(null, "Out1", bNegated, edge, storage, false, null);
                        outputVariables.Add(boxOutputVariable);
                    }

                    string typeName = ibtb.BoxType;
                    string instanceName = ibtb.Instance != null ? ibtb.Instance.OperandExpr : null;

                    // Parameter types are set through InnerXml, while the ST code below goes
                    // through InnerText, which escapes it so snippet text containing markup
                    // characters stays plain text.
                    XmlDocument xmlElementInputParamTypes = new XmlDocument();
                    xmlElementInputParamTypes.AppendChild(xmlElementInputParamTypes.CreateElement("InputParamTypes"));
                    xmlElementInputParamTypes.DocumentElement.InnerXml = stParamInTypes.Trim();
                    cdata["http://www.3s-software.com/plcopenxml/inputparamtypes"] = xmlElementInputParamTypes;
                    XmlDocument xmlElementOutputParamTypes = new XmlDocument();
                    xmlElementOutputParamTypes.AppendChild(xmlElementOutputParamTypes.CreateElement("OutputParamTypes"));
                    xmlElementOutputParamTypes.DocumentElement.InnerXml = stParamOutTypes.Trim();
                    cdata["http://www.3s-software.com/plcopenxml/outputparamtypes"] = xmlElementOutputParamTypes;
                    if (isExecute)
                    {
                        XmlDocument xmlElementSTCode = new XmlDocument();
                        xmlElementSTCode.AppendChild(xmlElementSTCode.CreateElement("STCode"));
                        xmlElementSTCode.DocumentElement.InnerText = stSTCode == null ? string.Empty : stSTCode;
                        cdata["http://www.3s-software.com/plcopenxml/stcode"] = xmlElementSTCode;
                    }
                    // Provider data is merged last, on top of the call type, parameter type and ST
                    // code entries.
                    var ad = this.GetAddData(ibtb, cdata, "block");

                    // The type name comes from BoxType and the instance name from the instance
                    // operand, null for calls without an instance.
                    var block = new Block(null, ad, null, ulLocalId, 0.0m, 0.0m, null, 0, inputVariables, inOutVariables, outputVariables, typeName, instanceName);
                    AddObject(ibtb, block);
                }
            }

            /// <summary>
            /// See <see cref="IBoxTreeVisitor.VisitAssign"/>.
            /// </summary>
            /// <param name="ibta"></param>
            public void VisitAssign(IBoxTreeAssign ibta)
            {
                // Stays null when the assignment has no right value, so its outputs are emitted
                // unconnected.
                ConnectionPointIn connectionPointIn = null;

                if (ibta.RValue != null)
                {
                    ibta.RValue.Visit(this);
                    // The assignment itself is passed, not its right value, so its own negation or
                    // edge flags insert the implicit NOT or AND block before falling back to the
                    // right value. Every output below shares this one connection point.
                    connectionPointIn = CreateConnectionPointIn(ibta);
                }

                if (ibta.Outputs != null && ibta.Outputs.List != null)
                {
                    foreach (IOperand operand in ibta.Outputs.List)
                    {

                        ulong ulLocalId = _fbd.GetNextLocalId();
                        string stTarget = operand.OperandExpr;

                        Common.GetFlags(operand.Flags, out bool bNegated, out EdgeModifier edge, out StorageModifier storage);
                        GraphicalObjectBase gob;

                        // Each output operand becomes a jump, a return or an output variable
                        // depending on its flags, with jump tested first. Jumps and returns record
                        // only negation, as vendor add data; their edge and storage modifiers are
                        // not written.
                        if (operand.Flags.Jump)
                        {
                            var cdata = new LDictionary<string, XmlDocument>();
                            if (bNegated)
                            {
                                XmlDocument xmlElementNegation = new XmlDocument();
                                xmlElementNegation.AppendChild(xmlElementNegation.CreateElement("negated"));
                                xmlElementNegation.DocumentElement.InnerXml = "true";
                                cdata["http://www.3s-software.com/plcopenxml/jump_negation"] = xmlElementNegation;
                            }
                            var ad = this.GetAddData(ibta, cdata, "jump");

                            gob = new Jump(null, ad, null, ulLocalId, 0.0m, 0.0m, null, 0, connectionPointIn, stTarget);
                        }
                        else if (operand.Flags.Return)
                        {
                            var cdata = new LDictionary<string, XmlDocument>();
                            if (bNegated)
                            {
                                XmlDocument xmlElementNegation = new XmlDocument();
                                xmlElementNegation.AppendChild(xmlElementNegation.CreateElement("negated"));
                                xmlElementNegation.DocumentElement.InnerXml = "true";
                                cdata["http://www.3s-software.com/plcopenxml/return_negation"] = xmlElementNegation;
                            }
                            var ad = this.GetAddData(ibta, cdata, "return");

                            gob = new Return(null, ad, null, ulLocalId, 0.0m, 0.0m, null, 0, connectionPointIn);
                        }
                        else
                        {
                            var ad = this.GetAddData(ibta, null, "outVariable");

                            string comment = null;
                            // Only a non-empty operand comment is passed on to the output
                            // variable.
                            if (!string.IsNullOrEmpty(operand.Comment))
                            {
                                comment = operand.Comment;
                            }
                            gob = new OutVariable(null, ad, comment, ulLocalId, 0.0m, 0.0m, null, 0, connectionPointIn, stTarget, bNegated, edge, storage);
                        }

                        AddObject(ibta, gob);
                    }
                }
            }

            /// <summary>
            /// Starts from the given entries, or an empty set, and asks every add-data provider for
            /// extra entries for this element kind and item, in the order
            /// APEnvironment.AddDataProviders yields them. Each returned entry with content is
            /// added under its name together with the name of its HandleUnknown value. It reads the
            /// owner through _fbd._implObj, which only the export constructor sets.
            /// </summary>
            private AddData GetAddData(INWLItem item, LDictionary<string, XmlDocument> addData, string stElement)
            {
                AddData redData;
                if (addData == null)
                {
                    redData = new AddData(new LDictionary<string, XmlDocument>());
                }
                else
                {
                    redData = new AddData(addData);
                }

                foreach (var provider in APEnvironment.AddDataProviders)
                {
                    var data = provider.GetAddDataObjectFBDBody(stElement, _fbd._implObj.OwnerObject.MetaObject.ProjectHandle, _fbd._implObj.OwnerObject.MetaObject.ObjectGuid, item, _reporter);
                    if (data != null)
                    {
                        foreach (var d in data)
                        {
                            if (d.Content != null)
                            {
                                redData.AddNewData(d.Name, Enum.GetName(typeof(HandleUnknown), d.HandleUnknown), d.Content);
                            }
                        }
                    }
                }

                return redData;
            }

            private void AddObject(IBoxTree boxTree, GraphicalObjectBase gob)
            {
                // Overwrites any earlier object registered for the same node.
                _map[boxTree] = gob;
                _fbd.AddObject(gob);
            }

            /// <summary>
            /// Resolves a box tree node to an input connection point for its consumer; a null node,
            /// an unhandled node kind or a reference that cannot be resolved yields an empty,
            /// unconnected point.
            /// </summary>
            private ConnectionPointIn CreateConnectionPointIn(IBoxTree boxTree)
            {
                if (boxTree == null)
                {
                    return new ConnectionPointIn();
                }

                if (boxTree is IBoxTreeBox)
                {
                    GraphicalObjectBase gob;
                    _map.TryGetValue(boxTree, out gob);
                    if (gob == null)
                    {
                        return new ConnectionPointIn();
                    }

                    IBoxTreeBox box = (IBoxTreeBox)boxTree;
                    Block block = gob as Block;
                    // For a block built from a listed outputs array, the connection goes to the
                    // first null slot, whose output variable sits at the same index because
                    // VisitBox creates them in order. Outputs [x, null] connect to output variable
                    // 1, named Out2 when unnamed. With no null slot the method falls through to
                    // the empty point at the end.
                    if (block != null && box.Outputs != null && box.Outputs.List != null && box.Outputs.List.Length > 0)
                    {
                        for (int i = 0; i < box.Outputs.List.Length; i++)
                        {
                            if (box.Outputs.List[i] == null)
                            {
                                Connection connection = new Connection(null, null, null, block.LocalId, (block.OutputVariables[i]).FormalParameter);
                                Connections connections = new Connections(new LList<Connection>() { connection });
                                return new ConnectionPointIn(null, connections, null);
                            }
                        }
                    }
                    else if (block.OutputVariables != null && block.OutputVariables.Count == 1)
                    {
                        // Blocks without listed outputs carry the single implicit Out1 created by
                        // VisitBox.
                        Connection connection = new Connection(null, null, null, block.LocalId, (block.OutputVariables[0]).FormalParameter);
                        Connections connections = new Connections(new LList<Connection>() { connection });
                        return new ConnectionPointIn(null, connections, null);
                    }
                }
                else if (boxTree is IBoxTreeOperand)
                {
                    GraphicalObjectBase gob;
                    _map.TryGetValue(boxTree, out gob);
                    if (gob == null)
                    {
                        return new ConnectionPointIn();
                    }

                    // Input variables have one unnamed output, so the connection carries no formal
                    // parameter.
                    Connection connection = new Connection(null, null, null, gob.LocalId, null);
                    Connections connections = new Connections(new LList<Connection>() { connection });
                    return new ConnectionPointIn(null, connections, null);
                }
                else if (boxTree is IBoxTreeDemux)
                {
                    IBoxTreeDemux demux = (IBoxTreeDemux)boxTree;
                    // A branch destination connects straight to whatever feeds the source demux,
                    // resolved recursively.
                    _topLevelDemuxes.TryGetValue(demux.VarId, out IBoxTreeDemux demuxIn);
                    if (demuxIn == null)
                    {
                        return new ConnectionPointIn();
                    }

                    return CreateConnectionPointIn(demuxIn.Input);
                }
                else if (boxTree is IBoxTreeAssign)
                {
                    var assign = boxTree as IBoxTreeAssign;
                    // Only the edge modifier is taken from this call; negation is read from
                    // Negation2 below.
                    Common.GetFlags(assign.Flags as IFlags2, out bool _, out EdgeModifier edge, out _);

                    var flags2 = assign.Flags as IFlags2;
                    if (flags2 != null && flags2.Negation2)
                    {
                        return GetOrCreateImplicitNegationBox(assign);
                    }
                    else if (edge != EdgeModifier.None)
                    {
                        return GetOrCreateImplicitEdgeBox(assign, edge);
                    }

                    // Without negation or edge the assignment adds nothing of its own and the
                    // connection goes to its right value.
                    return CreateConnectionPointIn(((IBoxTreeAssign)boxTree).RValue);
                }

                return new ConnectionPointIn();
            }
        }

        /// <summary>
        /// Sorts the subnetworks of an INetwork object from left to right according to its GetSubnetworkInOutBindings-information
        /// </summary>
        private class SubnetworkSorter
        {
            INetwork _inw;
            IDictionary<int, FBD.BranchInformation> _branchInformations;
            /// <summary>
            /// _sortIndices holds, at each position, the original index of the subnetwork placed
            /// there; iWalker counts the filled positions.
            /// </summary>
            int[] _sortIndices;
            int iWalker;

            /// <summary>
            /// Construct a new SubnetworkSorter
            /// </summary>
            /// <param name="inw">Network to sort</param>
            public SubnetworkSorter(INetwork inw)
            {
                _inw = inw;
            }

            /// <summary>
            /// Construct a copy of the network to sort and places the subnetworks from left to right according to their
            /// GetSubnetworkInOutBindings-informations
            /// </summary>
            /// <returns>Sorted network</returns>
            public INetwork GetSortedNetwork()
            {
                // The clone keeps the network's own properties; its items are removed and then
                // refilled in sorted order.
                ICloneable cloneable = _inw as ICloneable;
                Debug.Assert(cloneable != null);
                INetwork sortedINetwork = cloneable.Clone() as INetwork;
                while (sortedINetwork.NetworkItemCount > 0)
                {
                    sortedINetwork.RemoveNetworkItem(0);
                }

                int cnt = _inw.NetworkItemCount;
                _sortIndices = new int[cnt];

                BranchExplorer be = new BranchExplorer(_inw);
                _branchInformations = be.Branches;

                if (_branchInformations != null)
                {
                    iWalker = 0;

                    // The walk starts at the subnetwork that no branch targets, so sources come
                    // before their branches. Subnetworks the walk does not reach follow in their
                    // original order.
                    BranchInformation mainbranch = this.GetBranchBySource(be.InitialSubnetwork);

                    // With four items, where item 0 sources branch 5 with destinations 2 and 3 and
                    // item 1 is unrelated, the walk adds 0, 2, 3 and the fill-up loop adds 1,
                    // giving 0, 2, 3, 1. If the initial subnetwork is -1 or sources no branch, the
                    // original order is kept.
                    if (mainbranch != null)
                    {
                        _sortIndices[iWalker++] = be.InitialSubnetwork;
                        ProcessBranch(mainbranch);
                    }

                    for (int i = 0; i < cnt && iWalker < cnt; ++i)
                    {
                        // The search covers only the filled prefix, since unfilled entries hold
                        // zero and would otherwise make index 0 look placed.
                        if (Array.IndexOf(_sortIndices, i, 0, iWalker) < 0)
                        {
                            _sortIndices[iWalker++] = i;
                        }
                    }

                    // Every subnetwork now has its place in the sort order.
                    for (int i = 0; i < cnt; ++i)
                    {
                        int iIndex = _sortIndices[i];
                        IBoxTree current = _inw.GetTree(iIndex);
                        sortedINetwork.AppendTree(current);
                    }
                }

                return sortedINetwork;
            }

            /// <summary>
            /// Processes a branch depth first
            /// </summary>
            /// <param name="branchInformation">Branch to process</param>
            private void ProcessBranch(BranchInformation branchInformation)
            {
                // Destinations are placed in the order BranchExplorer found them, each directly
                // followed by the subtree of any branch it sources.
                foreach (int iSubnetwork in branchInformation.Destinations)
                {
                    _sortIndices[iWalker++] = iSubnetwork;

                    BranchInformation newBranch = GetBranchBySource(iSubnetwork);

                    if (newBranch != null)
                    {
                        ProcessBranch(newBranch);
                    }
                }
            }

            /// <summary>
            /// Searches branch information for a branch for the selected subnetwork number
            /// </summary>
            /// <param name="iSourceSubnetwork">subnetwork number</param>
            /// <returns>BranchInformation-object</returns>
            private BranchInformation GetBranchBySource(int iSourceSubnetwork)
            {
                // Linear search returning the first branch whose source matches, or null.
                foreach (BranchInformation bi in _branchInformations.Values)
                {
                    if (bi.Source == iSourceSubnetwork)
                    {
                        return bi;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Class to analyze and make corrections to violations of the plc open FBD-Restrictions.
        /// Input variables connected to multiple blocks are duplicated, so that each of these blocks gets its own input variable.
        /// </summary>
        private class ExternalTopology
        {
            private readonly FBD _fbd;

            /// <summary>
            /// Ids for duplicated variables are counted up from the first free id at construction,
            /// without consulting the FBD's table again.
            /// </summary>
            private ulong _nNextLocalId;

            /// <summary>
            /// Replacement blocks and duplicated variables; Build adds them after removing
            /// ElementsToRemove.
            /// </summary>
            public LList<GraphicalObjectBase> NewElements { get; }

            public LList<GraphicalObjectBase> ElementsToRemove { get; }

            /// <summary>
            /// Texts describing each change, which Build reports as warnings.
            /// </summary>
            public LList<string> Messages { get; }

            public ExternalTopology(FBD fbd)
            {
                _fbd = fbd;
                _nNextLocalId = _fbd.GetNextLocalId();
                NewElements = new LList<GraphicalObjectBase>();
                ElementsToRemove = new LList<GraphicalObjectBase>();
                Messages = new LList<string>();
            }
            /// <summary>
            /// Returns the sources whose fan-out reconverges in a block. For each id with more than
            /// one consumer, every consumer and everything reachable downstream is collected, and
            /// the source is reported when an id repeated in that collection belongs to a Block.
            /// Variable 1 feeding blocks 2 and 3, both feeding block 4, collects 2, 4, 3, 4; 4
            /// repeats and is a block, so 1 is returned.
            /// </summary>
            internal LList<ulong> FindInvalidConnections()
            {
                var result = new LList<ulong>();
                var chains = new LDictionary<ulong, LList<ulong>>();

                foreach(var mapItem in _fbd.Map)
                {
                    if(mapItem.Value.Count > 1)
                    {
                        LList<ulong> chain = new LList<ulong>();
                        chains.Add(mapItem.Key, chain);
                        foreach (var id in mapItem.Value)
                        {
                            chain.Add(id);
                            // Follows each consumer downstream and records every element reached.
                            // The same id appearing twice in the chain means two paths reconverge.
                            // A path that returns to an element already on it stops there and
                            // does not record that element again.
                            BuildChain(id, chain);
                        }
                    }
                }

                foreach(var chain in chains)
                {

                    // Repeated ids are examined in order of first appearance and the search stops
                    // at the first block, so each source is reported at most once.
                    foreach(var id in chain.Value
                        .GroupBy(x => x)
                        .Where(g => g.Count() > 1)
                        .Select(y => y.Key)
                        .ToLList())
                    {
                        if(_fbd[id] is Block)
                        {
                            result.Add(chain.Key);
                            break;
                        }
                    }
                }
                return result;
            }

            internal void BuildChain(ulong element, LList<ulong> chain)
            {
                // Seeds the path with the starting element so a cycle back to it is cut off.
                BuildChain(element, chain, new HashSet<ulong> { element });
            }

            private void BuildChain(ulong element, LList<ulong> chain, HashSet<ulong> path)
            {
                if (_fbd.Map.TryGetValue(element, out LList<ulong> vals))
                {
                    foreach (var val in vals)
                    {
                        // Removing the element after the recursive call limits the set to the
                        // current path, so an element reached again over a different path is
                        // recorded again, which is what FindInvalidConnections counts.
                        if (path.Add(val))
                        {
                            chain.Add(val);
                            BuildChain(val, chain, path);
                            path.Remove(val);
                        }
                    }
                }
            }

            /// <summary>
            /// Handles only invalid sources that are input variables: the first consumer keeps the
            /// original, and each further consumer gets a copy with a new id. When that consumer is
            /// a block, it is scheduled for removal and replaced by a copy wired to the duplicate.
            /// Variable 10 consumed by blocks 20 and 30 leaves 20 as it is and rebuilds 30 to read
            /// from the new variable.
            /// </summary>
            public void Analyze()
            {
                foreach (var invalidConnection in FindInvalidConnections())
                {
                    if (_fbd[invalidConnection] is InVariable variable)
                    {
                        var usages = _fbd.Map[invalidConnection];
                        bool first = true;
                        foreach (var usage in usages)
                        {
                            if (first)
                            {
                                first = false;
                                continue;
                            }
                            var newId = GetNextLocalId();
                            // The copy takes position, add data, output point, expression and
                            // modifiers from the original, but no comment.
                            var newInVar = new InVariable(variable.Position, variable.AddData, null, newId, 0, 0, null, 0, variable.ConnectionPointOut, variable.Expression, variable.Negated, variable.Edge, variable.Storage);
                            NewElements.Add(newInVar);
                            Messages.Add(string.Format(Strings.PLCopenXMLInputVarialbeDuplicated, variable.Expression ?? string.Empty, variable.LocalId));
                            if (_fbd._table[usage] is Block block)
                            {
                                ElementsToRemove.Add(block);
                                NewElements.Add(CreatBlockWithReplacedInputConnection(block, invalidConnection, newId));
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Copies each input with its name and modifiers, redirecting every connection that
            /// pointed at the duplicated source to newId and keeping the other connections with
            /// their formal parameters. The rebuilt block keeps the original local id, add data,
            /// output variables, type and instance names, with its position reset to zero.
            /// </summary>
            private Block CreatBlockWithReplacedInputConnection(Block originalBlock, ulong invalidConnection, ulong newId)
            {
                var newInputVariables = new LList<BoxInputVariable>();

                foreach (var input in originalBlock.InputVariables)
                {
                    var connections = new LList<Connection>();
                    foreach (var connection in input.ConnectionPointIn.GetInputConnections())
                    {
                        var target = connection.RefLocalId == invalidConnection ? newId : connection.RefLocalId;
                        var newConnection = new Connection(null, null, null, target, connection.FormalParameter);
                        connections.Add(newConnection);
                    }

                    var newPoint = new ConnectionPointIn(null, new Connections(connections), null);
                    var newInput = new BoxInputVariable(null, input.FormalParameter, input.Negated, input.Edge, input.Storage, false, newPoint);

                    newInputVariables.Add(newInput);
                }

                Messages.Add(string.Format(Strings.PLCopenXMLBlockModified, originalBlock.TypeName, originalBlock.LocalId));
                return new Block(null, originalBlock.AddData, null, originalBlock.LocalId, 0, 0, null, 0, newInputVariables, null, originalBlock.OutputVariables, originalBlock.TypeName, originalBlock.InstanceName);
            }

            private ulong GetNextLocalId()
            {
                // Post-increment: returns the current value and advances it for the next call.
                return _nNextLocalId++;
            }
        }

        /// <summary>
        /// Parses the child elements of a PLCopen FBD body into graphical objects. Non-element
        /// nodes are skipped and unknown element names are reported as errors without stopping the
        /// import.
        /// </summary>
        internal FBD(System.Xml.XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            if (owningObject == null)
            {
                throw new ArgumentNullException("owningObject");
            }

            // Recorded for Build, which runs the topology correction only for bodies that are not
            // Elrevia-based.
            this.ElreviaBased = Common.ElreviaBasedOrigin(element);
            _nNextLocalIdCandidate = 0ul;
            _ownerObject = owningObject;

            foreach (XmlNode nd in element)
            {
                if (nd.NodeType == XmlNodeType.Element)
                {
                    GraphicalObjectBase gob = null;

                    switch (nd.Name)
                    {
                        case "comment":
                            gob = new Comment((XmlElement)nd, reporter, false);
                            break;
                        case "error":
                            gob = new Error((XmlElement)nd, reporter, false);
                            break;
                        case "connector":
                            gob = new Connector((XmlElement)nd, reporter, false);
                            break;
                        case "continuation":
                            gob = new Continuation((XmlElement)nd, reporter, false);
                            break;
                        case "actionBlock":
                            gob = new ActionBlock((XmlElement)nd, reporter, false);
                            break;
                        case "vendorElement":
                            gob = new VendorElement((XmlElement)nd, reporter, false);
                            break;
                        case "block":
                            gob = new Block((XmlElement)nd, reporter, false);
                            break;
                        case "inVariable":
                            gob = new InVariable((XmlElement)nd, reporter, false);
                            break;
                        case "outVariable":
                            gob = new OutVariable((XmlElement)nd, reporter, false);
                            break;
                        case "inOutVariable":
                            gob = new InOutVariable((XmlElement)nd, reporter, false);
                            break;
                        case "label":
                            gob = new Label((XmlElement)nd, reporter, false);
                            break;
                        case "jump":
                            gob = new Jump((XmlElement)nd, reporter, false);
                            break;
                        case "return":
                            gob = new Return((XmlElement)nd, reporter, false);
                            break;
                        default:
                            reporter.ReportError(string.Format(Strings.ImportError_UnknownFBDElement, nd.Name));
                            break;
                    }

                    if (gob != null)
                    {
                        // The first object with a given local id is kept; later ones are reported
                        // and dropped, so _objects and _table hold the same objects.
                        if (!_table.ContainsKey(gob.LocalId))
                        {
                            _objects.Add(gob);
                            _table[gob.LocalId] = gob;
                            // Tracks the largest unpacked id as the start for new ids. Ids 3, 7
                            // and 10000000005 leave 7, and GetNextLocalId then returns 8.
                            if (gob.LocalId < Position.NETWORK_START && gob.LocalId > this._nNextLocalIdCandidate)
                            {
                                this._nNextLocalIdCandidate = gob.LocalId;
                            }
                        }
                        else
                        {
                            reporter.ReportError(string.Format(Strings.ImportError_LocalIdNotUnique, gob.LocalId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the FBD body from the implementation object's networks, numbering each network's
        /// elements in that network's own id range.
        /// </summary>
        internal FBD(INWLImplementationObject implObj, IPLCopenXMLExportReporter reporter)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }

            this._implObj = implObj;

            _nNextLocalIdCandidate = Position.NETWORK_START;
            ExportVisitor visitor = new ExportVisitor(this, reporter);
            int nNetworkNumber = 1;

            if (implObj.NetworkList != null)
            {
                var extAttributesData = new LDictionary<string, XmlDocument>();
                var fbdAttributes = new FBDImplementationAttributes();
                fbdAttributes.AddFBDAttribute("BoxInputFlagsSupported", "true");
                extAttributesData[_3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES] = fbdAttributes.Document;
                AddData ad = GetAddData(_3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES, extAttributesData,
                        "vendorElement", _implObj.OwnerObject.MetaObject.ProjectHandle, _implObj.OwnerObject.MetaObject.ObjectGuid, reporter);
                // The attributes element is created first and takes id NETWORK_START, which is
                // also network 1's base id, so network 1's own elements start one higher.
                VendorElement fbdAttributesElement = new VendorElement(null, ad, "FBD Implementation Attributes", this.GetNextLocalId());
                AddObject(fbdAttributesElement);

                foreach (var network in implObj.NetworkList)
                {
                    // The number advances for every network, out-commented ones included, so each
                    // network's ids reflect its position in the list; on import
                    // CreateOrUpdateNetwork pads such gaps with empty networks before a later
                    // network.
                    _nNextLocalIdCandidate = FBD.Position.GetCombinedId(nNetworkNumber++, 0);

                    if (!network.OutCommented)
                    {
                        // Comment, label and title are added before the network's trees, so they
                        // take the network's lowest ids and come first when the import sorts a
                        // packed body.
                        if (!string.IsNullOrEmpty(network.Comment))
                        {
                            AddData commentData = GetAddData(network.Comment, null, "comment", _implObj.OwnerObject.MetaObject.ProjectHandle, _implObj.OwnerObject.MetaObject.ObjectGuid, reporter);
                            Comment comment = new Comment(null, commentData, null, this.GetNextLocalId(), 0.0m, 0.0m, null, network.Comment);
                            AddObject(comment);
                        }
                        if (!string.IsNullOrEmpty(network.Label))
                        {
                            AddData labelData = GetAddData(network.Label, null, "label", _implObj.OwnerObject.MetaObject.ProjectHandle, _implObj.OwnerObject.MetaObject.ObjectGuid, reporter);
                            Label label = new Label(null, labelData, null, this.GetNextLocalId(), 0.0m, 0.0m, null, 0, network.Label);
                            AddObject(label);
                        }
                        if (!string.IsNullOrEmpty(network.Title))
                        {
                            // The title is a vendor element marked with element type networktitle,
                            // the marker IsNetworkTitle checks on import.
                            var titleData = new LDictionary<string, XmlDocument>();
                            XmlDocument xmlElementType = new XmlDocument();
                            xmlElementType.AppendChild(xmlElementType.CreateElement("ElementType"));
                            xmlElementType.DocumentElement.InnerXml = ("networktitle");
                            titleData["http://www.3s-software.com/plcopenxml/fbdelementtype"] = xmlElementType;
                            AddData titleAddData = GetAddData(network.Title, titleData, "vendorElement", _implObj.OwnerObject.MetaObject.ProjectHandle, _implObj.OwnerObject.MetaObject.ObjectGuid, reporter);
                            VendorElement title = new VendorElement(null, titleAddData, network.Title, this.GetNextLocalId());
                            AddObject(title);
                        }
                        for (int i = 0; i < network.NetworkItemCount; i++)
                        {
                            // One visitor serves all networks, so its node and demux maps keep
                            // entries from earlier networks.
                            network.GetTree(i).Visit(visitor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills _map from every object's input connections. Entries are appended to existing
        /// lists, so the map must be cleared before a second run, as Build does.
        /// </summary>
        internal void CreateConnectionsMap()
        {
            foreach (var obj in this._objects)
            {
                var connections = obj.GetInputConnections();
                if (connections != null)
                {
                    foreach (var connection in connections)
                    {
                        var refLocalId = connection.RefLocalId;

                        LList<ulong> reflist = null;

                        if (!_map.TryGetValue(refLocalId, out reflist))
                        {
                            reflist = new LList<ulong>();
                        }
                        reflist.Add(obj.LocalId);

                        _map[refLocalId] = reflist;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the imported objects into networks of implObj in five steps: build the consumer
        /// map, correct fan-outs for bodies that are not Elrevia-based, read implementation
        /// attributes, cut the objects into networks by packed network number or, for unpacked ids,
        /// by terminal elements, and reorder each network's subnetworks. Both arguments are
        /// required and the default view mode is set to Fbd.
        /// </summary>
        [SuppressMessage("Critical Code Smell", "S3776:Cognitive Complexity of methods should not be too high", Justification = "Will be resolved at a later date")]
        internal void Build(INWLImplementationObject implObj, IPLCopenXMLImportReporter reporter)
        {
            if (implObj == null)
            {
                throw new ArgumentNullException("implObj");
            }

            if (reporter == null)
            {
                throw new ArgumentNullException("reporter");
            }

            implObj.DefaultViewMode = "Fbd";

            LDictionary<ulong, IBoxTree> results = new LDictionary<ulong, IBoxTree>();
            LDictionary<ulong, INetwork> networks = new LDictionary<ulong, INetwork>();

            LList<string> queuedComments = new LList<string>();
            LList<string> queuedLabels = new LList<string>();
            LList<string> queuedTitles = new LList<string>();
            LList<ulong> queuedIntermediates = new LList<ulong>();

            this.CreateConnectionsMap();

            if (!this.ElreviaBased)
            {
                var topology = new ExternalTopology(this);
                topology.Analyze();

                // Removal has to come first: replacement blocks reuse their original local ids,
                // and removing by id afterwards would drop the replacement from the table.
                // Replacements are appended, so they move to the end of _objects.
                foreach (var item in topology.ElementsToRemove)
                {
                    this._objects.Remove(item);
                    _table.Remove(item.LocalId);
                }

                foreach (var item in topology.NewElements)
                {
                    this._objects.Add(item);
                    this._table[item.LocalId] = item;
                }

                foreach (var message in topology.Messages)
                {
                    reporter.ReportWarning(Strings.PLCopenXMLUnsupportedConnection + " " + message);
                }

                // The map is rebuilt because replaced blocks now reference the duplicated
                // variables.
                _map.Clear();

                this.CreateConnectionsMap();
            }

            // Every object id starts pending; the network builders remove ids as they consume
            // them.
            LList<ulong> pending = new LList<ulong>();
            pending.AddRange(_table.Keys);

            // Looks only at the first pending id, so the attributes element is recognised only
            // when it comes first in the table's key order; when recognised it is removed from
            // pending.
            this.ReadAttributes(pending, reporter);

            // The body counts as packed when every id is at least NETWORK_START, which also holds
            // for an empty list.
            bool bPacked = true;
            foreach (ulong id in pending)
            {
                if (id < Position.NETWORK_START)    // unpacked
                {
                    bPacked = false;
                    break;
                }
            }

            if (bPacked)    // networks already embedded in source
            {
                // Sorting groups ids by network, as the network number is the high part. Ids
                // 10000000001, 10000000002 and 20000000001 give network 1 with two elements and
                // network 2 with one. Each group goes to AppendNetwork when the next network
                // number appears, and the last group after the loop.
                pending.Sort();
                LList<ulong> networkContents = new LList<ulong>();
                int nCurrentNetwork = 0;

                // With no pending ids, AppendNetwork still runs once, for network 0 with an empty
                // group.
                if (pending.Count > 0)
                {
                    nCurrentNetwork = FBD.Position.GetNetworkNumber(pending[0]);
                    networkContents.Add(pending[0]);
                }

                for (int i = 1; i < pending.Count; i++)
                {
                    int nIdNetworkNr = FBD.Position.GetNetworkNumber(pending[i]);
                    if (nIdNetworkNr > nCurrentNetwork)
                    {
                        AppendNetwork(implObj,  reporter, nCurrentNetwork, networkContents, results, networks, 
                            queuedComments, queuedLabels, queuedTitles, queuedIntermediates);
                        nCurrentNetwork = nIdNetworkNr;
                        networkContents.Clear();
                    }
                    networkContents.Add(pending[i]);
                }

                AppendNetwork(implObj, reporter, nCurrentNetwork, networkContents, results, networks, 
                    queuedComments, queuedLabels, queuedTitles, queuedIntermediates);
            }

            // Unpacked bodies are cut into networks by repeatedly taking a terminal element; texts
            // met on the way are queued for the next network created.
            while (!bPacked && pending.Count > 0)    // networks not embedded in source
            {
                GraphicalObjectBase gob = this.GetNextTerminal(pending);
                if (gob == null)
                {
                    // Stops once no pending element qualifies as terminal; any remaining ids are
                    // not turned into networks.
                    break;
                }

                if (gob is Comment c)
                {
                    queuedComments.Add(c.Content);
                    continue;
                }
                else if (gob is Label l)
                {
                    queuedLabels.Add(l.Name);
                    continue;
                }
                else if (gob is VendorElement && IsNetworkTitle((VendorElement)gob))
                {
                    queuedTitles.Add(((VendorElement)gob).AlternativeText);
                    continue;
                }

                INetwork network = CreateNetwork(gob, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
                if (network != null)
                {
                    implObj.AppendNetwork(network);
                }
            }
            // Each network is replaced in place by a copy with its subnetworks reordered, after
            // NWLUnnecessaryParameterNamesRemover has visited every tree of the copy.
            for (int iSubnetwork = 0; iSubnetwork < implObj.NetworkList.Length; iSubnetwork++)
            {
                SubnetworkSorter ss = new SubnetworkSorter(implObj.NetworkList[iSubnetwork]);
                INetwork newnwl = ss.GetSortedNetwork();

                NWLUnnecessaryParameterNamesRemover up = new NWLUnnecessaryParameterNamesRemover();
                for (int iPos = 0; iPos < newnwl.NetworkItemCount; iPos++)
                {
                    IBoxTree tree = newnwl.GetTree(iPos);
                    if (tree != null)
                    {
                        tree.Visit(up);
                    }
                }

                implObj.RemoveNetwork(iSubnetwork);
                implObj.InsertNetwork(iSubnetwork, newnwl);
            }
        }

        /// <summary>
        /// Reads implementation attributes written by the export constructor. Only
        /// BoxInputFlagsSupported is understood; a value XmlConvert cannot read as a boolean, such
        /// as yes, is reported and leaves the flag unchanged.
        /// </summary>
        private void ReadAttributes(LList<ulong> pending, IPLCopenXMLImportReporter reporter)
        {
            if (pending != null && pending.Count > 0)
            {
                GraphicalObjectBase gob = this._table[pending[0]];

                if (gob is VendorElement ve && IsFBDAttributes(ve))
                {
                    // Removing the element keeps it out of the network content built later.
                    pending.RemoveAt(0);
                    XmlDocument implemetationAttributes = ve.AddData[_3S_PLCOPENXML_FBD_IMPLEMENTATION_ATTRIBUTES];
                    if (implemetationAttributes["fbdattributes"] != null)
                    {
                        foreach (XmlNode attr in implemetationAttributes["fbdattributes"].ChildNodes)
                        {
                            if (attr.NodeType == XmlNodeType.Element && attr.Name == "attribute")
                            {
                                XmlElement attribute = (XmlElement)attr;
                                if (attribute.HasAttribute("name") && attribute.HasAttribute("value"))
                                {
                                    string name = attribute.GetAttribute("name");
                                    string value = attribute.GetAttribute("value");

                                    if (name == "BoxInputFlagsSupported")
                                    {
                                        try
                                        {
                                            this._bSupportBoxFlags = XmlConvert.ToBoolean(value);
                                        }
                                        catch { reporter.ReportError(Strings.ImportError_BoxInputFlagsSupported_Malformed); }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the networks for one packed network number from its group of ids. Texts are
        /// queued first, so the first network created from the group receives them; their ids stay
        /// pending and are skipped whenever GetNextTerminal hands them back.
        /// </summary>
        private void AppendNetwork(INWLImplementationObject implObj, IPLCopenXMLImportReporter reporter, int nStart, 
            LList<ulong> pending, LDictionary<ulong, IBoxTree> results, LDictionary<ulong, INetwork> networks, LList<string> queuedComments, 
            LList<string> queuedLabels, LList<string> queuedTitles, LList<ulong> queuedIntermediates)
        {
            GraphicalObjectBase gob = null;

            foreach (ulong id in pending)
            {
                gob = this._table[id];

                if (gob is Comment c)
                {
                    queuedComments.Add(c.Content);
                    continue;
                }
                else if (gob is Label l)
                {
                    queuedLabels.Add(l.Name);
                    continue;
                }
                else if (gob is VendorElement && IsNetworkTitle((VendorElement)gob))
                {
                    queuedTitles.Add(((VendorElement)gob).AlternativeText);
                    continue;
                }
            }

            bool bExplicitNetwork = false;
            while (true)
            {
                gob = this.GetNextTerminal(pending);
                if (gob is Comment || gob is Label || gob is VendorElement && IsNetworkTitle((VendorElement)gob))
                {
                    continue;
                }
                else if (gob is OutVariable || gob is Return || gob is Jump)
                {
                    // An output, return or jump whose source also feeds a block is treated as an
                    // intermediate assignment: it is deferred to queuedIntermediates and built
                    // once no terminal is left, most recently deferred first. Only the element's
                    // first input connection is examined.
                    bool bCreateNetwork = true;

                    Connection cpo = gob.GetInputConnections().First();
                    if (cpo != null && _map.TryGetValue(cpo.RefLocalId, out LList<ulong> connections))
                    {
                        foreach (ulong otherLocalId in connections)
                        {
                            if (otherLocalId != gob.LocalId)
                            {
                                Block block = this._table[otherLocalId] as Block;
                                if (block != null)
                                {
                                    bCreateNetwork = false;
                                    break;
                                }
                            }
                        }
                    }

                    if (!bCreateNetwork)
                    {
                        queuedIntermediates.Add((gob).LocalId);
                        continue;
                    }
                }

                // A null terminal means the network's terminals are used up. Queued intermediates
                // are then processed. Once none are left, a final call flushes pending texts, and
                // the loop ends.
                if (gob == null)
                {
                    int cnt = queuedIntermediates.Count;
                    if (cnt > 0)
                    {
                        ulong id = (queuedIntermediates)[cnt - 1];
                        queuedIntermediates.Remove(id);
                        gob = this[id];
                        this.CreateOrUpdateNetwork(implObj, nStart, gob, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
                        continue;
                    }
                    else
                    {
                        if (bExplicitNetwork)
                        {
                            this.CreateNetwork(gob, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
                        }
                        else
                        {
                            this.CreateOrUpdateNetwork(implObj, nStart, gob, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
                        }
                        break;
                    }
                }

                // bExplicitNetwork records that this group produced at least one network through
                // this path.
                if (this.CreateOrUpdateNetwork(implObj, nStart, gob, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter))
                {
                    bExplicitNetwork = true;
                }
            }
        }

        /// <summary>
        /// Appends the network built from gob at the position nStart, counted from one, padding
        /// first with empty networks. With one network present and nStart 3, one empty network is
        /// added so the new one becomes the third. Returns false when CreateNetwork yields no
        /// network, and then nothing is appended.
        /// </summary>
        private bool CreateOrUpdateNetwork(INWLImplementationObject implObj, int nStart, GraphicalObjectBase gob, 
            System.Collections.Generic.IList<ulong> pending, System.Collections.Generic.IDictionary<ulong, IBoxTree> results, 
            System.Collections.Generic.IDictionary<ulong, INetwork> networks, LList<string> queuedComments, 
            System.Collections.Generic.IList<string> queuedLabels, LList<string> queuedTitles, 
            LList<ulong> queuedIntermediates, IPLCopenXMLImportReporter reporter)
        {
            INetwork current = CreateNetwork(gob, pending, results, networks, queuedComments, queuedLabels, queuedTitles, queuedIntermediates, reporter);
            if (current != null)
            {
                while (implObj.NetworkList.Length + 1 < nStart)
                {
                    INetwork empty = new Network();
                    implObj.AppendNetwork(empty);
                }
                implObj.AppendNetwork(current);
                return true;
            }
            return false;
        }


        /// <summary>
        /// The exporter can transfer any NWL-Item related data within a graphical object's AddData-element.
        /// This method is normally used by different exporter projects and is intended to add data to LD, FBD and SFC objects.
        /// </summary>
        /// <param name="stItem">The content as string which is to be added as vendor element.</param>
        /// <param name="addData">The AddData object to which the vendor element is added, this can be null to create new AddData element.</param>
        /// <param name="stElement">The corresponding vendor element. If <c>stElement</c> is null, then <c>addData</c> will be returned with no additions.</param>
        /// <param name="nProjectHandle">The project handle of the current project.</param>
        /// <param name="objGuid">The corresponding object guid</param>
        /// <param name="reporter">The export reporter.</param>
        /// <returns>The <c>AddData</c> object including the newly added data.</returns>
        private AddData GetAddData(string stItem, LDictionary<string, XmlDocument> addData, string stElement, int nProjectHandle, Guid objGuid,
                                                    IPLCopenXMLExportReporter reporter)
        {
            // Merges provider data the same way as the visitor's GetAddData, but the item handed
            // to the providers is a text such as a comment, label or title, and project handle and
            // guid are passed in.
            AddData redData;
            if (addData == null)
            {
                redData = new AddData(new LDictionary<string, XmlDocument>());
            }
            else
            {
                redData = new AddData(addData);
            }

            foreach (var provider in APEnvironment.AddDataProviders)
            {
                var data = provider.GetAddDataObjectFBDBody(stElement,  nProjectHandle, objGuid, stItem, reporter);
                if (data != null)
                {
                    foreach (var d in data)
                    {
                        if (d.Content != null)
                        {
                            redData.AddNewData(d.Name, Enum.GetName(typeof(HandleUnknown),d.HandleUnknown), d.Content);
                        }
                    }
                }
            }

            return redData;
        }

        /// <summary>
        /// Indicates if the given VendorElement contains a network title
        /// </summary>
        /// <param name="gob">The VendorElement to check</param>
        /// <returns>True, if the VendorElement contains a network title, false otherwise</returns>
        private static bool IsNetworkTitle(VendorElement gob)
        {
            // Matches the element type entry that the export constructor writes for network
            // titles.
            if (gob == null)
            {
                return false;
            }

            if (gob.AddData == null)
            {
                return false;
            }

            XmlDocument ed = gob.AddData["http://www.3s-software.com/plcopenxml/fbdelementtype"];
            return ed?.DocumentElement.InnerText == "networktitle";
        }

        /// <summary>
        /// Indicates if the given VendorElement contains NWL attributes for the network
        /// </summary>
        /// <param name="gob">The VendorElement to check</param>
        /// <returns>True, if the VendorElement contains NWL attributes for the network, false otherwise</returns>
        private static bool IsFBDAttributes(VendorElement gob)
        {
            // Recognised by the root element name of the implementation-attributes entry.
            if (gob == null)
            {
                return false;
            }

            if (gob.AddData == null)
            {
                return false;
            }

            XmlDocument ed = gob.AddData["http://www.3s-software.com/plcopenxml/fbd/implementationattributes"];
            return ed?.DocumentElement.Name == "fbdattributes";
        }

        /// <summary>
        /// Returns the value of EN by property or by an optional boolean parameter named "EN"
        /// </summary>
        /// <param name="ibtb">A box</param>
        /// <returns></returns>
        internal static bool GetEnByPropertyOrParam(IBoxTreeBox ibtb)
        {
            // An explicit En value on IBoxTreeBox5 wins; otherwise EN counts as present when the
            // first input parameter is named EN, so names EN, IN1 give true.
            if (ibtb is IBoxTreeBox5)
            {
                if ((ibtb as IBoxTreeBox5).En.HasValue)
                {
                    return (ibtb as IBoxTreeBox5).En.Value;
                }
            }

            string[] inputParamNames = ibtb.InputParams.Names;
            return inputParamNames.Length >= 1 && inputParamNames[0] == "EN";
        }

        /// <summary>
        /// Returns the value of ENO by property or by an optional boolean parameter named "ENO"
        /// </summary>
        /// <param name="ibtb">A box</param>
        /// <returns></returns>
        internal static bool GetEnoByPropertyOrParam(IBoxTreeBox ibtb)
        {
            // Same rule for ENO, checked against the first output parameter name.
            if (ibtb is IBoxTreeBox5)
            {
                if ((ibtb as IBoxTreeBox5).Eno.HasValue)
                {
                    return (ibtb as IBoxTreeBox5).Eno.Value;
                }
            }

            string[] outputParamNames = ibtb.OutputParams.Names;
            return outputParamNames.Length >= 1 && outputParamNames[0] == "ENO";
        }

        /// <summary>
        /// Dumps the contents of the graph to the given System.Xml.XmlWriter object.
        /// </summary>
        /// <param name="writer">The writer onto which the expression is dumped.</param>
        internal void Dump(XmlWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            // Objects are written in _objects order: document order for imports, with blocks
            // replaced by Build moved to the end.
            writer.WriteStartElement("FBD");
            foreach (var obj in _objects)
            {
                obj.Dump(writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Returns and removes the first pending object that reports itself terminal. When a single
        /// id is left and it is an input variable, it is returned even if not terminal, so a lone
        /// variable still forms a network. Returns null when nothing qualifies, leaving pending as
        /// it was.
        /// </summary>
        private GraphicalObjectBase GetNextTerminal(IList<ulong> pending)
        {
            Debug.Assert(pending != null);

            for (int i = 0; i < pending.Count; i++)
            {
                GraphicalObjectBase gob = this._table[pending[i]];
                if (gob.IsTerminal(this))
                {
                    pending.RemoveAt(i);
                    return gob;
                }
                else if (pending.Count == 1)
                {
                    if (gob is InVariable)
                    {
                        pending.RemoveAt(i);
                        return gob;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Titles and comments are joined with line breaks; only the first label is used and the
        /// others are reported as ignored. Each list is cleared, so its texts reach one network
        /// only.
        /// </summary>
        private void ApplyNetworkTexts(INetwork inw, IPLCopenXMLImportReporter reporter, 
            LList<string> titles, LList<string> comments, IList<string> labels)
        {
            if (titles.Count > 0)
            {
                inw.Title = string.Join(Environment.NewLine, titles.ToArray());
                titles.Clear();
            }
            if (comments.Count > 0)
            {
                inw.Comment = string.Join(Environment.NewLine, comments.ToArray());
                comments.Clear();
            }
            if (labels.Count > 0)
            {
                inw.Label = labels[0];

                for (int i = 1; i < labels.Count; i++)
                {
                    reporter.ReportWarning(string.Format(Strings.ImportWarning_FBD_LabelIgnored, labels[i]));
                }
                labels.Clear();
            }
        }

        /// <summary>
        /// Builds one network from a terminal element through FBDImplementationPartFactory. A part
        /// that joins an existing network is finished into that network; otherwise the new network
        /// receives the part's tree and the queued texts. When no new network results, the queued
        /// texts are reported as ignored and cleared, and null is returned.
        /// </summary>
        private INetwork CreateNetwork(GraphicalObjectBase gob, IList<ulong> pending,
            IDictionary<ulong, IBoxTree> results, IDictionary<ulong, INetwork> networks,
            LList<string> queuedComments, IList<string> queuedLabels,
            LList<string> queuedTitles, LList<ulong> queuedIntermediates, IPLCopenXMLImportReporter reporter)
        {
            Debug.Assert(queuedComments != null);
            Debug.Assert(queuedLabels != null);
            Debug.Assert(queuedTitles != null);
            Debug.Assert(reporter != null);

            INetwork network = new Network();

            // Without a terminal to build from, an empty network is returned that carries only
            // the queued texts.
            if (gob == null)
            {
                ApplyNetworkTexts(network, reporter, queuedTitles, queuedComments, queuedLabels);
                return network;
            }

            FBDImplementationPartFactory factory = new FBDImplementationPartFactory(this, pending, 
                results, networks, network, gob.LocalId, queuedIntermediates, reporter);
            FBDImplementationPart implementationPart = gob.CreateImplementationPart(factory);
            factory.Finish(implementationPart != null && implementationPart.ConnectedToExistingNetwork != null ? implementationPart.ConnectedToExistingNetwork : network);

            if (implementationPart != null && implementationPart.BoxTree != null && implementationPart.ConnectedToExistingNetwork == null)
            {
                network.AppendTree(implementationPart.BoxTree);

                ApplyNetworkTexts(network, reporter, queuedTitles, queuedComments, queuedLabels);

                return network;
            }

            foreach (string str in queuedComments)
            {
                reporter.ReportWarning(string.Format(Strings.ImportWarning_FBD_CommentIgnored, str));
            }
            foreach (string str in queuedLabels)
            {
                reporter.ReportWarning(string.Format(Strings.ImportWarning_FBD_LabelIgnored, str));
            }
            foreach (string str in queuedTitles)
            {
                reporter.ReportWarning(string.Format(Strings.ImportWarning_FBD_TitleIgnored, str));
            }
            queuedComments.Clear();
            queuedLabels.Clear();
            queuedTitles.Clear();

            return null;
        }

        /// <summary>
        /// Indexer to get graph object by LocalId.
        /// </summary>
        /// <param name="nLocalId">LocalId of the graphic object.</param>
        /// <returns>The graph object with the given LocalId or null if no element by that id exists.</returns>
        public GraphicalObjectBase this[ulong nLocalId]
        {
            // Returns null for an unknown id instead of throwing.
            get
            {
                GraphicalObjectBase result;
                _table.TryGetValue(nLocalId, out result);
                return result;
            }
        }
        public IObject OwnerObject
        {
            get { return _ownerObject; }
        }

        /// <summary>
        /// Served from _table, whose order need not match Dump's _objects order.
        /// </summary>
        public IEnumerable<GraphicalObjectBase> GetAllObjects()
        {
            return _table.Values;
        }

        private void AddObject(GraphicalObjectBase gob)
        {
            _objects.Add(gob);
            _table[gob.LocalId] = gob;
        }

        /// <summary>
        /// Returns the first id at or above the candidate that is not in _table, without reserving
        /// it: the caller must add the object before asking again, since two calls with nothing
        /// added in between return the same id. Candidate 8 with 8 and 9 taken returns 10.
        /// </summary>
        private ulong GetNextLocalId()
        {
            while (_table.ContainsKey(_nNextLocalIdCandidate))
            {
                _nNextLocalIdCandidate++;
            }
            return _nNextLocalIdCandidate;
        }

        /// <summary>
        /// Consumers by referenced id, as filled by CreateConnectionsMap.
        /// </summary>
        public LDictionary<ulong, LList<ulong>> Map
        {
            get
            {
                return _map;
            }
        }

        public bool SupportsBoxInputFlags
        {
            get
            {
                return this._bSupportBoxFlags;
            }
        }

        /// <summary>
        /// Set only by the import constructor; false for bodies built for export.
        /// </summary>
        public bool ElreviaBased { get; }

        /// <summary>
        /// Class for exploring the branch structure of an INetwork
        /// </summary>
        private class BranchExplorer : IBoxTreeVisitor2
        {
            /// <summary>
            /// One branch per VarId of each top-level demux that has an input.
            /// </summary>
            LDictionary<int, FBD.BranchInformation> _BranchInformations;
            int _iSubNetwork;
            /// <summary>
            /// Subnetworks that reference no demux; null when there are none.
            /// </summary>
            LList<int> _llFloatingSubnetworks;
            bool _bFloatingSubnetwork;
            /// <summary>
            /// Stays -1 until the constructor finds a subnetwork that no branch targets.
            /// </summary>
            int _iInitialSubnetwork = -1;


            /// <summary>
            /// Creates a new BranchExplorer
            /// </summary>
            /// <param name="inw">Network to search branch information for</param>
            public BranchExplorer(INetwork inw)
            {
                _BranchInformations = new LDictionary<int, BranchInformation>();

                // First pass: every top-level demux with an input opens a branch keyed by its
                // VarId, with the item's index as source.
                for (int i = 0; i < inw.NetworkItemCount; ++i)
                {
                    IBoxTreeDemux demux = inw.GetTree(i) as IBoxTreeDemux;
                    if (demux != null && demux.Input != null)
                    {
                        BranchInformation bi = new BranchInformation();

                        bi.Source = i;

                        _BranchInformations[demux.VarId] = bi;
                    }
                }

                _iSubNetwork = 0;

                // Second pass: each item is scanned for demux references, recording its index as a
                // destination of the referenced branch. A source demux's input tree is scanned
                // too, so a source that reads another branch becomes that branch's destination.
                // Item 0 a demux with input for VarId 5 and item 1 an assignment whose right value
                // is a demux 5 give branch 5 the destination 1.
                while (_iSubNetwork < inw.NetworkItemCount)
                {
                    IBoxTree item = inw.GetTree(_iSubNetwork);

                    if (item != null)
                    {
                        _bFloatingSubnetwork = true;

                        IBoxTreeDemux demux = item as IBoxTreeDemux;

                        if (demux != null)
                        {
                            _bFloatingSubnetwork = false;
                            if (demux.Input != null)
                            {
                                demux.Input.Visit(this);
                            }
                            else
                            {
                                BranchInformation bi;
                                if (_BranchInformations.TryGetValue(demux.VarId, out bi))
                                {
                                    bi.AddDestination(_iSubNetwork);
                                }
                            }
                        }
                        else
                        {
                            item.Visit(this);
                        }
                    }
                    if (_bFloatingSubnetwork)
                    {
                        if (_llFloatingSubnetworks == null)
                        {
                            _llFloatingSubnetworks = new LList<int>();
                        }

                        _llFloatingSubnetworks.Add(_iSubNetwork);
                    }
                    _iSubNetwork++;
                }

                if (_BranchInformations != null)
                {
                    for (int i = 0; i < inw.NetworkItemCount; ++i)
                    {
                        // The first index that no branch targets becomes the initial subnetwork;
                        // with none found it stays -1.
                        if (GetInputBranch(i) == -1)
                        {
                            _iInitialSubnetwork = i;
                            return;
                        }
                    }
                }
            }

            /// <summary>
            /// Called when top demux is visited
            /// </summary>
            /// <param name="ibtdm">Visited demux</param>
            public void VisitDemux(IBoxTreeDemux ibtdm)
            {
                // A demux with an input below the top level raises an exception.
                if (ibtdm.Input != null)
                {
                    throw new Exception("Non-toplevel demux may not have source");
                }

                _bFloatingSubnetwork = false;

                BranchInformation bi;

                if (_BranchInformations.TryGetValue(ibtdm.VarId, out bi))
                {
                    // A subnetwork that references the same branch twice makes AddDestination
                    // throw.
                    bi.AddDestination(_iSubNetwork);
                }
            }

            /// <summary>
            /// Called when a mux is visited, should never happen
            /// </summary>
            /// <param name="ibtm">Visited mux</param>
            public void VisitMux(IBoxTreeMux ibtm)
            {
            }

            /// <summary>
            /// Called when an operand is visited
            /// </summary>
            /// <param name="ibto">Visited operand</param>
            public void VisitOperand(IBoxTreeOperand ibto)
            {
            }

            /// <summary>
            /// Called when a box is visited, vissits it's children
            /// </summary>
            /// <param name="ibtb">Visited box</param>
            public void VisitBox(IBoxTreeBox ibtb)
            {
                // Inputs are scanned so nested destination demuxes register the current
                // subnetwork.
                foreach (IBoxTree child in ibtb.InputItemList)
                {
                    child.Visit(this);
                }
            }

            /// <summary>
            /// Called when an assignment is visited, visits it's right value
            /// </summary>
            /// <param name="ibta">Visited assignment</param>
            public void VisitAssign(IBoxTreeAssign ibta)
            {
                // The right value is scanned for demux references.
                ibta.RValue.Visit(this);
            }

            /// <summary>
            /// Gets the BranchInformation object
            /// </summary>
            public IDictionary<int, BranchInformation> Branches
            {
                get
                {
                    return _BranchInformations;
                }
            }

            /// <summary>
            /// Gets the subnetwork that isn't branchted to
            /// </summary>
            public int InitialSubnetwork
            {
                get
                {
                    return _iInitialSubnetwork;
                }
            }

            /// <summary>
            /// Gets a collection of all the floating subnetworks
            /// </summary>
            public System.Collections.Generic.IEnumerable<int> FloatingSubnetworks
            {
                get
                {
                    return _llFloatingSubnetworks;
                }
            }

            /// <summary>
            /// Gets the branch-number of the branch targeting nSubnetwork
            /// </summary>
            /// <param name="nSubnetwork">The subnetwork to get the branch number of</param>
            /// <returns>The branch number of the branch targeting nSubnetwork, -1 if that branch doesn't exist</returns>
            private int GetInputBranch(int nSubnetwork)
            {
                if (_BranchInformations != null)
                {
                    // Returns the VarId of the first branch, in dictionary enumeration order,
                    // whose destinations contain the subnetwork.
                    foreach (KeyValuePair<int, BranchInformation> pair in _BranchInformations)
                    {
                        foreach (int dst in pair.Value.Destinations)
                        {
                            if (dst == nSubnetwork)
                            {
                                return pair.Key;
                            }
                        }
                    }
                }

                return -1;
            }
        }

        /// <summary>
        /// Data class for storing information about a Branch
        /// </summary>
        private class BranchInformation
        {
            private int _nSource;

            /// <summary>
            /// Gets or sets the subnetwork number of the source
            /// </summary>
            public int Source
            {
                get
                {
                    return _nSource;
                }
                set
                {
                    _nSource = value;
                }
            }

            /// <summary>
            /// Gets a collection of the subnetworks targeting from source
            /// </summary>
            public IEnumerable<int> Destinations
            {
                get
                {
                    return _llDestinations;
                }
            }

            /// <summary>
            /// Add a subnetwork to the target list if it isn't already in it.
            /// </summary>
            /// <exception cref="ArgumentException">Thrown when nNetwork already is in Destinations</exception>
            /// <param name="nNetwork">Subnetwork number to add</param>
            public void AddDestination(int nNetwork)
            {
                if (_llDestinations.Contains(nNetwork))
                {
                    throw new ArgumentException("Network is already in the destinations list");
                }

                _llDestinations.Add(nNetwork);
            }

            /// <summary>
            /// Adds a subnetwork to the target list and doesn't do any exste checks
            /// </summary>
            /// <param name="nNetwork">Subnetwork number to add</param>
            public void AddDestinationNoCheck(int nNetwork)
            {
                // No duplicate check, unlike AddDestination.
                _llDestinations.Add(nNetwork);
            }

            /// <summary>
            /// Destinations in the order they were added.
            /// </summary>
            private LList<int> _llDestinations = new LList<int>();
        }
    }
}
