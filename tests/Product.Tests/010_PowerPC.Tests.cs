/*
 * Compiles one assignment through the PowerPC and PowerPC VLE back ends, chosen by target guid,
 * and checks the listing each produces; a third test disassembles the big-endian code buffer again
 * with a breakpoint list and expects the same listing plus a BP mark. The tests share the RISC
 * code generation collection so they don't run in parallel with the other back end tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.RISCFrontEnd;
using Xunit;
using static Product.Tests.RiscTestCompiler;

namespace Product.Tests
{
	[Collection("RISC code generation")]
	public class PowerPCTests
	{
		private static readonly Guid PowerPCGuid = new Guid("{F21EA3A3-23D3-4d1b-B90B-A65960403063}");
		private static readonly Guid PowerPCVLEGuid = new Guid("{EC55BA00-43D6-40B9-86D8-5BF72BE2DB16}");

		// x := a + 5, with a at frame offset 4 and x at 8
		private static readonly Func<IStatement> Body = () => Assign(Var("x", 8, TypeClass.T_DINT), Op(Operator.Add, TypeClass.T_DINT, Var("a", 4, TypeClass.T_DINT), Literal(5, TypeClass.T_DINT)));

		[Fact]
		public void GeneratesAPou_ThroughThePowerPCBackEndTheTargetNames()
		{
			var frontEnd = ComponentManager.Singleton.CreateInstance<RiscFrontEnd>(FrontEndGuid);
			var compiler = new RiscTestCompiler(frontEnd, new DeviceSettings(), PowerPCGuid);

			string code = compiler.Compile(Body());

			Assert.Empty(compiler.Errors);
			// The listing starts at offset 0 with the link register moved to r0; the body loads a
			// from 4(r14), adds 5 and stores to 8(r14) in the same register, and the last line
			// returns.
			Assert.Matches(@"^00000000    7C0802A6:\s+mfspr\s+r0, LR", code);
			Assert.Matches(@"lwz\s+(r\d+), 4\(r14\)\s*\n.*addi\s+\1, \1, #5\s*\n.*stw\s+\1, 8\(r14\)", code);
			Assert.Matches(@"4E800020:\s+bclr\s+20, 0\s*$", code);
		}

		[Fact]
		public void GeneratesVariableLengthCode_ThroughTheVLEBackEnd()
		{
			var frontEnd = ComponentManager.Singleton.CreateInstance<RiscFrontEnd>(FrontEndGuid);
			var compiler = new RiscTestCompiler(frontEnd, new DeviceSettings(), PowerPCVLEGuid);

			string code = compiler.Compile(Body());

			Assert.Empty(compiler.Errors);
			// 16-bit and 32-bit instructions mixed, each at its own address.
			Assert.Matches(@"00000002    1BA106F8:\s+e_stwu\s+r29, -8\(r1\)\s*\n00000006    D131:\s+se_stw", code);
			// In this back end the frame offsets are taken from r29 rather than r14.
			Assert.Matches(@"se_lwz\s+(r\d+), 4\(r29\)\s*\n.*se_addi\s+\1, #5\s*\n.*se_stw\s+\1, 8\(r29\)", code);
			// The final se_blr is matched by its 16-bit word 0004.
			Assert.Matches(@"0004:\s+se_blr\s*$", code);
		}

		[Fact]
		public void DisassemblesTheBigEndianCodeBuffer_MarkingItsBreakpoints()
		{
			var factory = new CapturingBackEndFactory();
			var frontEnd = new RiscFrontEnd(ComponentManager.Singleton.GetSystemInstance<ICompilerVersionManager6>(), factory,
				ComponentManager.Singleton.GetSystemInstance<ITargetSettingsProvider>());
			var settings = new DeviceSettings();
			settings.Values[CGConstants.TRG_MOTOROLABYTEORDER] = "true";
			// Motorola byte order set, so the code buffer is big-endian as the disassembler reads
			// it.
			var compiler = new RiscTestCompiler(frontEnd, settings, PowerPCGuid);
			string listing = compiler.Compile(Body());
			// LmObject.Of builds the interfaces from dictionaries; GetByCodePosition returns the
			// breakpoint only for position 0x1C and null everywhere else.
			IBreakpoint bp = LmObject.Of<IBreakpoint>(new Dictionary<string, object>());
			IBreakpointList bps = LmObject.Of<IBreakpointList>(new Dictionary<string, object> { ["GetByCodePosition"] = (Func<int, IBreakpoint>)(n => n == 0x1C ? bp : null) });

			var sw = new StringWriter();
			((IRiscBackEndDisassembler)factory.Created).DisassembleCodeBuffer(((ICompiledCode2)compiler.Pou.CompiledCode).GetCode(), bps, null, sw);

			// 0x1C is the addi that follows the lwz at 0x18 (0x18 + 4), so that line alone carries
			// BP in place of the padding.
			Assert.Matches(@"00000018    83AE0004:\s+lwz\s+r29, 4\(r14\)\r?\n0000001C BP 3BBD0005:\s+addi\s+r29, r29, #5\r?\n", sw.ToString());
			// Removing the BP mark and normalising line ends must turn the second listing into the
			// first, so nothing else differs between the two disassemblies.
			Func<string, string> plain = st => st.Replace(" BP ", "    ").Replace("\r\n", "\n");
			Assert.Equal(plain(listing), plain(sw.ToString()));
		}
	}
}
