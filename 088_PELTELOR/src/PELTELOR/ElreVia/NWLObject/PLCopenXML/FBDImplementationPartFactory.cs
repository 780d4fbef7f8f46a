/*
 * Turns one terminal element of a function block diagram, together with everything that feeds it,
 * into a box tree. A caller calls one CreateImplementationPart overload and then Finish with the
 * network the part went into. The tree is built by recursion through Assign, Input and Box. The
 * factory shares _pending, _results and _networks with its caller: each Consume removes an id from
 * _pending and notes it in _consumed, and each built operand or box is stored in _results. A block
 * already in _results is read back as a demux reference, and the tree then joins that block's
 * network. _building cuts cycles along the current recursion path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.Utilities;
using ELREVIA.PLCopenXMLCommon;

namespace PELTELOR.ElreVia.NWLObject.PLCopenXML
{
	/// <summary>
	/// Turns one terminal element of an imported FBD body and everything that feeds it into a box
	/// tree: output variables, jumps and returns become assignments, blocks boxes, input variables
	/// operands. A block whose outputs each go to one output variable alone gives them to those
	/// variables; another block read by more than one element becomes a branch (demux); a tree
	/// that reads an element already built into an earlier network joins that network.
	/// </summary>
	internal class FBDImplementationPartFactory : IImplementationPartFactory<FBDImplementationPart>
	{
		private const string CallTypeDataName = "http://www.3s-software.com/plcopenxml/fbdcalltype";
		private const string InlineModifierDataName = "http://www.3s-software.com/plcopenxml/fbdinlinemodifier";
		private const string InputParamTypesDataName = "http://www.3s-software.com/plcopenxml/inputparamtypes";
		private const string OutputParamTypesDataName = "http://www.3s-software.com/plcopenxml/outputparamtypes";
		private const string JumpNegationDataName = "http://www.3s-software.com/plcopenxml/jump_negation";
		private const string ReturnNegationDataName = "http://www.3s-software.com/plcopenxml/return_negation";

		private readonly FBD _fbd;
		/// <summary>
		/// Ids not yet built; shared with the caller, and Consume removes each id as its element is
		/// built.
		/// </summary>
		private readonly IList<ulong> _pending;
		/// <summary>
		/// Trees already built, by element id; shared across parts, so a block found here is not
		/// built twice but referenced through a demux.
		/// </summary>
		private readonly IDictionary<ulong, IBoxTree> _results;
		/// <summary>
		/// Network of every built element; Finish fills it, and Input reads it to join an earlier
		/// network.
		/// </summary>
		private readonly IDictionary<ulong, INetwork> _networks;
		private readonly ulong _ulLocalId;
		private readonly IPLCopenXMLImportReporter _reporter;
		/// <summary>
		/// Ids built by this factory, handed to _networks by Finish.
		/// </summary>
		private readonly LList<ulong> _consumed = new LList<ulong>();
		/// <summary>
		/// Blocks whose inputs are being built right now; a block that appears again on this path
		/// is a feedback loop.
		/// </summary>
		private readonly LList<ulong> _building = new LList<ulong>();
		/// <summary>
		/// Set by Input when the tree reads a block that already belongs to a network; if several
		/// are found, the last one wins.
		/// </summary>
		private INetwork _existingNetwork;
		private IBoxTree _tree;

		internal FBDImplementationPartFactory(FBD fbd, IList<ulong> pending, IDictionary<ulong, IBoxTree> results, IDictionary<ulong, INetwork> networks,
			INetwork network, ulong ulLocalId, LList<ulong> queuedIntermediates, IPLCopenXMLImportReporter reporter)
		{
			_fbd = fbd;
			_pending = pending;
			_results = results;
			_networks = networks;
			_ulLocalId = ulLocalId;
			_reporter = reporter;
		}

		/// <summary>
		/// Records the network of every element built into the tree; a tree joining an existing
		/// network is appended to it here.
		/// </summary>
		internal void Finish(INetwork network)
		{
			// Must follow a CreateImplementationPart call, since only then do _consumed and _tree
			// hold this part's elements and tree.
			foreach (ulong id in _consumed)
				_networks[id] = network;
			if (_existingNetwork != null && _tree != null)
				network.AppendTree(_tree);
		}

		private FBDImplementationPart Part(IBoxTree tree)
		{
			// _tree is kept even when null; Finish then appends nothing.
			_tree = tree;
			return tree == null ? null : new FBDImplementationPart(tree, _existingNetwork);
		}

		public FBDImplementationPart CreateImplementationPart(OutVariable outVariable)
		{
			Connection connection = outVariable.GetInputConnections()?.FirstOrDefault();
			Block block = connection != null ? _fbd[connection.RefLocalId] as Block : null;
			LList<ulong> readers;
			// Example: block B with outputs Q1 and Q2, read by output variables V1 on Q1 and V2 on
			// Q2, gives pins [0, 1], all valid and distinct, so one box writes both variables.
			if (block != null && !_results.ContainsKey(block.LocalId) && _fbd.Map.TryGetValue(block.LocalId, out readers) && readers.Count > 1)
			{
				int[] pins = readers.Select(id => _fbd[id] is OutVariable ? OutputIndex(block, (OutVariable)_fbd[id]) : -1).ToArray();
				// A reader that is not an output variable gives pin -1, and two variables on one
				// pin give a duplicate; either case falls back to a plain assignment.
				if (pins.All(pin => pin >= 0) && pins.Distinct().Count() == pins.Length)
					return Part(Outputs(block, readers, pins));
			}
			return Part(Assign(outVariable, Target(outVariable)));
		}

		private static Operand Target(OutVariable outVariable)
		{
			Operand target = new Operand(outVariable.Expression);
			// A missing documentation text becomes an empty comment.
			target.Comment = outVariable.Documentation ?? string.Empty;
			target.Flags.Negation = outVariable.Negated;
			SetModifiers(target.Flags, outVariable.Edge, outVariable.Storage);
			return target;
		}

		private static int OutputIndex(Block block, OutVariable reader)
		{
			string stPin = reader.GetInputConnections().First().FormalParameter;
			// The pin name is the formal parameter of the reader's first connection; when no
			// output has that name, FirstOrDefault gives null and IndexOf returns -1.
			return block.OutputVariables.IndexOf(block.OutputVariables.FirstOrDefault(v => v.FormalParameter == stPin));
		}

		/// <summary>
		/// A block whose outputs are each read by one output variable, and by nothing else, is a box
		/// that gives each output to its variable.
		/// </summary>
		private IBoxTree Outputs(Block block, LList<ulong> readers, int[] pins)
		{
			// Box stores the box in _results, and the loop then changes that same box, so _results
			// also sees the written targets.
			Consume(block.LocalId);
			IBoxTreeBox box = (IBoxTreeBox)Box(block);
			for (int i = 0; i < pins.Length; i++)
			{
				Consume(readers[i]);
				// readers[i] and pins[i] refer to the same reader, because pins was built from
				// readers in the same order.
				box.Outputs.List[pins[i]] = Target((OutVariable)_fbd[readers[i]]);
			}
			return box;
		}

		public FBDImplementationPart CreateImplementationPart(Jump jump)
		{
			Operand target = new Operand(jump.Label);
			target.Flags.Jump = true;
			target.Flags.Negation = IsTrue(jump.AddData, JumpNegationDataName);
			return Part(Assign(jump, target));
		}

		public FBDImplementationPart CreateImplementationPart(Return ret)
		{
			Operand target = new Operand("RETURN");
			target.Flags.Return = true;
			target.Flags.Negation = IsTrue(ret.AddData, ReturnNegationDataName);
			return Part(Assign(ret, target));
		}

		public FBDImplementationPart CreateImplementationPart(Block block)
		{
			Consume(block.LocalId);
			return Part(Box(block));
		}

		public FBDImplementationPart CreateImplementationPart(InVariable inVariable)
		{
			Consume(inVariable.LocalId);
			return Part(Operand(inVariable));
		}

		/// <summary>
		/// These element kinds give no part; Part is not called, so _tree keeps its earlier value.
		/// </summary>
		public FBDImplementationPart CreateImplementationPart(Comment comment) { return null; }
		public FBDImplementationPart CreateImplementationPart(Error error) { return null; }
		public FBDImplementationPart CreateImplementationPart(Connector connector) { return null; }
		public FBDImplementationPart CreateImplementationPart(Continuation continuation) { return null; }
		public FBDImplementationPart CreateImplementationPart(ActionBlock actionBlock) { return null; }
		public FBDImplementationPart CreateImplementationPart(VendorElement vendorElement) { return null; }
		public FBDImplementationPart CreateImplementationPart(InOutVariable inOutVariable) { return null; }
		public FBDImplementationPart CreateImplementationPart(Label label) { return null; }
		public FBDImplementationPart CreateImplementationPart(Step step) { return null; }
		public FBDImplementationPart CreateImplementationPart(JumpStep jumpStep) { return null; }
		public FBDImplementationPart CreateImplementationPart(Transition transition) { return null; }
		public FBDImplementationPart CreateImplementationPart(Divergence divergence) { return null; }
		public FBDImplementationPart CreateImplementationPart(Convergence convergence) { return null; }
		public FBDImplementationPart CreateImplementationPart(Coil coil) { return null; }
		public FBDImplementationPart CreateImplementationPart(Contact contact) { return null; }
		public FBDImplementationPart CreateImplementationPart(LeftPowerRail leftPowerRail) { return null; }
		public FBDImplementationPart CreateImplementationPart(RightPowerRail rightPowerRail) { return null; }
		public FBDImplementationPart CreateImplementationPart(ELREVIA.PLCopenXMLCommon.Action action) { return null; }

		/// <summary>
		/// An assignment of the element's input to the target. An implicit NOT block or edge block
		/// the exporter put before it becomes the assignment's negation or edge again.
		/// </summary>
		private IBoxTree Assign(GraphicalObjectBase gob, Operand target)
		{
			// The target element is consumed before its input is built.
			Consume(gob.LocalId);
			BoxTreeAssign assign = new BoxTreeAssign(null, new OperandList(target));
			Connection connection = gob.GetInputConnections()?.FirstOrDefault();
			Block inline = connection != null ? _fbd[connection.RefLocalId] as Block : null;
			// A block marked with the inline modifier data and having at least one input
			// disappears: NOT becomes Negation2, and any other such block lends its first input's
			// edge to the assignment.
			if (inline != null && inline.AddData != null && inline.AddData[InlineModifierDataName] != null && inline.InputVariables.Count > 0)
			{
				Consume(inline.LocalId);
				BoxInputVariable input = inline.InputVariables[0];
				if (inline.TypeName == "NOT")
					assign.Flags.Negation2 = true;
				else
				{
					SetModifiers(assign.Flags, input.Edge, StorageModifier.None);
					foreach (BoxInputVariable other in inline.InputVariables.Skip(1))
						Consume(other.ConnectionPointIn?.GetInputConnections()?.FirstOrDefault()?.RefLocalId);
				}
				// The assignment then reads what the inline block's first input reads.
				connection = input.ConnectionPointIn?.GetInputConnections()?.FirstOrDefault();
			}
			// An unconnected element assigns an empty operand.
			assign.RValue = connection != null ? Input(connection) : new BoxTreeOperand(new Operand(string.Empty));
			return assign;
		}

		/// <summary>
		/// The tree that a connection reads: an operand, a box, or the branch of a block that
		/// several elements read.
		/// </summary>
		private IBoxTree Input(Connection connection)
		{
			GraphicalObjectBase gob = _fbd[connection.RefLocalId];
			// An unknown id is reported and replaced by an empty operand.
			if (gob == null)
			{
				_reporter.ReportWarning(Strings.PLCopenXMLUnsupportedConnection + " " + connection.RefLocalId);
				return new BoxTreeOperand(new Operand(string.Empty));
			}
			if (gob is InVariable)
			{
				Consume(gob.LocalId);
				return Operand((InVariable)gob);
			}
			Block block = gob as Block;
			// Only input variables and blocks can feed a tree here; anything else is reported and
			// replaced by an empty operand.
			if (block == null)
			{
				_reporter.ReportWarning(Strings.PLCopenXMLUnsupportedConnection + " " + gob.LocalId);
				return new BoxTreeOperand(new Operand(string.Empty));
			}
			// An output fed back into its own block's inputs, directly or through other blocks, is cut there.
			if (_building.Contains(block.LocalId))
			{
				_reporter.ReportWarning(Strings.PLCopenXMLUnsupportedConnection + " " + block.LocalId);
				return new BoxTreeOperand(new Operand(string.Empty));
			}
			LList<ulong> readers;
			// A block read by more than one element becomes a branch, so its value can feed every
			// reader.
			bool bBranch = _fbd.Map.TryGetValue(block.LocalId, out readers) && readers.Count > 1;
			// Both demux forms get the same id, derived from the block's LocalId.
			int nVarId = (int)(block.LocalId % 10000000000uL);
			INetwork network;
			// An already built block gets no second box: a demux with a null tree refers to it,
			// and the part joins the block's network if one is known.
			if (_results.ContainsKey(block.LocalId))
			{
				if (_networks.TryGetValue(block.LocalId, out network))
					_existingNetwork = network;
				return new BoxTreeDemux(nVarId, null);
			}
			Consume(block.LocalId);
			IBoxTree box = Box(block);
			// A block with a single reader is placed inline; several readers make it a demux that
			// carries the box.
			return bBranch ? new BoxTreeDemux(nVarId, box) : box;
		}

		private IBoxTree Operand(InVariable inVariable)
		{
			BoxTreeOperand operand = new BoxTreeOperand(new Operand(inVariable.Expression));
			operand.Flags.Negation = inVariable.Negated;
			SetModifiers(operand.Flags, inVariable.Edge, inVariable.Storage);
			// Input variables are recorded in _results as well.
			_results[inVariable.LocalId] = operand;
			return operand;
		}

		private IBoxTree Box(Block block)
		{
			// Inputs come first, then in-outs, in one array; inNames, inTypes and inFlags use the
			// same positions.
			IBoxTree[] inputs = new IBoxTree[block.InputVariables.Count + block.InOutVariables.Count];
			string[] inNames = new string[inputs.Length];
			string[] inTypes = ParamTypes(block.AddData, InputParamTypesDataName, inputs.Length);
			IFlags2[] inFlags = new IFlags2[inputs.Length];
			int i = 0;
			// The block is on _building only while its inputs are built, so only a loop back into
			// this path is cut, not a second use on another path.
			_building.Add(block.LocalId);
			foreach (AbstractBoxVariable variable in block.InputVariables.Cast<AbstractBoxVariable>().Concat(block.InOutVariables))
			{
				ConnectionPointIn cpi = variable is BoxInputVariable ? ((BoxInputVariable)variable).ConnectionPointIn : ((BoxInOutVariable)variable).ConnectionPointIn;
				Connection connection = cpi?.GetInputConnections()?.FirstOrDefault();
				inputs[i] = connection != null ? Input(connection) : new BoxTreeOperand(new Operand(string.Empty));
				inNames[i] = variable.FormalParameter;
				// In-out types get the "[REF]" suffix once: "INT" becomes "INT[REF]", and
				// "INT[REF]" stays as it is.
				if (variable is BoxInOutVariable && !inTypes[i].EndsWith("[REF]", StringComparison.Ordinal))
					inTypes[i] += "[REF]";
				Flags flags = new Flags();
				flags.Negation = variable.Negated;
				SetModifiers(flags, variable.Edge, variable.Storage);
				inFlags[i] = flags;
				i++;
			}
			_building.Remove(block.LocalId);
			IOperand[] outputs = new IOperand[block.OutputVariables.Count];
			string[] outNames = new string[outputs.Length];
			for (int o = 0; o < outputs.Length; o++)
			{
				BoxOutputVariable variable = block.OutputVariables[o];
				outNames[o] = variable.FormalParameter;
				string stTarget = variable.ConnectionPointOut != null ? variable.ConnectionPointOut.Expression : null;
				// An output with an empty or missing expression stays null.
				if (!string.IsNullOrEmpty(stTarget))
				{
					Operand target = new Operand(stTarget);
					target.Flags.Negation = variable.Negated;
					SetModifiers(target.Flags, variable.Edge, variable.Storage);
					outputs[o] = target;
				}
			}
			BoxTreeBox box = new BoxTreeBox(block.TypeName, CallType(block.AddData), new Operand(block.InstanceName), inputs,
				new ParamList(inNames, inTypes), new ParamList(outNames, ParamTypes(block.AddData, OutputParamTypesDataName, outNames.Length)), new OperandList(outputs));
			if (_fbd.SupportsBoxInputFlags)
				box.InputFlags = inFlags;
			else
			{
				// A body that keeps no flags on box inputs negates the tree that feeds the input.
				for (i = 0; i < inputs.Length; i++)
					inputs[i].Flags.Negation |= inFlags[i].Negation;
			}
			// The box is stored only after its inputs are built, so during that recursion the
			// block is not yet in _results; _building guards that span.
			_results[block.LocalId] = box;
			return box;
		}

		private static Operator CallType(AddData addData)
		{
			XmlDocument doc = addData != null ? addData[CallTypeDataName] : null;
			switch (doc != null && doc.DocumentElement != null ? doc.DocumentElement.InnerText : null)
			{
				case "program": return Operator.Program;
				case "functionblock": return Operator.FunctionBlock;
				case "function": return Operator.Function;
				case "action": return Operator.Action;
				case "method": return Operator.Method;
				case "super": return Operator.SuperCall;
				default: return Operator.None;
			}
		}

		private static string[] ParamTypes(AddData addData, string stDataName, int nCount)
		{
			XmlDocument doc = addData != null ? addData[stDataName] : null;
			// Types are space-separated and assigned by position; positions beyond the written
			// list get empty strings.
			string[] written = doc != null && doc.DocumentElement != null ? doc.DocumentElement.InnerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
			string[] types = new string[nCount];
			for (int i = 0; i < nCount; i++)
				types[i] = i < written.Length ? written[i] : string.Empty;
			return types;
		}

		private static bool IsTrue(AddData addData, string stDataName)
		{
			XmlDocument doc = addData != null ? addData[stDataName] : null;
			// Only the exact, case-sensitive text "true" counts.
			return doc != null && doc.DocumentElement != null && doc.DocumentElement.InnerText == "true";
		}

		private static void SetModifiers(Flags flags, EdgeModifier edge, StorageModifier storage)
		{
			// All four flags are overwritten: Rising with StorageModifier.None gives Rtrig true
			// and Ftrig, Set and Reset false.
			flags.Rtrig = edge == EdgeModifier.Rising;
			flags.Ftrig = edge == EdgeModifier.Falling;
			flags.Set = storage == StorageModifier.Set;
			flags.Reset = storage == StorageModifier.Reset;
		}

		private void Consume(ulong? id)
		{
			// A null id, as from an unconnected inline input, is skipped.
			if (id == null)
				return;
			_pending.Remove(id.Value);
			_consumed.Add(id.Value);
		}
	}
}
