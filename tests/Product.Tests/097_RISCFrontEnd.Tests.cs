/*
 * Checks the RISC front end end to end through RiscTestCompiler: each test builds a small body
 * with the helper builders, compiles it with the default back end and matches the disassembly with
 * regular expressions. Capture groups and backreferences pin the instruction sequence without
 * pinning which register is chosen.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RISCFrontEnd;
using Xunit;
using static Product.Tests.RiscTestCompiler;

namespace Product.Tests
{
	/// <summary>
	/// Tests in one collection never run in parallel, which matters because Compile swaps a
	/// process-wide compiler version.
	/// </summary>
	[Collection("RISC code generation")]
	public class RISCFrontEndTests
	{
		[Fact]
		public void GeneratesAPou_ThroughTheBackEndTheTargetNames()
		{
			var frontEnd = ComponentManager.Singleton.CreateInstance<RiscFrontEnd>(FrontEndGuid);
			var compiler = new RiscTestCompiler(frontEnd, new DeviceSettings());

			// x := a + 5, with a at frame offset 4 and x at 8
			string code = compiler.Compile(Assign(Var("x", 8, TypeClass.T_DINT), Op(Operator.Add, TypeClass.T_DINT, Var("a", 4, TypeClass.T_DINT), Literal(5, TypeClass.T_DINT))));

			Assert.Empty(compiler.Errors);
			// R7 is set from SP in the prologue and serves as the frame pointer, so a at offset 4
			// and x at 8 appear below as [R7, #4] and [R7, #8].
			Assert.Matches(@"PUSH\s+\{R7,LR\}[^\n]*\n.*MOV\s+R7, SP", code);
			Assert.Matches(@"LDR\s+(R\d+), \[R7, #4\]\s*\n.*ADD\s+\1, \1, #5\s*\n.*STR\s+\1, \[R7, #8\]", code);
			Assert.Matches(@"POP\s+\{R7,PC\}\s*$", code);
		}

		// The front end's operators reach the back end's own names for them.
		[Fact]
		public void PassesBitwiseAndLogicalOr_ToTheBackEnd()
		{
			var compiler = new RiscTestCompiler(ComponentManager.Singleton.CreateInstance<RiscFrontEnd>(FrontEndGuid), new DeviceSettings());

			string code = compiler.Compile(Assign(Var("x", 8, TypeClass.T_DWORD), Op(Operator.BitOr, TypeClass.T_DWORD, Var("a", 4, TypeClass.T_DWORD), Var("b", 12, TypeClass.T_DWORD))),
				Assign(Var("y", 16, TypeClass.T_BOOL), Op(Operator.Or, TypeClass.T_BOOL, Var("c", 17, TypeClass.T_BOOL), Var("d", 18, TypeClass.T_BOOL))));

			Assert.Empty(compiler.Errors);
			Assert.Matches(@"^00000000\s+\w+:\s+ORR\s+LR, LR, #1", code);
			Assert.Matches(@"LDR\s+(R\d+), \[R7, #4\]\s*\n.*LDR\s+(R\d+), \[R7, #12\]\s*\n.*ORR\s+\1, \1, \2\s*\n.*STR\s+\1, \[R7, #8\]", code);
			// BOOL variables are one byte (see Size), hence LDRB/STRB. The logical Or yields the
			// same ORR as the bitwise one.
			Assert.Matches(@"LDRB\s+(R\d+), \[R7, #17\]\s*\n.*LDRB\s+(R\d+), \[R7, #18\]\s*\n.*ORR\s+\1, \1, \2\s*\n.*STRB\s+\1, \[R7, #16\]", code);
		}
	}
}
