/*
 * Rebuilds the networks of a ladder body from its imported graphical elements, each network
 * holding box trees read from its rung ends back to the left rail. The caller runs
 * CollectParallelBranches first, then PrepareSubTreeGobs, because Input looks up _branchInputs for
 * every stub it matches. After that it calls CreateNetwork per network and ConnectLostTrees for
 * leftover blocks. It then uses CalculateNetworkInsertionIndex and MoveNetworkToIndex to place
 * networks, and SetCommentTitleAndLabel and SetLabel to apply texts. All steps share _processed,
 * which keeps built elements out of later groups, and the _networks and _texts maps filled by
 * Append and CreateNetwork.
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
	/// Builds the networks of an imported LD body. Each network the exporter wrote begins with its
	/// comment; its trees end in coils, output variables, jumps and returns, and are read back from
	/// there towards the left power rail: contacts in series become a wired AND, several connections
	/// into one element a wired OR, or the parallel branch whose tree outputs they are.
	/// </summary>
	internal class Builder
	{
		/// <summary>
		/// Suffix that IsNetworkTitle joins to two different prefixes, trying one key and then the
		/// other.
		/// </summary>
		private const string TitleDataName = "/plcopenxml/fbdelementtype";
		private const string JumpNegationDataName = "http://www.3s-software.com/plcopenxml/jump_negation";
		private const string ReturnNegationDataName = "http://www.3s-software.com/plcopenxml/return_negation";
		private const string InputParamTypesDataName = "http://www.3s-software.com/plcopenxml/inputparamtypes";
		private const string CallTypeDataName = "http://www.3s-software.com/plcopenxml/fbdcalltype";
		/// <summary>
		/// Key of the additional data whose document element holds the branch's mode attribute and
		/// its BranchInput and BranchTrees children.
		/// </summary>
		private const string ParallelBranchDataName = "http://www.3s-software.com/plcopenxml/ldparallelbranch";

		private readonly INWLImplementationObject _implObj;
		private readonly LD _ld;
		private readonly List<GraphicalObjectBase> _objects;
		private readonly IPLCopenXMLImportReporter _reporter;
		private readonly LeftPowerRail _leftPowerRail;
		/// <summary>
		/// Elements already built into a tree or taken as a comment, title, label or branch;
		/// GetUnProcessedElements leaves them out, so they start no further group or tree.
		/// </summary>
		private readonly HashSet<GraphicalObjectBase> _processed = new HashSet<GraphicalObjectBase>();
		/// <summary>
		/// Only AND boxes created by Series are listed, so Series widens a wired AND but never an
		/// AND box built from a real Block.
		/// </summary>
		private readonly HashSet<IBoxTreeBox> _wiredAnds = new HashSet<IBoxTreeBox>();
		/// <summary>
		/// Network appended for each id passed to Append; the insertion and move methods find
		/// networks here, and an unknown id means no network was made for it.
		/// </summary>
		private readonly LDictionary<ulong, INetwork> _networks = new LDictionary<ulong, INetwork>();
		/// <summary>
		/// Per network: slot 0 holds the comment, slot 1 the title, slot 2 the label; null or empty
		/// slots are skipped when applied.
		/// </summary>
		private readonly LDictionary<INetwork, string[]> _texts = new LDictionary<INetwork, string[]>();
		/// <summary>
		/// For each branch, the ids of the elements its input reads; they serve as the stop set, so
		/// walking a tree of the branch ends at the branch input instead of going on through it.
		/// </summary>
		private readonly LDictionary<ParallelBranchStub, HashSet<ulong>> _branchInputs = new LDictionary<ParallelBranchStub, HashSet<ulong>>();

		internal Builder(INWLImplementationObject implObj, LD ld, List<GraphicalObjectBase> objects, IPLCopenXMLImportReporter reporter, LeftPowerRail leftPowerRail)
		{
			_implObj = implObj;
			_ld = ld;
			_objects = objects;
			_reporter = reporter;
			_leftPowerRail = leftPowerRail;
			ParallelBranchStubs = new LDictionary<GraphicalObjectBase, ParallelBranchStub>();
		}

		/// <summary>
		/// Keyed by the branch's own graphical element; filled by CollectParallelBranches and
		/// scanned by Input to recognise a branch from its tree outputs.
		/// </summary>
		internal LDictionary<GraphicalObjectBase, ParallelBranchStub> ParallelBranchStubs { get; private set; }

		/// <summary>
		/// Reads each parallel branch's mode, input and tree outputs from its vendor element.
		/// </summary>
		internal void CollectParallelBranches()
		{
			// A missing BranchInput gives an empty connection point and a missing BranchTrees
			// gives no trees; the branch element is marked processed so it never counts as network
			// content.
			foreach (GraphicalObjectBase gob in _objects.Where(Common.IsParallelBranch))
			{
				XmlElement branch = gob.AddData[ParallelBranchDataName].DocumentElement;
				ConnectionPointIn input = ReadConnectionPointIn(branch["BranchInput"]);
				List<ConnectionPointIn> trees = new List<ConnectionPointIn>();
				if (branch["BranchTrees"] != null)
				{
					foreach (XmlElement tree in branch["BranchTrees"].ChildNodes.OfType<XmlElement>())
						trees.Add(ReadConnectionPointIn(tree));
				}
				// GetAttribute yields an empty string when the mode attribute is absent.
				ParallelBranchStubs[gob] = new ParallelBranchStub(gob.LocalId, branch.GetAttribute("mode"), input, trees);
				_processed.Add(gob);
			}
		}

		private ConnectionPointIn ReadConnectionPointIn(XmlElement holder)
		{
			// Both a missing holder and a holder without connectionPointIn give an empty
			// ConnectionPointIn.
			XmlElement cpi = holder != null ? holder["connectionPointIn"] : null;
			return cpi != null ? new ConnectionPointIn(cpi, _reporter) : new ConnectionPointIn();
		}

		/// <summary>
		/// The trees of a branch start where its input ends: the elements its input connects to.
		/// </summary>
		internal void PrepareSubTreeGobs()
		{
			foreach (ParallelBranchStub stub in ParallelBranchStubs.Values)
			{
				// A null list of connections is treated as no connections.
				IEnumerable<Connection> inputs = stub.Input.GetInputConnections() ?? Enumerable.Empty<Connection>();
				HashSet<ulong> ids = new HashSet<ulong>(inputs.Select(c => c.RefLocalId));
				// A branch input wired to nothing hangs on the left rail, so the rail's reserved
				// id becomes its only stop id.
				if (ids.Count == 0)
					ids.Add(Common.ReservedIdLeftPowerRail);
				_branchInputs[stub] = ids;
			}
		}

		internal List<GraphicalObjectBase> GetUnProcessedElements(List<GraphicalObjectBase> objects)
		{
			// Keeps the order of the given list, which CreateNetwork relies on when it cuts groups
			// at comments; power rails are never network content.
			return objects.Where(gob => !_processed.Contains(gob) && !(gob is LeftPowerRail) && !(gob is RightPowerRail)).ToList();
		}

		/// <summary>
		/// Starting from the left power rail, builds the next network: the elements from the next
		/// comment up to the one after it. Starting from an element, builds a network of that
		/// element's tree alone.
		/// </summary>
		internal void CreateNetwork(ulong id, GraphicalObjectBase start, bool bSingle)
		{
			INetwork network = new Network();
			// Single mode: an element that yields no tree, such as one with no target, adds no
			// network at all.
			if (bSingle)
			{
				IBoxTree tree = Tree(start);
				if (tree == null)
					return;
				network.AppendTree(tree);
				Append(id, network, start.LocalId);
				return;
			}
			List<GraphicalObjectBase> unprocessed = GetUnProcessedElements(_objects);
			// Example: unprocessed [A, C1, B, D, C2, E] with comments C1 and C2 gives nFirst 1,
			// nNext 4 and the group [C1, B, D]; A stays unprocessed until no comment is left, when
			// the whole remainder becomes one group.
			int nFirst = unprocessed.FindIndex(gob => gob is Comment);
			List<GraphicalObjectBase> group;
			if (nFirst < 0)
				group = unprocessed;
			else
			{
				int nNext = unprocessed.FindIndex(nFirst + 1, gob => gob is Comment);
				group = unprocessed.GetRange(nFirst, (nNext < 0 ? unprocessed.Count : nNext) - nFirst);
			}
			string[] texts = new string[3];
			foreach (GraphicalObjectBase gob in group)
			{
				// Each group holds at most one comment; if several titles or labels occur, the
				// last one read wins.
				if (gob is Comment)
					texts[0] = ((Comment)gob).Content;
				else if (gob is VendorElement && IsNetworkTitle((VendorElement)gob))
					texts[1] = ((VendorElement)gob).AlternativeText;
				else if (gob is Label)
					texts[2] = ((Label)gob).Name;
				else
					continue;
				_processed.Add(gob);
			}
			// The Where is evaluated lazily during the loop, so a coil already pulled into a
			// series chain by an earlier tree of this group is skipped.
			foreach (GraphicalObjectBase gob in group.Where(g => IsTerminalOutput(g) && !_processed.Contains(g)))
			{
				IBoxTree tree = Tree(gob);
				if (tree != null)
					network.AppendTree(tree);
			}
			// An empty, textless group is dropped only when no comment opened it; a group led by a
			// comment always gives a network, even an empty one.
			if (network.NetworkItemCount == 0 && texts.All(string.IsNullOrEmpty) && nFirst < 0)
				return;
			_texts[network] = texts;
			// The sorter is keyed by the group's first element; an empty group falls back to the
			// id itself.
			Append(id, network, group.Count > 0 ? group[0].LocalId : id);
		}

		private void Append(ulong id, INetwork network, ulong ulFirstElement)
		{
			// The sorter, the id map and the implementation object all receive the same network,
			// so later insertion and moving find it in each.
			_ld.NetworkSorter.Add(network, ulFirstElement);
			_networks[id] = network;
			_implObj.AppendNetwork(network);
		}

		/// <summary>
		/// Blocks that end a rung without a coil and that no network has taken get a network each.
		/// </summary>
		internal void ConnectLostTrees()
		{
			// ToList takes a snapshot before the loop, because building trees and appending
			// networks change _processed, which GetUnProcessedElements reads.
			foreach (Block block in GetUnProcessedElements(_objects).OfType<Block>().Where(b => IsRungEnd(b) && !_ld.IsStart(b)).ToList())
			{
				INetwork network = new Network();
				network.AppendTree(Tree(block));
				Append(block.LocalId, network, block.LocalId);
				// Empty texts let the apply passes handle these networks like any other; all slots
				// are null, so nothing is set.
				_texts[network] = new string[3];
			}
		}

		internal int CalculateNetworkInsertionIndex(ulong id)
		{
			INetwork network;
			// An id without a network is placed at the end of the list.
			return _networks.TryGetValue(id, out network) ? _ld.NetworkSorter.GetInsertionIndex(network, _implObj.NetworkList) : _implObj.NetworkList.Length;
		}

		internal void MoveNetworkToIndex(int nIndex, ulong id)
		{
			INetwork network;
			if (!_networks.TryGetValue(id, out network))
				return;
			int nCurrent = Array.IndexOf(_implObj.NetworkList, network);
			// A network not in the list, or already at the wanted index, is left alone.
			if (nCurrent < 0 || nCurrent == nIndex)
				return;
			_implObj.RemoveNetwork(nCurrent);
			// After the removal the list is one shorter, so Min keeps the index valid: with 5
			// networks, moving from 1 to 4 gives length 4 and inserts at 4, the end.
			_implObj.InsertNetwork(Math.Min(nIndex, _implObj.NetworkList.Length), network);
		}

		internal void SetCommentTitleAndLabel()
		{
			foreach (KeyValuePair<INetwork, string[]> texts in _texts)
			{
				// Only non-empty texts overwrite; the label in slot 2 is applied by SetLabel in
				// its own pass.
				if (!string.IsNullOrEmpty(texts.Value[0]))
					texts.Key.Comment = texts.Value[0];
				if (!string.IsNullOrEmpty(texts.Value[1]))
					texts.Key.Title = texts.Value[1];
			}
		}

		internal void SetLabel()
		{
			foreach (KeyValuePair<INetwork, string[]> texts in _texts)
			{
				if (!string.IsNullOrEmpty(texts.Value[2]))
					texts.Key.Label = texts.Value[2];
			}
		}

		private static bool IsNetworkTitle(VendorElement ve)
		{
			// With no additional data the element is never a title; otherwise the first key found
			// decides, and its text must be exactly "networktitle".
			XmlDocument doc = ve.AddData == null ? null : ve.AddData["http://www.vendor.example" + TitleDataName] ?? ve.AddData["http://www.3s-software.com" + TitleDataName];
			return doc != null && doc.DocumentElement != null && doc.DocumentElement.InnerText == "networktitle";
		}

		private bool IsTerminalOutput(GraphicalObjectBase gob)
		{
			// A block ends a rung without any target, so Tree turns it into its box instead of an
			// assignment.
			return (gob is Coil || gob is OutVariable || gob is Jump || gob is Return || gob is Block) && IsRungEnd(gob);
		}

		/// <summary>
		/// No element but the right power rail reads the element.
		/// </summary>
		private bool IsRungEnd(GraphicalObjectBase gob)
		{
			// Scans every object per call and counts alternative input connections too, since it
			// reads through Inputs.
			return !_objects.Any(o => !(o is RightPowerRail) && Inputs(o).Any(c => c.RefLocalId == gob.LocalId));
		}

		/// <summary>
		/// The tree ending in an element: coils written in series, an output variable, a jump or a
		/// return become one assignment with their targets in order; a block becomes its box.
		/// </summary>
		private IBoxTree Tree(GraphicalObjectBase gob)
		{
			// A block gets a fresh empty stop set, so its inputs are walked back to the left rail.
			if (gob is Block)
				return Element(gob.LocalId, new HashSet<ulong>());
			List<Operand> targets = new List<Operand>();
			GraphicalObjectBase current = gob;
			while (true)
			{
				// Example: contact K feeds coil C1, C1 feeds C2, C2 feeds C3; Tree(C3) collects
				// C3, then C2, then C1 and stops at K, giving targets [C1, C2, C3] fed by K's
				// tree.
				_processed.Add(current);
				// Inserting at the front keeps targets in left-to-right order.
				targets.Insert(0, Target(current));
				List<Connection> inputs = Inputs(current);
				GraphicalObjectBase previous = inputs.Count == 1 ? _ld[inputs[0].RefLocalId] : null;
				// The chain stops at any element that is not a coil, at more than one input, or at
				// a coil another tree has already taken, so no coil is absorbed twice.
				if (!(current is Coil) || !(previous is Coil) || _processed.Contains(previous))
					break;
				current = previous;
			}
			// targets[0] is the leftmost element; it is null when the start element is not a coil,
			// output variable, jump or return.
			if (targets[0] == null)
				return null;
			return new BoxTreeAssign(Input(Inputs(current), new HashSet<ulong>()), new OperandList(targets.ToArray()));
		}

		private Operand Target(GraphicalObjectBase gob)
		{
			Operand target;
			if (gob is Coil)
			{
				Coil coil = (Coil)gob;
				target = new Operand(coil.Variable);
				target.Flags.Negation = coil.Negated;
				target.Flags.Set = coil.Storage == StorageModifier.Set;
				target.Flags.Reset = coil.Storage == StorageModifier.Reset;
			}
			else if (gob is OutVariable)
			{
				OutVariable outVariable = (OutVariable)gob;
				target = new Operand(outVariable.Expression);
				target.Flags.Negation = outVariable.Negated;
			}
			else if (gob is Jump)
			{
				target = new Operand(((Jump)gob).Label);
				target.Flags.Jump = true;
				target.Flags.Negation = IsTrue(gob.AddData, JumpNegationDataName);
			}
			else if (gob is Return)
			{
				target = new Operand("RETURN");
				target.Flags.Return = true;
				target.Flags.Negation = IsTrue(gob.AddData, ReturnNegationDataName);
			}
			else
				return null;
			return target;
		}

		private List<Connection> Inputs(GraphicalObjectBase gob)
		{
			ConnectionPointIn alternative;
			// An alternative input connection registered for the element replaces its own
			// connections.
			if (_ld.AlternativeInputConnection.TryGetValue(gob, out alternative))
				return (alternative.GetInputConnections() ?? Enumerable.Empty<Connection>()).ToList();
			return (gob.GetInputConnections() ?? Enumerable.Empty<Connection>()).ToList();
		}

		/// <summary>
		/// What a set of connections carries: nothing (null) from the left rail or a branch's
		/// start; a parallel branch whose tree outputs they are; else the wired OR of their sources.
		/// </summary>
		private IBoxTree Input(List<Connection> connections, HashSet<ulong> stop)
		{
			// No connections means the element hangs on the left rail, which carries nothing.
			if (connections.Count == 0)
				return null;
			if (connections.Count == 1)
				return Element(connections[0].RefLocalId, stop);
			// Example: a branch whose trees end in elements 7 and 9 matches connections from 9 and
			// 7; SetEquals ignores order and duplicates.
			HashSet<ulong> ids = new HashSet<ulong>(connections.Select(c => c.RefLocalId));
			foreach (ParallelBranchStub stub in ParallelBranchStubs.Values)
			{
				HashSet<ulong> outputs = new HashSet<ulong>(stub.Trees.SelectMany(t => t.GetInputConnections() ?? Enumerable.Empty<Connection>()).Select(c => c.RefLocalId));
				if (outputs.SetEquals(ids))
				{
					IBoxTree input = Input((stub.Input.GetInputConnections() ?? Enumerable.Empty<Connection>()).ToList(), stop);
					// Each tree is walked with the branch's start ids as stop set, so it ends at
					// the branch input; an empty tree becomes an empty operand.
					IBoxTree[] trees = stub.Trees.Select(t => Input((t.GetInputConnections() ?? Enumerable.Empty<Connection>()).ToList(), _branchInputs[stub]) ?? Empty()).ToArray();
					return new BoxTreeParallel(input, trees, stub.Mode);
				}
			}
			// Without a matching branch the sources form a wired OR; a source that yields null,
			// such as the left rail, becomes an empty operand.
			IBoxTree[] inputs = connections.Select(c => Element(c.RefLocalId, stop) ?? Empty()).ToArray();
			return new BoxTreeBox("OR", Operator.None, null, inputs, null, null, new OperandList(new IOperand[] { null }));
		}

		private static IBoxTree Empty()
		{
			return new BoxTreeOperand(new Operand(string.Empty));
		}

		private IBoxTree Element(ulong id, HashSet<ulong> stop)
		{
			GraphicalObjectBase gob = _ld[id];
			// The left rail, an unknown id and the stop ids all end the walk with null.
			if (gob == null || gob is LeftPowerRail || stop.Contains(id))
				return null;
			_processed.Add(gob);
			if (gob is Contact)
			{
				Contact contact = (Contact)gob;
				BoxTreeOperand operand = new BoxTreeOperand(new Operand(contact.Variable));
				operand.Flags.Negation = contact.Negated;
				operand.Flags.Rtrig = contact.Edge == EdgeModifier.Rising;
				operand.Flags.Ftrig = contact.Edge == EdgeModifier.Falling;
				// The contact's own input is built first and the contact is then put in series
				// behind it.
				return Series(Input(Inputs(gob), stop), operand);
			}
			if (gob is InVariable)
			{
				InVariable variable = (InVariable)gob;
				BoxTreeOperand operand = new BoxTreeOperand(new Operand(variable.Expression));
				operand.Flags.Negation = variable.Negated;
				return operand;
			}
			if (gob is Coil)
			{
				Operand target = Target(gob);
				// A coil read by another element becomes an assignment used as a value; with no
				// input it assigns an empty operand.
				return Series(null, new BoxTreeAssign(Input(Inputs(gob), stop) ?? Empty(), new OperandList(target)));
			}
			if (gob is Block)
				return Box((Block)gob, stop);
			// Any other element kind is reported and replaced by an empty operand, so building
			// goes on.
			_reporter.ReportWarning(Strings.PLCopenXMLUnsupportedConnection + " " + gob.LocalId);
			return Empty();
		}

		/// <summary>
		/// An element in series behind what comes before it: the two become a wired AND, or the
		/// element joins the AND the series already is.
		/// </summary>
		private IBoxTree Series(IBoxTree previous, IBoxTree element)
		{
			if (previous == null)
				return element;
			IBoxTreeBox and = previous as IBoxTreeBox;
			// Example: contacts a and b give AND(a, b); contact c behind them widens the same box
			// to AND(a, b, c) and adds one default flags entry, so InputFlags stays aligned with
			// InputItemList.
			if (and != null && _wiredAnds.Contains(and))
			{
				((BoxTreeBox)and).InputItemList = and.InputItemList.Concat(new[] { element }).ToArray();
				((BoxTreeBox)and).InputFlags = ((BoxTreeBox)and).InputFlags.Concat(new IFlags2[] { new Flags() }).ToArray();
				return and;
			}
			BoxTreeBox box = new BoxTreeBox("AND", Operator.None, null, new[] { previous, element }, null, null, new OperandList(new IOperand[] { null }));
			_wiredAnds.Add(box);
			return box;
		}

		private IBoxTree Box(Block block, HashSet<ulong> stop)
		{
			// One tree per input variable; a missing connection point or connection gives an empty
			// operand.
			IBoxTree[] inputs = block.InputVariables.Select(v => Input((v.ConnectionPointIn?.GetInputConnections() ?? Enumerable.Empty<Connection>()).ToList(), stop) ?? Empty()).ToArray();
			XmlDocument types = block.AddData != null ? block.AddData[InputParamTypesDataName] : null;
			// The types are space-separated and assigned by position: "BOOL INT" with three inputs
			// gives ["BOOL", "INT", ""].
			string[] written = types != null && types.DocumentElement != null ? types.DocumentElement.InnerText.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
			string[] inTypes = block.InputVariables.Select((v, i) => i < written.Length ? written[i] : string.Empty).ToArray();
			// An output gets an operand only when its expression is non-empty; otherwise its slot
			// stays null.
			IOperand[] outputs = block.OutputVariables.Select(v => string.IsNullOrEmpty(v.ConnectionPointOut?.Expression) ? null : (IOperand)new Operand(v.ConnectionPointOut.Expression)).ToArray();
			XmlDocument callType = block.AddData != null ? block.AddData[CallTypeDataName] : null;
			Operator op = Operator.None;
			// A missing or unknown call type leaves Operator.None.
			switch (callType != null && callType.DocumentElement != null ? callType.DocumentElement.InnerText : null)
			{
				case "functionblock": op = Operator.FunctionBlock; break;
				case "function": op = Operator.Function; break;
				case "program": op = Operator.Program; break;
				case "method": op = Operator.Method; break;
				case "action": op = Operator.Action; break;
			}
			return new BoxTreeBox(block.TypeName, op, new Operand(block.InstanceName), inputs,
				new ParamList(block.InputVariables.Select(v => v.FormalParameter).ToArray(), inTypes),
				new ParamList(block.OutputVariables.Select(v => v.FormalParameter).ToArray(), null), new OperandList(outputs));
		}

		private static bool IsTrue(AddData addData, string stDataName)
		{
			XmlDocument doc = addData != null ? addData[stDataName] : null;
			// The text must be exactly "true"; the comparison is case-sensitive, so "True" reads
			// as false.
			return doc != null && doc.DocumentElement != null && doc.DocumentElement.InnerText == "true";
		}
	}
}
