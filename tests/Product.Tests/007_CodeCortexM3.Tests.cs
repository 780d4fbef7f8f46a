/*
 * Drives the CodeCortexM3 back end through its IRiscBackEnd calls and checks the code it emits.
 * Most tests disassemble the generated code to text and match it with regular expressions; the
 * others record the successor addresses that branches report to a breakpoint. Each test gets a
 * fresh back end from Start, which builds a front end and a RiscTestCompiler around a factory that
 * captures the back end. Code is emitted in the order prolog, body, epilog, then GenerateCode with
 * the compiler's POU. Every test that disassembles asserts that the compiler reported no errors
 * before matching anything.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.CodeCortexM3;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.RISCFrontEnd;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Tests in one xUnit collection never run in parallel with each other, and these all share the
	/// component manager's singleton instances.
	/// </summary>
	[Collection("RISC code generation")]
	public class CodeCortexM3Tests
	{
		/// <summary>
		/// The factory's Created is read only after RiscTestCompiler is built, so the back end
		/// returned is the one the factory captured while the front end and compiler were set up;
		/// compiler gives the test its POU, its errors and its front end.
		/// </summary>
		private static IRiscBackEnd Start(DeviceSettings settings, out RiscTestCompiler compiler)
		{
			var factory = new CapturingBackEndFactory();
			var frontEnd = new RiscFrontEnd(ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>(), factory,
				ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>());
			compiler = new RiscTestCompiler(frontEnd, settings);
			return factory.Created;
		}

		[Fact]
		public void EmitsThumb2_RelaxesAFarBranch_AndDisassemblesIt()
		{
			IRiscBackEnd cpu = Start(new DeviceSettings(), out RiscTestCompiler compiler);
			cpu.GeneratePOUProlog(false, 0, 0, compiler.Pou);
			IRegister r = cpu.AllocateRegister(TypeClass.T_DINT);
			// 0x12345678 needs both halves: the low half 0x5678 is 22136 and the high half 0x1234
			// is 4660, the two values the MOV/MOVT pattern below expects in one register.
			cpu.CodeLoadConstant(0x12345678, TypeClass.T_DINT, r);
			cpu.DefineLabel("LOOP");
			for (int i = 0; i < 100; i++)
				cpu.CodeStore(TypeClass.T_DINT, cpu.FramePointer, null, -8, r);
			// The test accepts both outcomes of the compare-and-jump form: when it returns false,
			// the register form with false as its third argument jumps to LOOP instead.
			if (!cpu.CodeJump(Operator.NE, TypeClass.T_DINT, r, 0, "LOOP"))
				cpu.CodeJump(r, "LOOP", false);
			// END is defined directly after this jump, so its displacement is the small one
			// matched below.
			cpu.CodeJump("END");
			cpu.DefineLabel("END");
			cpu.FreeRegister(r);
			cpu.GeneratePOUEpilog(false, 0);
			string code = RiscTestCompiler.Disassemble(cpu.GenerateCode(compiler.Pou));

			Assert.Empty(compiler.Errors);
			// 0x12345678 is built from two 16-bit halves.
			Assert.Matches(@"MOV\s+(R\d+), #22136\s*\n.*MOVT\s+\1, #4660", code);
			// 100 four-byte stores put LOOP out of reach of the 16-bit conditional branch.
			string loop = System.Text.RegularExpressions.Regex.Match(code, @"([0-9A-F]{8})\s+[0-9A-F]{8}:\s+STR\s+R\d+, \[R7, #-0x0008\]").Groups[1].Value;
			// The conditional branch must have a backward displacement and land on the first STR
			// of the loop, whose address the match above captured.
			Assert.Matches(@"[0-9A-F]{8}:\s+BNE\s+-\d+ \(0x" + loop + @"\)", code);
			// A 4-hex-digit encoding marks a 16-bit instruction: the jump to the directly
			// following END stays a short B, printed with displacement -2.
			Assert.Matches(@"\s[0-9A-F]{4}:\s+B\s+-2 \(0x", code);
		}

		[Fact]
		public void GivesABranchBeyondTheConditionalReachItsTargetAndTheNextInstructionAsSuccessors()
		{
			// Cast to the concrete class, which BranchInstructionReplacer is given below.
			var cpu = (CodeCortexM3)Start(new DeviceSettings(), out RiscTestCompiler compiler);
			var code = (IRiscCompiledCode2)compiler.FrontEnd.CreateDefaultCompiledCode();
			var successors = new List<int>();
			// The breakpoint's AddAssemblySuccessor appends each reported address to successors,
			// so the list holds every address the branch reports, in order.
			code.AppendEntry(new BranchPlaceholderInstruction(Condition.NE)
				{ Breakpoint = LmObject.Of<IBreakpoint>(new Dictionary<string, object> { ["AddAssemblySuccessor"] = (Action<int>)successors.Add }) });
			code.UseLabel("FAR");
			// 1 MB of NOP.W puts FAR out of reach of the 32-bit conditional branch.
			for (int i = 0; i < 0x40000; i++)
				code.AppendEntry(new Instruction32(0xF3AF8000));
			code.DefineLabel("FAR");
			// Replacement runs before Generate; the entry at index 0 is then expected to be a
			// CombinedBranchInstruction rather than the placeholder. 0x40000 four-byte NOP.W make
			// 0x100000 bytes between the branch and FAR.
			BranchInstructionReplacer.ReplaceBranchInstructions(code, cpu);
			code.Generate(compiler.Pou);

			Assert.IsType<CombinedBranchInstruction>(code.InstructionList[0]);
			// The instruction after the 6-byte pair, and FAR.
			Assert.Equal(new[] { 6, 6 + 0x100000 }, successors);
		}

		[Fact]
		public void GivesAFarJumpItsTargetAsSuccessor()
		{
			IRiscBackEnd cpu = Start(new DeviceSettings(), out RiscTestCompiler compiler);
			var successors = new List<int>();
			// A breakpoint whose AddAssemblySuccessor records addresses; the call expression below
			// returns it from SetCallBreakpoint for any line and column.
			IBreakpoint bp = LmObject.Of<IBreakpoint2>(new Dictionary<string, object> { ["AddAssemblySuccessor"] = (Action<int>)successors.Add });
			cpu.GeneratePOUProlog(false, 0, 0, compiler.Pou);
			IRegister r = cpu.AllocateRegister(TypeClass.T_DINT);
			cpu.CodeLoadConstant(1, TypeClass.T_DINT, r);
			// Defined just before the jump, so the jump's line in the listing carries the BP mark
			// that the pattern below searches for.
			cpu.DefineBreakpoint(LmObject.Of<ICallExpression2>(new Dictionary<string, object> { ["SetCallBreakpoint"] = (Func<int, int, IBreakpoint>)((nLine, nColumn) => bp) }));
			cpu.CodeJump("END");
			// 600 four-byte stores keep END out of reach of the 16-bit branch.
			for (int i = 0; i < 600; i++)
				cpu.CodeStore(TypeClass.T_DINT, cpu.FramePointer, null, -8, r);
			cpu.DefineLabel("END");
			cpu.FreeRegister(r);
			cpu.GeneratePOUEpilog(false, 0);
			string code = RiscTestCompiler.Disassemble(cpu.GenerateCode(compiler.Pou));

			Assert.Empty(compiler.Errors);
			// Group 2 is the target address in parentheses of the marked B or B.W; the far jump
			// must report that address, and only that one, as its successor.
			string end = System.Text.RegularExpressions.Regex.Match(code, @" BP [0-9A-F]{8}:\s+B(\.W)?\s+\d+ \(0x([0-9A-F]{8})\)").Groups[2].Value;
			Assert.Equal(new[] { Convert.ToInt32(end, 16) }, successors);
		}

		[Fact]
		public void AllocatesAndFreesTheLocalsFrame()
		{
			IRiscBackEnd cpu = Start(new DeviceSettings(), out RiscTestCompiler compiler);
			cpu.GeneratePOUProlog(false, 16, 0, compiler.Pou);
			cpu.CodeFreeStack(16);
			cpu.GeneratePOUEpilog(false, 16);
			string code = RiscTestCompiler.Disassemble(cpu.GenerateCode(compiler.Pou));

			Assert.Empty(compiler.Errors);
			// A 16-byte locals frame: the prolog lowers SP by 16 and the epilog raises it again.
			// The patterns accept SUB or SUBW and ADD or ADDW, with or without a repeated SP
			// operand, and 16 in decimal or hex.
			Assert.Matches(@"SUBW?\s+SP, (SP, )?#(16|0x0010)", code);
			Assert.Matches(@"ADDW?\s+SP, (SP, )?#(16|0x0010)", code);
		}

		[Fact]
		public void KeepsTheSignOfANegatedSint()
		{
			IRiscBackEnd cpu = Start(new DeviceSettings(), out RiscTestCompiler compiler);
			cpu.GeneratePOUProlog(false, 0, 0, compiler.Pou);
			IRegister r = cpu.AllocateRegister(TypeClass.T_SINT);
			cpu.CodeLoadConstant(5, TypeClass.T_SINT, r);
			// NOT on a SINT register; the result comes back through the same ref register. The
			// pattern wants SXTB on MVN's destination right after it, which sign-extends bit 7 of
			// the low byte across the register.
			cpu.CodeOperator(Operator.NOT, TypeClass.T_SINT, r, null, ref r);
			cpu.CodeStore(TypeClass.T_SINT, cpu.FramePointer, null, -8, r);
			cpu.FreeRegister(r);
			cpu.GeneratePOUEpilog(false, 0);
			string code = RiscTestCompiler.Disassemble(cpu.GenerateCode(compiler.Pou));

			Assert.Empty(compiler.Errors);
			// NOT 5 is -6 as a SINT, not 250.
			Assert.Matches(@"MVN\s+(R\d+), R\d+\s*\n.*SXTB\s+\1, \1", code);
		}

		[Fact]
		public void KeepsTheSignOfANegativeDintWidenedToLint()
		{
			IRiscBackEnd cpu = Start(new DeviceSettings(), out RiscTestCompiler compiler);
			cpu.GeneratePOUProlog(false, 0, 0, compiler.Pou);
			IRegister d = cpu.AllocateRegister(TypeClass.T_DINT);
			cpu.CodeLoadConstant(-10, TypeClass.T_DINT, d);
			// CodeConvert returns a new register for the 64-bit value; only that register is
			// stored and freed.
			IRegister l = cpu.CodeConvert(d, TypeClass.T_DINT, TypeClass.T_LINT, false);
			cpu.CodeStore(TypeClass.T_LINT, cpu.FramePointer, null, -16, l);
			cpu.FreeRegister(l);
			cpu.GeneratePOUEpilog(false, 0);
			string code = RiscTestCompiler.Disassemble(cpu.GenerateCode(compiler.Pou));

			Assert.Empty(compiler.Errors);
			// The high word of -10 becomes 0xFFFFFFFF and is not cleared again.
			Assert.Matches(@"ORN\s+(R\d+), \1, #0", code);
			// ORN with #0 ORs in the inverse of zero, giving all ones. The negative match looks
			// only at the instruction right after the ORN, and only for a MOV of #0 to the same
			// register.
			Assert.DoesNotMatch(@"ORN\s+(R\d+), \1, #0\s*\n.*MOV\s+\1, #0\s", code);
		}

		[Fact]
		public void FillsEverySlotOfAJumpTableThatCasesShare()
		{
			IRiscBackEnd cpu = Start(new DeviceSettings(), out RiscTestCompiler compiler);
			cpu.GeneratePOUProlog(false, 0, 0, compiler.Pou);
			IRegister r = cpu.AllocateRegister(TypeClass.T_DINT);
			cpu.CodeLoadConstant(1, TypeClass.T_DINT, r);
			// CASE r OF 0, 1: ... 2: ... END_CASE
			IRiscJumpTable jt = cpu.CreateJumpTable(TypeClass.T_DINT, 0, 2);
			jt.AddLabel("CASE_0_1", 0);
			jt.AddLabel("CASE_0_1", 1);
			jt.AddLabel("CASE_2", 2);
			cpu.CodeJumpTable(r, jt);
			cpu.DefineLabel("CASE_0_1");
			cpu.CodeStore(TypeClass.T_DINT, cpu.FramePointer, null, -8, r);
			cpu.DefineLabel("CASE_2");
			cpu.FreeRegister(r);
			cpu.GeneratePOUEpilog(false, 0);
			string code = RiscTestCompiler.Disassemble(cpu.GenerateCode(compiler.Pou));

			Assert.Empty(compiler.Errors);
			// A slot line is address, tab, word, tab, then its target as (@address); group 1 is
			// the target.
			var slots = System.Text.RegularExpressions.Regex.Matches(code, @"[0-9A-F]{8}\t[0-9A-F]{8}\t\(@([0-9A-F]{8})\)");
			Assert.Equal(3, slots.Count);
			// Values 0 and 1 both jump to the STR of their case, and 2 just past it.
			string target = System.Text.RegularExpressions.Regex.Match(code, @"([0-9A-F]{8})\s+[0-9A-F]{8}:\s+STR\s+R\d+, \[R7, #-0x0008\]").Groups[1].Value;
			Assert.Equal(target, slots[0].Groups[1].Value);
			Assert.Equal(target, slots[1].Groups[1].Value);
			// CASE_2 is defined after the STR, so its slot must hold a different address.
			Assert.NotEqual(target, slots[2].Groups[1].Value);
		}

		[Fact]
		public void ReadsTheTargetsByteOrder_AndRegistersItsClangSetting()
		{
			var settings = new DeviceSettings();
			// The byte-order value is given as the string "true"; a fresh DeviceSettings without
			// it gives MotorolaByteOrder false.
			settings.Values[CGConstants.TRG_MOTOROLABYTEORDER] = "true";
			IRiscBackEnd cpu = Start(settings, out _);

			Assert.True(cpu.MotorolaByteOrder);
			Assert.False(Start(new DeviceSettings(), out _).MotorolaByteOrder);
			// The clang setting is looked up by its path in the target settings provider; with
			// settings that set only the byte order, its boolean value reads false.
			var clang = (HostRegisteredTargetSetting)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>().GetSetting("codegenerator\\clang");
			Assert.Equal("For internal use only.", clang.Description);
			Assert.False(clang.GetBoolValue(settings));
		}
	}
}
