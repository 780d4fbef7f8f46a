using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.RISCFrontEnd;
using Xunit;
using static Product.Tests.RiscTestCompiler;

namespace Product.Tests
{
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
			Assert.Matches(@"PUSH\s+\{R7,LR\}[^\n]*\n.*MOV\s+R7, SP", code);
			Assert.Matches(@"LDR\s+(R\d+), \[R7, #4\]\s*\n.*ADD\s+\1, \1, #5\s*\n.*STR\s+\1, \[R7, #8\]", code);
			Assert.Matches(@"POP\s+\{R7,PC\}\s*$", code);
		}
	}
}
