/*
 * Tests of the NWL implementation objects, which cover four things: how implicit variables are
 * named, and how those names depend on the compiler version; which implicit variables and ST
 * snippets FBD, LD and IL bodies produce; PLCopenXML export and import of these bodies; and one
 * scripted run of the host process that imports, compiles and builds a set of programs. Most tests
 * build a body with CreateFbdBody, which registers an owning program in project 88. They read
 * results inside WithCompilerVersion and then call Remove before asserting. The compiler version
 * and object manager are process-wide singletons, so each test that changes the compiler version
 * restores it in a finally block. NWLProgramStartTests runs the external process only once, and
 * each of its tests reads one section of the shared output by index.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.POUObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Groups the unit tests of implicit-variable naming, snippet generation and PLCopenXML round
	/// trips for NWL bodies that belong to project 88.
	/// </summary>
	public class NWLImplicitVariablesTests
	{
		/// <summary>
		/// ImplVarList builds every name as "__" plus the POU name, then a kind marker and the ids.
		/// A null POU name drops the POU part together with its trailing "__", as the last
		/// assertion shows.
		/// </summary>
		[Fact]
		public void ImplVarList_NamesEachKindOfVariableAfterThePouAndKeepsTheFirstOfAName()
		{
			var list = new ImplVarList("PLC_PRG");

			// A sub-index of 0 adds no suffix. No type is given here, so the variable gets
			// "__LAZY", which the GetVar assertion below confirms.
			Assert.Equal("__PLC_PRG__ImpVar5", list.Add(5, 0).Name);
			// A non-zero sub-index is appended after an underscore: (5, 2) gives "ImpVar5_2".
			Assert.Equal("__PLC_PRG__ImpVar5_2", list.Add(5, 2, "INT").Name);
			// AddEn names the variable "EN" plus the id and always types it BOOL.
			ImplicitVariable en = list.AddEn(7);
			Assert.Equal(new[] { "__PLC_PRG__EN7", "BOOL" }, new[] { en.Name, en.Type });
			// With false the trigger is an F_TRIG, and its name "FT12_3" joins the two ids with an
			// underscore.
			ImplicitVariable trigger = list.AddTrigger(12, 3, false);
			Assert.Equal(new[] { "__PLC_PRG__FT12_3", "F_TRIG" }, new[] { trigger.Name, trigger.Type });
			Assert.Equal("__PLC_PRG__P_OUT4", list.AddParallelBranch(4, false).Name);
			// A legacy branch takes the given text after a single underscore, with no kind marker
			// and no ids.
			Assert.Equal("__PLC_PRG_x", list.AddLegacyBranch("x").Name);
			// Every generated variable is hidden; a name that is there already is not added again.
			Assert.All(list.List, v => Assert.Equal("hide", v.Attributes.Single().Name));
			// (5, 0) already exists, so nothing is added and null comes back. The first entry's
			// "__LAZY" type is kept and is not replaced by BOOL.
			Assert.Null(list.Add(5, 0, "BOOL"));
			Assert.Equal("__LAZY", list.GetVar(5, 0).Type);
			// An id that was never added gives an empty string, not null.
			Assert.Equal(string.Empty, list.GetName(6, 0));
			Assert.Equal("__ImpVar5", new ImplVarList(null).Add(5, 0).Name);
		}

		/// <summary>
		/// ImplicitVariablesList chooses its naming scheme from the compiler version in effect at
		/// each Add call, not when the list is created. Duplicates are judged by the generated
		/// name: the two (A, 5, 0) calls under different versions give different names, so both are
		/// kept. The second (A, 5, 2) call under 3.4.3 repeats a name and is dropped. That is how
		/// five calls end up as four names.
		/// </summary>
		[Fact]
		public void ImplicitVariablesList_NamesVariablesByTheCompilerVersion()
		{
			// The cast to the host implementation exposes a settable CompilerVersion. That setting
			// is global, which is why the old value is restored in the finally block.
			var versions = (HostCompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>();
			Version old = versions.CompilerVersion;
			try
			{
				var list = new ImplicitVariablesList();
				versions.CompilerVersion = new Version(3, 5, 1, 0);
				list.Add("A", 5, 0);
				list.Add(null, 5, 1);
				versions.CompilerVersion = new Version(3, 4, 4, 0);
				list.Add("A", 5, 0);
				versions.CompilerVersion = new Version(3, 4, 3, 0);
				list.Add("A", 5, 2);
				list.Add("A", 5, 2);

				// Worked through: 3.5.1 gives "__A__ImpVar5" and, with a null POU and sub-index 1,
				// "__ImpVar5_1". 3.4.4 moves the POU in front: "A____ImpVar5". 3.4.3 puts the
				// separator before the id: "A__ImpVar__5_2".
				Assert.Equal(new[] { "__A__ImpVar5", "__ImpVar5_1", "A____ImpVar5", "A__ImpVar__5_2" }, list.List.Select(v => v.Name).ToArray());
				Assert.True(list.Contains("A", 5, 2));
				// Contains and GetName match on the POU name as well, so the same ids under POU
				// "B" find nothing and give an empty string.
				Assert.Equal(string.Empty, list.GetName("B", 5, 2));
			}
			finally
			{
				versions.CompilerVersion = old;
			}
		}

		// An FBD body made by the host's NWL implementation factory, owned by a program of the project 88.
		internal static HostNWLImplementationObject CreateFbdBody(string stName, string stDeclaration)
		{
			// The GUID selects the host's NWL implementation factory. The cast below holds only
			// while that factory returns HostNWLImplementationObject.
			var factory = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(new Guid("{c2e2244b-c806-41b4-8ad3-7a0e25ce1393}"));
			var body = (HostNWLImplementationObject)factory.Create();
			// Setting Implementation is what makes the program the body's owner. Remove and the
			// export helper both rely on that owner to find the object.
			var pou = new HostPOUObject { DeclarationText = stDeclaration };
			pou.Implementation = body;
			// The program is added at the root of project 88 (Guid.Empty parent, position -1).
			// Each caller must pass the body to Remove, or the program stays in the shared
			// project.
			ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(88, Guid.Empty, Guid.NewGuid(), pou, stName, -1);
			return body;
		}

		internal static void Remove(HostNWLImplementationObject body)
		{
			// Removes the owning program by its object guid, so the body must still be attached to
			// an owner when this is called.
			ComponentManager.Singleton.GetSystemInstance<IObjectManager>().RemoveObject(88, body.OwnerObject.MetaObject.ObjectGuid);
		}

		/// <summary>
		/// Sets the global compiler version, runs the delegate and restores the old version even if
		/// the delegate throws. Any value that depends on the version must therefore be computed
		/// inside run.
		/// </summary>
		internal static T WithCompilerVersion<T>(Version version, Func<T> run)
		{
			var versions = (HostCompilerVersionManager)ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>();
			Version old = versions.CompilerVersion;
			versions.CompilerVersion = version;
			try { return run(); }
			finally { versions.CompilerVersion = old; }
		}

		// x := a(rising edge) AND b; a branch of c; a box with ENO and an unconnected output.
		private static HostNWLImplementationObject CreateBodyWithThreeNetworks(string stDeclaration)
		{
			var body = CreateFbdBody("PLC_PRG", stDeclaration);
			var a = new BoxTreeOperand(new Operand("a"));
			// The rising-edge flag on operand a is what later produces an R_TRIG variable named
			// "__RT" plus the operand's id.
			a.Flags.Rtrig = true;
			var and = new BoxTreeBox("AND", Operator.None, null, new IBoxTree[] { a, new BoxTreeOperand(new Operand("b")) }, null, null, null);
			var network = new Network();
			network.AppendTree(new BoxTreeAssign(and, new OperandList(new Operand("x"))));
			body.AppendNetwork(network);
			network = new Network();
			// The demux with 3 shows up in the declaration snippet as "__B3" of type "__LAZY".
			network.AppendTree(new BoxTreeDemux(3, new BoxTreeOperand(new Operand("c"))));
			body.AppendNetwork(network);
			network = new Network();
			// "?" in the output list marks the second output as unconnected. The snippet tests
			// show that this output gets its own implicit variable.
			var move = new BoxTreeBox("MOVE", Operator.None, null, new IBoxTree[] { new BoxTreeOperand(new Operand("e")), new BoxTreeOperand(new Operand("d")) }, null,
				null, new OperandList(new Operand("y"), new Operand("?"))) { En = true, Eno = true };
			network.AppendTree(move);
			body.AppendNetwork(network);
			return body;
		}

		[Fact]
		public void DeclarationSnippet_DeclaresTheEdgeBranchAndEnoVariablesOfTheNetworks()
		{
			var body = CreateBodyWithThreeNetworks("PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR\r\n");
			// Version 3.5.16 selects the naming scheme that all the expected strings in this and
			// the following tests assume.
			string decl = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.GetDeclarationSnippet());
			// Removing happens before the asserts, and the ids are read from the detached body
			// afterwards. This works because the trees stay reachable from the body after its
			// owner is removed.
			Remove(body);

			// The rising-edge variable is named after the id of the AND box's first input, which
			// is a, not after the box or the network.
			int a = ((IBoxTreeBox)((IBoxTreeAssign)body.GetNetwork(0).GetTree(0)).RValue).InputItemList[0].Id;
			int move = body.GetNetwork(2).GetTree(0).Id;
			// The declarations come in network order: the edge trigger of network 0, the branch of
			// network 1, then the EN/ENO flag of network 2, each hidden and under "{implicit on}".
			Assert.Equal("VAR\r\n\t{implicit on}\r\n"
				+ "\t{attribute 'hide'} __RT" + a + " : R_TRIG;\r\n"
				+ "\t{attribute 'hide'} __B3 : __LAZY;\r\n"
				+ "\t{attribute 'hide'} __ENENO" + move + " : BOOL;\r\n"
				+ "END_VAR\r\n", decl);
		}

		[Fact]
		public void ImplicitVariables_NameTheTopLevelEnoBoxAndItsUnconnectedOutput()
		{
			var body = CreateBodyWithThreeNetworks("PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR\r\n");
			// ImplicitVariables lists only the box-level variables of network 2: one named by the
			// MOVE box's id and one by its unconnected second output. The edge and branch
			// variables appear only in the declaration snippet.
			var names = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.ImplicitVariables.Select(v => v.Name).ToArray());
			Remove(body);

			var move = (IBoxTreeBox)body.GetNetwork(2).GetTree(0);
			Assert.Equal(new[] { "__ImpVar" + move.Id, "__ImpVar" + move.Outputs.List[1].Id }, names);

			// A box with ENO and no EN names them as well.
			body = CreateFbdBody("PLC_PRG", "PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR\r\n");
			var network = new Network();
			// With En false and Eno true, the box still needs both variables, so the expected
			// names match the first case.
			move = new BoxTreeBox("MOVE", Operator.None, null, new IBoxTree[] { new BoxTreeOperand(new Operand("d")) }, null,
				null, new OperandList(new Operand("y"), new Operand("?"))) { En = false, Eno = true };
			network.AppendTree(move);
			body.AppendNetwork(network);
			names = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.ImplicitVariables.Select(v => v.Name).ToArray());
			Remove(body);

			Assert.Equal(new[] { "__ImpVar" + move.Id, "__ImpVar" + move.Outputs.List[1].Id }, names);
		}

		// In an IL network a value loaded and not stored before an unconditional jump, and one still open at the end, need a variable;
		// a conditional jump consumes the value.
		[Fact]
		public void ImplicitVariables_OfAnIlNetworkAreTheValuesLeftOpen()
		{
			// The IL lines trace to two open values. LD a then ADD b leaves a value open at the
			// unconditional JMP, so a variable is named by the JMP's id. LD c is consumed by JMPC.
			// LD d is still open at the end of the network, so a variable is named by the
			// network's id.
			var body = CreateFbdBody("PRG_IL", "PROGRAM PRG_IL\r\nVAR\r\nEND_VAR\r\n");
			var network = new Network { ILActive = true };
			var jmp = new ILStatement(null, "JMP", "l1", null);
			foreach (var line in new[] { new ILStatement(null, "LD", "a", null), new ILStatement(null, "ADD", "b", null), jmp,
				new ILStatement(null, "LD", "c", null), new ILStatement(null, "JMPC", "l2", null), new ILStatement(null, "LD", "d", null) })
				network.AppendILLine(line);
			body.AppendNetwork(network);
			var names = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.ImplicitVariables.Select(v => v.Name).ToArray());
			Remove(body);

			Assert.Equal(new[] { "__ImpVar" + jmp.Id, "__ImpVar" + network.Id }, names);
		}

		// An empty line of an IL network, with no operator and no operand object, is skipped: the value loaded before it and
		// stored after it needs no variable.
		[Fact]
		public void ImplicitVariables_OfAnIlNetworkSkipAnEmptyLine()
		{
			var body = CreateFbdBody("PRG_IL_EMPTY", "PROGRAM PRG_IL_EMPTY\r\nVAR\r\nEND_VAR\r\n");
			var network = new Network { ILActive = true };
			network.AppendILLine(new ILStatement(null, "LD", "a", null));
			// A fake statement whose PreFix and PostFix are empty strings. It stands between LD
			// and ST, and the value passes through it without needing a variable.
			network.AppendILLine(Product.Tests.Redundancy.Fake<IILStatement>.Of("PreFix", "", "PostFix", ""));
			network.AppendILLine(new ILStatement(null, "ST", "b", null));
			body.AppendNetwork(network);
			var names = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.ImplicitVariables.Select(v => v.Name).ToArray());
			Remove(body);

			Assert.Empty(names);
		}

		// An operator box with an open input (no tree at it) passes the implicit variables and the declaration snippet; its other
		// inputs are still read: the rising edge of a is declared.
		[Fact]
		public void ImplicitVariablesAndDeclarationSnippet_PassAnOpenInputOfAnOperatorBox()
		{
			var body = CreateFbdBody("PLC_PRG", "PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR\r\n");
			var a = new BoxTreeOperand(new Operand("a"));
			a.Flags.Rtrig = true;
			var network = new Network();
			// The null first input is an open input of ADD. The walk must skip it and still reach
			// a, whose rising edge is the only declaration expected.
			network.AppendTree(new BoxTreeAssign(new BoxTreeBox("ADD", Operator.None, null, new IBoxTree[] { null, a }, null, null, null), new OperandList(new Operand("x"))));
			body.AppendNetwork(network);
			var names = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.ImplicitVariables.Select(v => v.Name).ToArray());
			string decl = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.GetDeclarationSnippet());
			Remove(body);

			// An open input adds no implicit variable to the list, even though the declaration
			// snippet still contains the edge trigger.
			Assert.Empty(names);
			Assert.Equal("VAR\r\n\t{implicit on}\r\n\t{attribute 'hide'} __RT" + a.Id + " : R_TRIG;\r\nEND_VAR\r\n", decl);
		}

		// A network calling the block instance t1 (its output Q to q) and a network assigning a AND b to x, compiled to ST.
		[Fact]
		public void ImplementationSnippet_CompilesABoxCallAndAnAssignment()
		{
			var body = CreateFbdBody("PLC_PRG", "PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR\r\n");
			var network = new Network();
			// A call box with instance t1. Its inputs pair with the IN and PT parameter names in
			// order. Only the first output, Q, is wired (to q); ET has a null operand and is not
			// assigned.
			network.AppendTree(new BoxTreeBox("TON", Operator.Call, new Operand("t1"), new IBoxTree[] { new BoxTreeOperand(new Operand("a")), new BoxTreeOperand(new Operand("pt")) },
				new ParamList(new[] { "IN", "PT" }, null), new ParamList(new[] { "Q", "ET" }, null), new OperandList(new Operand("q"), null)));
			body.AppendNetwork(network);
			network = new Network();
			var and = new BoxTreeBox("AND", Operator.None, null, new IBoxTree[] { new BoxTreeOperand(new Operand("a")), new BoxTreeOperand(new Operand("b")) }, null, null, null);
			network.AppendTree(new BoxTreeAssign(and, new OperandList(new Operand("x"))));
			body.AppendNetwork(network);
			string st = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.GetImplementationSnippet());
			Remove(body);

			// On 3.5.16 the call passes the inputs only, and the wired output becomes a separate
			// "q := t1.Q" line. The AND assignment becomes an infix expression.
			Assert.Equal("t1(IN := a, PT := pt);\r\nq := t1.Q;\r\nx := a AND b;\r\n", st);
		}

		// A MOVE with EN/ENO runs only when its EN is set and gives ENO to its declared variable; a negated assignment gets a warning.
		[Fact]
		public void ImplementationSnippet_GuardsAnEnEnoBoxAndWarnsOfANegatedAssignment()
		{
			var body = CreateFbdBody("PLC_PRG", "PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR\r\n");
			var network = new Network();
			// The first input, en, feeds the EN pin. The null first operand leaves the ENO output
			// unwired to a variable, and d is moved to z.
			var move = new BoxTreeBox("MOVE", Operator.None, null, new IBoxTree[] { new BoxTreeOperand(new Operand("en")), new BoxTreeOperand(new Operand("d")) }, null,
				null, new OperandList(null, new Operand("z"))) { En = true, Eno = true };
			network.AppendTree(move);
			var assign = new BoxTreeAssign(new BoxTreeOperand(new Operand("k")), new OperandList(new Operand("m")));
			// Negation2 on the assignment produces "NOT k" in the ST together with a warning.
			assign.Flags.Negation2 = true;
			network.AppendTree(assign);
			body.AppendNetwork(network);
			// GetStructuredDeclarationSnippet needs a language model builder from the versioned
			// manager interface. Its two out values are not used here.
			var builder = ((ILanguageModelManager17)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).CreateLanguageModelBuilder();
			Operator typeOfCase;
			string selector;
			string decl = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.GetStructuredDeclarationSnippet(builder, out typeOfCase, out selector).ToString());
			string st = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.GetImplementationSnippet());
			Remove(body);

			string enEno = "__ENENO" + move.Id;
			// Two BOOL variables are declared: "__ENENO" plus the box id holds EN, and "__ImpVar"
			// plus the box id receives ENO after the guarded call.
			Assert.Equal("VAR\r\n\t{implicit on}\r\n\t{attribute 'hide'} " + enEno + " : BOOL;\r\n\t{attribute 'hide'} __ImpVar" + move.Id + " : BOOL;\r\nEND_VAR\r\n", decl);
			// The MOVE runs only inside the IF on the EN flag. Only the text up to and including
			// "{warning '" (10 characters) is compared, so the wording of the warning is left
			// open.
			Assert.Equal(enEno + " := en;\r\nIF " + enEno + " THEN\r\n\tz := MOVE(d);\r\nEND_IF;\r\n__ImpVar" + move.Id + " := " + enEno + ";\r\n"
				+ "m := NOT k;\r\n{warning '", st.Substring(0, st.IndexOf("{warning '") + 10));
		}

		// On an older compiler a block call with EN whose EN input is open passes each other input to its own parameter.
		[Fact]
		public void ImplementationSnippet_OnAnOlderCompilerPassesTheInputsOfACallWithAnOpenEn()
		{
			var body = CreateFbdBody("PLC_PRG", "PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR\r\n");
			var network = new Network();
			// The EN input is an operand with an empty name, so EN counts as open. IN and PT take
			// the second and third inputs.
			network.AppendTree(new BoxTreeBox("TON", Operator.Call, new Operand("t1"), new IBoxTree[] { Var(""), Var("a"), Var("pt") },
				new ParamList(new[] { "EN", "IN", "PT" }, null), new ParamList(new[] { "Q", "ET" }, null), new OperandList(new Operand("q"), null)) { En = true });
			body.AppendNetwork(network);
			string st = WithCompilerVersion(new Version(3, 5, 1, 0), () => body.GetImplementationSnippet());
			Remove(body);

			// On 3.5.1 the wired output is passed inside the call as "Q => q". On 3.5.16 it would
			// be a separate "q := t1.Q" line, as the earlier test shows.
			Assert.Equal("t1(IN := a, PT := pt, Q => q);\r\n", st);
		}

		// A negated block call without EN/ENO on top of its network assigns no EN/ENO variable.
		[Fact]
		public void ImplementationSnippet_OfANegatedCallWithoutEnEnoAssignsNoEnoVariable()
		{
			var body = CreateFbdBody("PLC_PRG", "PROGRAM PLC_PRG\r\nVAR\r\nEND_VAR\r\n");
			var network = new Network();
			var ton = new BoxTreeBox("TON", Operator.Call, new Operand("t1"), new IBoxTree[] { Var("a"), Var("pt") },
				new ParamList(new[] { "IN", "PT" }, null), new ParamList(new[] { "Q", "ET" }, null), new OperandList(new Operand("q"), null));
			// Without En or Eno set, the negation flag on the call adds no EN/ENO variable, so the
			// ST equals the plain call's.
			ton.Flags.Negation2 = true;
			network.AppendTree(ton);
			body.AppendNetwork(network);
			string st = WithCompilerVersion(new Version(3, 5, 16, 0), () => body.GetImplementationSnippet());
			Remove(body);

			Assert.Equal("t1(IN := a, PT := pt);\r\nq := t1.Q;\r\n", st);
		}

		/// <summary>
		/// Collects every error, warning and skipped object name, from both export and import, into
		/// one list. Tests assert that the list is empty or check its exact messages.
		/// </summary>
		private class Reporter : IPLCopenXMLExportReporter, IPLCopenXMLImportReporter
		{
			public readonly List<string> Messages = new List<string>();
			public void ReportError(int nProjectHandle, Guid objectGuid, string stMessage) { Messages.Add(stMessage); }
			public void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage) { Messages.Add(stMessage); }
			public void ReportError(string stMessage) { Messages.Add(stMessage); }
			public void ReportWarning(string stMessage) { Messages.Add(stMessage); }
			public void ReportSkipped(string stObjectName) { Messages.Add(stObjectName); }
		}

		private static BoxTreeBox Box(string stType, params IBoxTree[] inputs)
		{
			// Every box built here declares exactly two unnamed INT inputs and one unnamed INT
			// output with a null operand, whatever number of inputs is passed.
			return new BoxTreeBox(stType, Operator.None, null, inputs, new ParamList(new[] { "", "" }, new[] { "INT", "INT" }),
				new ParamList(new[] { "" }, new[] { "INT" }), new OperandList(new IOperand[] { null }));
		}

		private static BoxTreeOperand Var(string stName)
		{
			return new BoxTreeOperand(new Operand(stName));
		}

		// The host's PLCopenXML export hands the FBD body to 088's FBD writer, its import to 088's FBD reader.
		private static string ExportAndImport(HostNWLImplementationObject body, Reporter reporter)
		{
			// The two GUIDs select the host's PLCopenXML export and import services, which hand
			// FBD bodies to the FBD writer and reader.
			var export = ComponentManager.Singleton.CreateInstance<IPLCopenXMLExportService>(new Guid("{7E2F4A83-9C5D-4A0E-BF39-2A3B4C5D6E7F}"));
			var import = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(new Guid("{8F3A5B94-AD6E-4B1F-8C4A-3B4C5D6E7F80}"));
			var stream = new MemoryStream();
			// The body's owning program is exported to an in-memory stream. The stream is rewound,
			// and the same bytes are then imported back into project 88 at its root.
			export.Export(88, new[] { export.CreateExportObject(88, body.OwnerObject.MetaObject.ObjectGuid) }, stream, reporter);
			stream.Position = 0;
			IPLCopenXMLFile file = import.Open(stream);
			import.Import(88, Guid.Empty, file, file.Objects, true, reporter);
			// ToArray returns the whole buffer regardless of Position, so the exported XML is
			// returned even though the import has already read the stream.
			return System.Text.Encoding.UTF8.GetString(stream.ToArray());
		}

		private static INWLImplementationObject Imported(string stName)
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			// Single throws unless exactly one object named stName is in project 88 after the
			// import.
			var meta = objectMgr.GetObjectToRead(88, objectMgr.GetAllObjects(88, stName).Single());
			return (INWLImplementationObject)((IPOUObject)meta.Object).Implementation;
		}

		// The host's PLCopenXML import of a program stName whose FBD body is stFbd, read by 088's FBD reader; returns what it reported.
		private static Reporter ImportFbd(string stName, string stFbd)
		{
			// Builds a minimal PLCopen project with one program under a fresh GUID. xmlns='' puts
			// the FBD elements into no namespace.
			string xml = "<project xmlns='http://www.plcopen.org/xml/tc6_0200'><types><pous><pou name='" + stName + "' guid='" + Guid.NewGuid() + "' parentGuid='" + Guid.Empty + "'>"
				+ "<interface><textDeclaration>PROGRAM " + stName + "</textDeclaration></interface><body><FBD xmlns=''>" + stFbd + "</FBD></body></pou></pous></types></project>";
			var import = ComponentManager.Singleton.CreateInstance<IPLCopenXMLImportService>(new Guid("{8F3A5B94-AD6E-4B1F-8C4A-3B4C5D6E7F80}"));
			var reporter = new Reporter();
			IPLCopenXMLFile file = import.Open(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)));
			import.Import(88, Guid.Empty, file, file.Objects, true, reporter);
			return reporter;
		}

		[Fact]
		public void FbdBody_OfThreeBoxesIsExportedAndReadBack()
		{
			var body = CreateFbdBody("PRG_FBD", "PROGRAM PRG_FBD\r\nVAR\r\n\ta, b, c, d, x : INT;\r\nEND_VAR\r\n");
			var network = new Network { Title = "Sum of products", Comment = "three boxes" };
			network.AppendTree(new BoxTreeAssign(Box("ADD", Box("MUL", Var("a"), Var("b")), Box("SUB", Var("c"), Var("d"))), new OperandList(new Operand("x"))));
			body.AppendNetwork(network);
			var reporter = new Reporter();

			string xml = ExportAndImport(body, reporter);
			var read = Imported("PRG_FBD");
			Remove((HostNWLImplementationObject)read);

			// Splitting on "<block " and subtracting one counts the block elements: ADD, MUL and
			// SUB give 3.
			Assert.Equal(3, xml.Split(new[] { "<block " }, StringSplitOptions.None).Length - 1);
			Assert.Empty(reporter.Messages);
			Assert.Equal("Fbd", read.DefaultViewMode);
			INetwork nw = Assert.Single(read.NetworkList);
			Assert.Equal(new[] { "Sum of products", "three boxes" }, new[] { nw.Title, nw.Comment });
			var assign = Assert.IsAssignableFrom<IBoxTreeAssign>(nw.GetTree(0));
			Assert.Equal("x", assign.Outputs.List.Single().OperandExpr);
			var add = Assert.IsAssignableFrom<IBoxTreeBox>(assign.RValue);
			Assert.Equal("ADD", add.BoxType);
			// The reader rebuilds the nesting: ADD's inputs are the MUL and SUB boxes, in the
			// order they were written, each with its two operands.
			Assert.Equal(new[] { "MUL:a,b", "SUB:c,d" }, add.InputItemList.Cast<IBoxTreeBox>()
				.Select(b => b.BoxType + ":" + string.Join(",", b.InputItemList.Cast<IBoxTreeOperand>().Select(o => o.Operand.OperandExpr))).ToArray());
			// The unnamed parameter names written by Box come back as empty strings.
			Assert.Equal(new[] { "", "" }, add.InputParams.Names);
		}

		[Fact]
		public void LdBody_WithAParallelBranchIsExportedAndReadBack()
		{
			var body = CreateFbdBody("PRG_LD", "PROGRAM PRG_LD\r\nVAR\r\n\ta, b, c, x : BOOL;\r\nEND_VAR\r\n");
			// The view mode selects the LD writer, and the reader restores "Ld" as the body's view
			// mode.
			body.DefaultViewMode = "Ld";
			var network = new Network { Label = "Rung1" };
			// The parallel branch takes a as its input and b and c as the trees of its branches.
			// It feeds the assignment to x.
			network.AppendTree(new BoxTreeAssign(new BoxTreeParallel(Var("a"), new IBoxTree[] { Var("b"), Var("c") }, OperationMode.Sequential),
				new OperandList(new Operand("x"))));
			body.AppendNetwork(network);
			var reporter = new Reporter();

			string xml = ExportAndImport(body, reporter);
			var read = Imported("PRG_LD");
			Remove((HostNWLImplementationObject)read);

			// The branch's trees are contacts; the branch is a vendor element that keeps its input and tree outputs.
			Assert.Equal(2, xml.Split(new[] { "<contact " }, StringSplitOptions.None).Length - 1);
			// The branch is written as a vendor-specific element, so the reader can rebuild the
			// same BoxTreeParallel instead of plain contacts.
			Assert.Contains("ldparallelbranch", xml);
			Assert.Empty(reporter.Messages);
			Assert.Equal("Ld", read.DefaultViewMode);
			INetwork nw = Assert.Single(read.NetworkList);
			Assert.Equal("Rung1", nw.Label);
			var assign = Assert.IsAssignableFrom<IBoxTreeAssign>(nw.GetTree(0));
			Assert.Equal("x", assign.Outputs.List.Single().OperandExpr);
			var parallel = Assert.IsAssignableFrom<IBoxTreeParallel>(assign.RValue);
			Assert.Equal("a", ((IBoxTreeOperand)parallel.Input).Operand.OperandExpr);
			Assert.Equal(new[] { "b", "c" }, parallel.Trees.Cast<IBoxTreeOperand>().Select(o => o.Operand.OperandExpr).ToArray());
		}

		// A box that ends its rung without an output (a terminator) is exported with its inputs and read back.
		[Fact]
		public void LdBody_WithABoxEndingTheRungIsExportedAndReadBack()
		{
			var body = CreateFbdBody("PRG_LDT", "PROGRAM PRG_LDT\r\nVAR\r\n\ta, b : INT;\r\nEND_VAR\r\n");
			body.DefaultViewMode = "Ld";
			var network = new Network();
			// The terminator wraps the ADD box, so the rung ends at the box without any output
			// variable.
			network.AppendTree(new BoxTreeTerminator(Box("ADD", Var("a"), Var("b"))));
			body.AppendNetwork(network);
			var reporter = new Reporter();

			string xml = ExportAndImport(body, reporter);
			var read = Imported("PRG_LDT");
			Remove((HostNWLImplementationObject)read);

			Assert.Equal(1, xml.Split(new[] { "<block " }, StringSplitOptions.None).Length - 1);
			Assert.Empty(reporter.Messages);
			// The single tree read back is assignable to IBoxTreeBox and keeps inputs a and b in
			// order.
			var add = Assert.IsAssignableFrom<IBoxTreeBox>(Assert.Single(read.NetworkList).GetTree(0));
			Assert.Equal(new[] { "a", "b" }, add.InputItemList.Cast<IBoxTreeOperand>().Select(o => o.Operand.OperandExpr).ToArray());
		}

		// A negated assignment is written as an implicit NOT block and read back as the assignment's negation.
		[Fact]
		public void FbdBody_NegatedAssignmentBecomesAnInlineNotBlockAndBack()
		{
			var body = CreateFbdBody("PRG_NOT", "PROGRAM PRG_NOT\r\nVAR\r\n\ta, x : BOOL;\r\nEND_VAR\r\n");
			var network = new Network();
			var assign = new BoxTreeAssign(Var("a"), new OperandList(new Operand("x")));
			assign.Flags.Negation2 = true;
			network.AppendTree(assign);
			body.AppendNetwork(network);

			string xml = ExportAndImport(body, new Reporter());
			var read = (IBoxTreeAssign)Imported("PRG_NOT").GetNetwork(0).GetTree(0);
			// Imported is called a second time because read is only a tree; Remove needs the body
			// itself.
			Remove((HostNWLImplementationObject)Imported("PRG_NOT"));

			// The negation is written as a NOT block. On reading, it is folded back into the
			// assignment's Negation2 flag and not kept as a box.
			Assert.Contains("typeName=\"NOT\"", xml);
			Assert.True(((IFlags2)read.Flags).Negation2);
			Assert.Equal("a", ((IBoxTreeOperand)read.RValue).Operand.OperandExpr);
		}

		// The FBD reader reports an element it does not know and a local id that stands twice, and keeps the first.
		[Fact]
		public void FbdImport_ReportsUnknownElementsAndRepeatedLocalIds()
		{
			// localId 1 is used twice (a, then b). The outVariable takes its value from id 1, and
			// the wire element is not an FBD element the reader knows.
			var reporter = ImportFbd("PRG_BAD", "<inVariable localId='1'><expression>a</expression></inVariable>"
				+ "<inVariable localId='1'><expression>b</expression></inVariable>"
				+ "<outVariable localId='2'><connectionPointIn><connection refLocalId='1'/></connectionPointIn><expression>x</expression></outVariable>"
				+ "<wire localId='3'/>");
			var read = Imported("PRG_BAD");
			Remove((HostNWLImplementationObject)read);

			// The messages arrive in this order: the repeated id first, then the unknown element.
			// The first definition, a, is kept, so x is assigned a.
			Assert.Equal(new[] { "The local id 1 is not unique.", "Unknown FBD element: wire" }, reporter.Messages);
			var assign = (IBoxTreeAssign)read.GetNetwork(0).GetTree(0);
			Assert.Equal("a", ((IBoxTreeOperand)assign.RValue).Operand.OperandExpr);
		}

		// The reader reports the connection of a block output that feeds back to the block's own input.
		[Fact]
		public void FbdImport_ReportsABlockOutputFedBackToItsOwnInput()
		{
			// Builds a block input that connects to the given local id.
			Func<int, string> input = nId => "<variable formalParameter=''><connectionPointIn><connection refLocalId='" + nId + "'/></connectionPointIn></variable>";
			// Block 2's second input refers to block 2 itself, so its output feeds back into its
			// own input.
			var reporter = ImportFbd("PRG_LOOP", "<inVariable localId='1'><expression>a</expression></inVariable>"
				+ "<block localId='2' typeName='ADD'><inputVariables>" + input(1) + input(2) + "</inputVariables><inOutVariables/>"
				+ "<outputVariables><variable formalParameter=''><connectionPointOut/></variable></outputVariables></block>"
				+ "<outVariable localId='3'><connectionPointIn><connection refLocalId='2'/></connectionPointIn><expression>x</expression></outVariable>");

			Assert.Contains("The connection is not supported: 2", reporter.Messages);
		}
	}

	// From the program's start: MT9000 imports a function and an FBD program (the TON instance t1 whose Q goes to q, a rising edge of a
	// to x, a call of the function Twice), writes the program's ST and declarations, builds the application and writes what the build recorded;
	// then the ST of an LD and an FBD program with a negated input, a program calling the function F_Scale and one with a TON wired to q and e.
	public class NWLProgramStartTests
	{
		/// <summary>
		/// Lazy runs the whole scripted build once, on first access, and every test below reads the
		/// same result. The sections are indexed in script order: 0 Blink's ST, 1 Blink's
		/// declarations, 2 Blink's variables that have cross references, 3 Blink's callee count, 4
		/// NegLd, 5 NegFbd, 6 Scale, 7 Timer.
		/// </summary>
		private static readonly Lazy<string[]> s_run = new Lazy<string[]>(() =>
		{
			// The folder is fixed and reused, so each run overwrites the files of the previous
			// one.
			string stFolder = Path.Combine(Path.GetTempPath(), "t088-build");
			Directory.CreateDirectory(stFolder);
			// The device description, the PLCopen project, the script and the result file all live
			// in that folder. The script refers to them by these paths.
			string stDevice = Path.Combine(stFolder, "plc.devdesc.xml"), stXml = Path.Combine(stFolder, "pous.xml");
			string stScript = Path.Combine(stFolder, "build.py"), stResult = Path.Combine(stFolder, "result.txt");
			File.WriteAllText(stDevice, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>088 PLC</Id><Version>1.0</Version></DeviceIdentification>"
				+ "<DeviceInfo><Name>088 PLC</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
			// Wraps a pou element with a fresh GUID at the root (empty parent GUID).
			Func<string, string, string> pou = (stName, stRest) => "<pou name='" + stName + "' guid='" + Guid.NewGuid() + "' parentGuid='" + Guid.Empty + "'>" + stRest + "</pou>";
			Func<int, string, string> input = (nId, stPin) => "<variable formalParameter='" + stPin + "'><connectionPointIn><connection refLocalId='" + nId + "'/></connectionPointIn></variable>";
			// outVariable wires the block's default output to a variable, while pinOutput names
			// the output pin (Q or ET) in the connection.
			Func<int, int, string, string> output = (nId, nFrom, stTarget) => "<outVariable localId='" + nId + "'><connectionPointIn><connection refLocalId='" + nFrom + "'/></connectionPointIn><expression>" + stTarget + "</expression></outVariable>";
			Func<int, int, string, string, string> pinOutput = (nId, nFrom, stPin, stTarget) => "<outVariable localId='" + nId + "'><connectionPointIn><connection refLocalId='" + nFrom
				+ "' formalParameter='" + stPin + "'/></connectionPointIn><expression>" + stTarget + "</expression></outVariable>";
			// stNegated is either empty or the negated attribute text, inserted directly into the
			// contact's start tag.
			Func<int, int, string, string, string> contact = (nId, nFrom, stVariable, stNegated) => "<contact localId='" + nId + "'" + stNegated + "><connectionPointIn><connection refLocalId='" + nFrom
				+ "'/></connectionPointIn><variable>" + stVariable + "</variable></contact>";
			File.WriteAllText(stXml, "<project xmlns='http://www.plcopen.org/xml/tc6_0200'><types><pous>"
				+ pou("Twice", "<interface><textDeclaration>FUNCTION Twice : INT\nVAR_INPUT\n\tv : INT;\nEND_VAR</textDeclaration></interface><body><ST>Twice := v * 2;</ST></body>")
				+ pou("Blink", "<interface><textDeclaration>PROGRAM Blink\nVAR\n\ts, q, a, x : BOOL;\n\tt1 : TON;\n\tm, n : INT;\nEND_VAR</textDeclaration></interface><body><FBD xmlns=''>"
					+ "<inVariable localId='1'><expression>s</expression></inVariable><inVariable localId='2'><expression>T#2S</expression></inVariable>"
					+ "<block localId='3' typeName='TON' instanceName='t1'><inputVariables>" + input(1, "IN") + input(2, "PT") + "</inputVariables><inOutVariables/><outputVariables>"
					+ "<variable formalParameter='Q'><connectionPointOut/></variable><variable formalParameter='ET'><connectionPointOut/></variable></outputVariables></block>" + output(4, 3, "q")
					+ "<inVariable localId='5' edge='rising'><expression>a</expression></inVariable>" + output(6, 5, "x")
					+ "<inVariable localId='7'><expression>m</expression></inVariable><block localId='8' typeName='Twice'><inputVariables>" + input(7, "v") + "</inputVariables>"
					+ "<inOutVariables/><outputVariables><variable formalParameter=''><connectionPointOut/></variable></outputVariables></block>" + output(9, 8, "n")
					+ "</FBD></body>")
				+ pou("NegLd", "<interface><textDeclaration>PROGRAM NegLd\nVAR\n\ta, b, x : BOOL;\nEND_VAR</textDeclaration></interface><body><LD xmlns=''>"
					+ "<leftPowerRail localId='0'><connectionPointOut formalParameter='none'/></leftPowerRail>" + contact(2, 0, "a", "") + contact(3, 2, "b", " negated='true'")
					+ "<coil localId='4'><connectionPointIn><connection refLocalId='3'/></connectionPointIn><variable>x</variable></coil>"
					+ "<rightPowerRail localId='1'><connectionPointIn><connection refLocalId='4'/></connectionPointIn></rightPowerRail></LD></body>")
				+ pou("NegFbd", "<interface><textDeclaration>PROGRAM NegFbd\nVAR\n\ta, b, x : BOOL;\nEND_VAR</textDeclaration></interface><body><FBD xmlns=''>"
					+ "<inVariable localId='1'><expression>a</expression></inVariable><inVariable localId='2' negated='true'><expression>b</expression></inVariable>"
					+ "<block localId='3' typeName='AND'><inputVariables>" + "<variable formalParameter='' negated='true'><connectionPointIn><connection refLocalId='1'/></connectionPointIn></variable>" + input(2, "") + "</inputVariables><inOutVariables/><outputVariables>"
					+ "<variable formalParameter=''><connectionPointOut/></variable></outputVariables></block>" + output(4, 3, "x") + "</FBD></body>")
				+ pou("F_Scale", "<interface><textDeclaration>FUNCTION F_Scale : INT\nVAR_INPUT\n\tv : INT;\nEND_VAR</textDeclaration></interface><body><ST>F_Scale := v * 10;</ST></body>")
				+ pou("Scale", "<interface><textDeclaration>PROGRAM Scale\nVAR\n\tm, y : INT;\nEND_VAR</textDeclaration></interface><body><FBD xmlns=''>"
					+ "<inVariable localId='1'><expression>m</expression></inVariable><block localId='2' typeName='F_Scale'><inputVariables>" + input(1, "v") + "</inputVariables>"
					+ "<inOutVariables/><outputVariables><variable formalParameter=''><connectionPointOut/></variable></outputVariables><addData>"
					+ "<data name='http://www.3s-software.com/plcopenxml/fbdcalltype' handleUnknown='implementation'><CallType xmlns=''>function</CallType></data></addData></block>"
					+ output(3, 2, "y") + "</FBD></body>")
				+ pou("Timer", "<interface><textDeclaration>PROGRAM Timer\nVAR\n\ts, q : BOOL;\n\te : TIME;\n\tt1 : TON;\nEND_VAR</textDeclaration></interface><body><FBD xmlns=''>"
					+ "<inVariable localId='1'><expression>s</expression></inVariable><inVariable localId='2'><expression>T#2S</expression></inVariable>"
					+ "<block localId='3' typeName='TON' instanceName='t1'><inputVariables>" + input(1, "IN") + input(2, "PT") + "</inputVariables><inOutVariables/><outputVariables>"
					+ "<variable formalParameter='Q'><connectionPointOut/></variable><variable formalParameter='ET'><connectionPointOut/></variable></outputVariables></block>"
					+ pinOutput(4, 3, "Q", "q") + pinOutput(5, 3, "ET", "e") + "</FBD></body>")
				+ "</pous></types></project>");
			// A Python script that uses clr to reach the .NET types. It imports the device,
			// creates a project with a PLC, imports the PLCopen XML and takes Blink's snippets
			// before building. After the build it reads Blink's signature and writes every section
			// joined by "\n--\n".
			File.WriteAllText(stScript,
				"import clr\nclr.AddReference('Product')\n" +
				"from PELTELOR.ElreVia.Core.Components import ComponentManager\n" +
				"from PELTELOR.ElreVia.Core.Objects import IObjectManager\n" +
				"from PELTELOR.ElreVia.Core.LanguageModel import ILanguageModelManager\n" +
				"device_repository.import_device(r'" + stDevice + "', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Fbd.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, '088 PLC', '1.0'))\n" +
				"p.active_application.import_xml(r'" + stXml + "', False)\n" +
				"body = lambda name: ComponentManager.Singleton.GetSystemInstance[IObjectManager]().GetObjectToRead(p.handle, p.find(name, True)[0].guid).Object.Implementation\n" +
				"snippets = [body('Blink').GetImplementationSnippet(), body('Blink').GetDeclarationSnippet()]\n" +
				"system.commands['build'].execute()\n" +
				"blink = ComponentManager.Singleton.GetSystemInstance[ILanguageModelManager]().GetCompileContext(p.active_application.guid).GetSignature('Blink')\n" +
				"out = open(r'" + stResult + "', 'w')\n" +
				"out.write('\\n--\\n'.join(snippets + [','.join(v.Name for v in blink.All if len(v.CrossReferences) > 0), str(len(blink.CalleeIds))]\n" +
				"\t+ [body(name).GetImplementationSnippet() for name in ('NegLd', 'NegFbd', 'Scale', 'Timer')]))\n" +
				"out.close()\n");
			// A result left over from an earlier run is deleted first, so a failed script cannot
			// pass on an old file. File.Delete does not throw when the file is absent.
			File.Delete(stResult);
			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");
			// A non-zero exit code fails with the process's error text as the assertion message.
			Assert.True(run.exitCode == 0, run.error);
			return File.ReadAllText(stResult).Split(new[] { "\n--\n" }, StringSplitOptions.None);
		});

		[Fact]
		public void FunctionBlockCall_GivesItsFirstOutputToTheVariableItIsWiredTo()
		{
			// StartsWith is used because the rising edge and the call of Twice follow in the same
			// snippet.
			Assert.StartsWith("t1(IN := s, PT := T#2S);\r\nq := t1.Q;\r\n", s_run.Value[0]);
		}

		[Fact]
		public void RisingEdge_IsDeclaredUnderTheNameItIsCalledBy()
		{
			// The regex captures the trigger instance's name from its call on a. The backreference
			// \1 requires the same name to be read in "x := ….Q".
			string stTrigger = System.Text.RegularExpressions.Regex.Match(s_run.Value[0], @"(\w+)\(CLK := a\);\r\nx := \1\.Q;").Groups[1].Value;
			Assert.Contains("} " + stTrigger + " : R_TRIG;", s_run.Value[1]);
		}

		[Fact]
		public void Build_RecordsTheVariablesAndTheCallOfTheFbdBody()
		{
			// Sections 2 and 3: the variables with cross references, in declaration order (t1 is
			// not among them), and a callee count of 1.
			Assert.Equal(new[] { "s,q,a,x,m,n", "1" }, s_run.Value.Skip(2).Take(2));
		}

		// The negation of an LD contact, of an FBD block's input (in a body that keeps no flags on box inputs) and of an input variable
		// is read by the ST of the body.
		[Fact]
		public void NegatedContactAndBoxInputs_GiveTheNegatedOperands()
		{
			// Sections 4 and 5: the negated LD contact gives "NOT b". In NegFbd the negation of
			// the block input and of the input variable each give a NOT.
			Assert.Equal(new[] { "x := a AND NOT b;\r\n", "x := NOT a AND NOT b;\r\n" }, s_run.Value.Skip(4).Take(2));
		}

		// A box of the call type function calls the function with its input and gives the value to its output.
		[Fact]
		public void FunctionBox_CallsTheFunction()
		{
			// Section 6: the function call type turns the box into a call with a named argument
			// whose result is assigned to y.
			Assert.Equal("y := F_Scale(v := m);\r\n", s_run.Value[6]);
		}

		// A block instance whose two outputs are wired to variables is imported and gives each output to its variable.
		[Fact]
		public void FunctionBlockWithTwoWiredOutputs_GivesEachOutputToItsVariable()
		{
			// Section 7: with both pins wired, Q and ET are each assigned after the single call.
			Assert.Equal("t1(IN := s, PT := T#2S);\r\nq := t1.Q;\r\ne := t1.ET;\r\n", s_run.Value[7]);
		}
	}
}
