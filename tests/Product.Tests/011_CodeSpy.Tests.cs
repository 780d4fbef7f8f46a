/*
 * Exercises the CodeSpy views, the language model browser and their commands and helpers in the
 * product assembly, reaching non-public types, fields and methods by name through reflection.
 * InProject builds a primary project around one application, runs the test, then restores the old
 * project. InCodeSpy adds a finished load, a build and the open CodeSpy view, and hands the test
 * that view's controller. Commands open views in Engine.Frame, which the helpers set and clear in
 * finally. WinForms timers drive modal dialogs: they find each dialog by type name, fill it and
 * close it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ApplicationObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// InProject adds one of these as the application and CodeSpyPou011 objects as its POUs;
	/// neither class adds members to HostObject.
	/// </summary>
	public class CodeSpyApplication011 : HostObject, IApplicationObject { }

	public class CodeSpyPou011 : HostObject { }

	public class CodeSpyTests
	{
		/// <summary>
		/// Every type looked up by full name below comes from this assembly, the one that defines
		/// ComponentManager.
		/// </summary>
		private static readonly Assembly Product = typeof(ComponentManager).Assembly;

		// The disassembler that the factory maps the target's guid to, as the ST detail view creates it.
		private static object Disassembler(string stGuid, bool bMotorola = false, bool bX64 = false)
		{
			Type factory = Product.GetType("PELTELOR.ElreVia.CodeSpy.Disassembler.DisassemblerFactory");
			// The factory is a singleton held by a non-public static Instance property.
			object instance = factory.GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			// The parameters are built through a non-public constructor that takes the target
			// guid, the byte-order flag and the 64-bit flag, in that order.
			object args = Activator.CreateInstance(Product.GetType("PELTELOR.ElreVia.CodeSpy.Disassembler.DisassemblerCreateParams"), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { new Guid(stGuid), bMotorola, bX64 }, null);
			return factory.GetMethod("Create", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, new[] { args });
		}

		// Disassembles the instructions one after the other, as the disassembler writer does: each result and the offset it ends at.
		private static string[] Disassemble(object disassembler, params byte[] code)
		{
			Type contextType = Product.GetType("PELTELOR.ElreVia.CodeSpy.Disassembler.DisassemblyContext");
			var reader = new BinaryReader(new MemoryStream(code));
			var lines = new System.Collections.Generic.List<string>();
			// Each pass decodes one instruction, using a fresh DisassemblyContext over the same
			// reader that starts at the current offset.
			while (reader.BaseStream.Position < code.Length)
			{
				uint offset = (uint)reader.BaseStream.Position;
				object context = Activator.CreateInstance(contextType, reader, offset, false, null);
				disassembler.GetType().GetMethod("Disassemble").Invoke(disassembler, new[] { context });
				bool bSuccessful = (bool)disassembler.GetType().GetProperty("Successful").GetValue(disassembler);
				// A failed decode still yields its Result text, marked with " (failed)", as the
				// ??? lines in the expectations show.
				lines.Add((string)disassembler.GetType().GetProperty("Result").GetValue(disassembler) + (bSuccessful ? "" : " (failed)"));
				// Offset is the instruction's length from its start, so the next pass starts right
				// after it, wherever the disassembler left the stream. For B8 01 00 00 00 the
				// length is 5, and C3 is listed at 00000005. An Offset of 0 would decode the same
				// address again without end.
				reader.BaseStream.Position = offset + (uint)disassembler.GetType().GetProperty("Offset").GetValue(disassembler);
			}
			return lines.ToArray();
		}

		/// <summary>
		/// Trims each result, folds every run of whitespace to one space and joins the results with
		/// "|". A whole listing then compares as one string, whatever tabs the disassembler puts
		/// between address, word and text.
		/// </summary>
		private static string Flat(string[] lines) => string.Join("|", lines.Select(l => System.Text.RegularExpressions.Regex.Replace(l.Trim(), @"\s+", " ")));

		/// <summary>
		/// The engine as its host class, whose Frame, Projects and MessageService the tests set and
		/// read.
		/// </summary>
		private static HostEngine Engine => (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();

		private static string Decode(string stTarget, bool bMotorola, bool bX64, params byte[] code) => Flat(Disassemble(Disassembler(stTarget, bMotorola, bX64), code));

		// The instruction words as they lie in memory, little-endian.
		private static byte[] Words(params uint[] words) => words.SelectMany(BitConverter.GetBytes).ToArray();

		[Fact]
		public void Disassemblers_DecodeEachTargetsMachineCode()
		{
			// Each target guid is fed a few encodings with its flags and compared with the whole
			// flattened listing: offset, the instruction as the disassembler prints it, and its
			// text.
			Assert.Equal("00000000 E3A00001: MOV R0, #0x00000001|00000004 E0800001: ADD R0, R0, R1|00000008 E12FFF1E: BX R14", Decode("{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}", false, false, 0x01, 0x00, 0xA0, 0xE3, 0x01, 0x00, 0x80, 0xE0, 0x1E, 0xFF, 0x2F, 0xE1));
			Assert.Equal("00000000 D2800020: movz x0, #0x1|00000004 D65F03C0: ret lr", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, 0x20, 0x00, 0x80, 0xD2, 0xC0, 0x03, 0x5F, 0xD6));
			Assert.Equal("00000000 4F03F600: fmov v0.4S, #1|00000004 6F000420: mvni v0.4S, #1, LSL #0|00000008 4DFFC840: ld2r v0.4S - v1.4S, [x2], #8|0000000C A8410440: ldnp x0, x1, [x2, #16]|00000010 0E0C3C20: umov w0, v1.S[1]", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x4F03F600, 0x6F000420, 0x4DFFC840, 0xA8410440, 0x0E0C3C20)));
			Assert.Equal("00000000 2001 : MOV R0, #1|00000002 4770 : BX LR", Decode("{66f31c7b-3df3-4493-9c8c-546fc2f5fbf6}", false, false, 0x01, 0x20, 0x70, 0x47));
			Assert.Equal("00000000 B801000000 : mov eax,1|00000005 C3 : ret", Decode("{976ae257-c47e-4874-b5e9-5090fb4b8d5b}", false, false, 0xB8, 0x01, 0x00, 0x00, 0x00, 0xC3));
			// The 64-bit flag is set for this target only; 48 89 C8 decodes as one 3-byte
			// instruction, so ret is listed at 00000003.
			Assert.Equal("00000000 4889C8 : mov rax,rcx|00000003 C3 : ret", Decode("{c746dd9c-011f-4ab9-a555-eb14c69f50cf}", false, true, 0x48, 0x89, 0xC8, 0xC3));
			// With the byte-order flag set, the bytes 38 60 00 01 are read most significant first
			// and listed as the word 38600001.
			Assert.Equal("00000000 38600001: addi r3, r0, #1|00000004 4E800020: bclr 20, 0", Decode("{f21ea3a3-23d3-4d1b-b90b-a65960403063}", true, false, 0x38, 0x60, 0x00, 0x01, 0x4E, 0x80, 0x00, 0x20));
			Assert.Equal("00000000 0180000D: RET|00000004 000000ED: CALLA 0x0 -> @ 0x0", Decode("{E08C90CC-88B2-46a3-8363-4B2EC483F27E}", false, false, 0x0D, 0x00, 0x80, 0x01, 0xED, 0x00, 0x00, 0x00));
			Assert.StartsWith("00000000 900005DA: 16_MOV D15, 5", Decode("{E08C90CC-88B2-46a3-8363-4B2EC483F27E}", false, false, 0xDA, 0x05, 0x00, 0x90));
			// A bracketed address register as the last operand keeps its closing characters.
			Assert.StartsWith("00000000 00008254: 16_LD.W D2, [A8] ", Decode("{E08C90CC-88B2-46a3-8363-4B2EC483F27E}", false, false, Words(0x00008254)));
			// An address register pair names its addressing mode: bit-reverse (r) or circular (c).
			Assert.Equal("00000000 01008229: LD.W D2, [A8/A9+r]|00000004 05008229: LD.W D2, [A8/A9+c]0", Decode("{E08C90CC-88B2-46a3-8363-4B2EC483F27E}", false, false, Words(0x01008229, 0x05008229)));
			// MSR field masks, the ^ of a block load against its write-back, a single-precision float-to-integer destination.
			Assert.Equal("00000000 E121F000: MSR CPSR_c, R0|00000004 E129F000: MSR CPSR_fc, R0|00000008 E8D00002: LDMIA R0, 0x0002^ {R1}|0000000C E8B00002: LDMIA R0!, 0x0002 {R1}|00000010 EEBD1A40: FTOSIS S2, S0", Decode("{CC6D601F-AB32-4991-AC54-1EE1B3E1C871}", false, false, Words(0xE121F000, 0xE129F000, 0xE8D00002, 0xE8B00002, 0xEEBD1A40)));
			Assert.Equal("00000000 36180040: tbz w0, #3, #8 (@00000008)|00000004 0E628020: smlal v0.4S, v1.4H, v2.4H|00000008 4E221C20: and v0.16B, v1.16B, v2.16B|0000000C EB2163FF: cmp sp, x1, lsl|00000010 4FA21020: fmla v0.4S, v1.4S, v2.S[1]|00000014 4CDF7020: ld1 v0.16B,[x1], #16", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x36180040, 0x0E628020, 0x4E221C20, 0xEB2163FF, 0x4FA21020, 0x4CDF7020)));
			// A narrowing move names the narrow destination before the wide source, as its saturating form does.
			Assert.Equal("00000000 0E612820: xtn v0.4H, v1.4S|00000004 4EA12820: xtn2 v0.4S, v1.2D|00000008 0E614820: sqxtn v0.4H, v1.4S", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x0E612820, 0x4EA12820, 0x0E614820)));
			// A saturating absolute value keeps the element width: source and destination share one arrangement.
			Assert.Equal("00000000 0EA07820: sqabs v0.2S, v1.2S|00000004 4E207820: sqabs v0.16B, v1.16B", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x0EA07820, 0x4E207820)));
			// The integer compares with zero take every element size but a single 64-bit lane, as CMGE and CMLE do.
			Assert.Equal("00000000 4E208820: cmgt v0.16B, v1.16B, #0|00000004 4EA09820: cmeq v0.4S, v1.4S, #0|00000008 0E60A820: cmlt v0.4H, v1.4H, #0|0000000C 4EE09820: cmeq v0.2D, v1.2D, #0|00000010 0EE09820: ??? (failed)|00000014 6E208820: cmge v0.16B, v1.16B, #0", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x4E208820, 0x4EA09820, 0x0E60A820, 0x4EE09820, 0x0EE09820, 0x6E208820)));
			// The floating-point compares with zero take the sizes with bit 1 set, FCMGT as FCMEQ does.
			Assert.Equal("00000000 4EA0C820: fcmgt v0.4S, v1.4S, #0|00000004 4EE0C820: fcmgt v0.2D, v1.2D, #0|00000008 4E20C820: ??? (failed)|0000000C 4EA0D820: fcmeq v0.4S, v1.4S, #0", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x4EA0C820, 0x4EE0C820, 0x4E20C820, 0x4EA0D820)));
			// The vector rounding forms bear the names of their scalar forms.
			Assert.Equal("00000000 6E218820: frinta v0.4S, v1.4S|00000004 6E219820: frintx v0.4S, v1.4S|00000008 6EA19820: frinti v0.4S, v1.4S", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x6E218820, 0x6E219820, 0x6EA19820)));
			// A precision conversion writes the precision of opc from the precision of type.
			Assert.Equal("00000000 1E22C020: fcvt d0, s1|00000004 1E23C020: fcvt h0, s1|00000008 1E624020: fcvt s0, d1|0000000C 1E63C020: fcvt h0, d1|00000010 1EE24020: fcvt s0, h1|00000014 1EE2C020: fcvt d0, h1", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x1E22C020, 0x1E23C020, 0x1E624020, 0x1E63C020, 0x1EE24020, 0x1EE2C020)));
			// A floating-point conditional compare gives the flags it sets when the condition fails as a number.
			Assert.Equal("00000000 1E220424: fccmp s1, s2, #4, eq|00000004 1E62B43B: fccmpe d1, d2, #11, lt", Decode("{a371ae3c-17da-4847-ae8b-e9ec561c936c}", false, false, Words(0x1E220424, 0x1E62B43B)));
		}

		// Runs the view command found by its guid in a frame and gives the view it made active.
		private static IView OpenBy(string stCommandGuid, params string[] batchCommand)
		{
			var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid(stCommandGuid));
			// The command's batch path must equal the given words, and an argument must be refused
			// before the real run.
			Assert.Equal(batchCommand, command.BatchCommand);
			Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
			var frame = new HostFrame();
			// The command opens its view in Engine.Frame. The frame is cleared afterwards so that
			// later commands run without a frame unless a test sets one, as the refusal checks of
			// the dump commands need.
			Engine.Frame = frame;
			try
			{
				command.ExecuteBatch(new string[0]);
				// Returns the view that the run made active in this frame.
				return frame.ActiveView;
			}
			finally
			{
				Engine.Frame = null;
			}
		}

		[Fact]
		public void ViewCommands_OpenTheCodeSpyAndTheLanguageModelBrowser()
		{
			// The views are checked by full type name; each command's batch path ends with the
			// name of the view it opens.
			Assert.Equal("PELTELOR.ElreVia.CodeSpy.CodeSpyView", OpenBy("{6E10D806-F437-47F8-BCAA-37BC8EDF48AA}", "view", "codespy").GetType().FullName);
			Assert.Equal("PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy.LMMBrowser", OpenBy("{4B23BD72-348D-4A51-A33D-145F09AAA693}", "view", "language-model-browser").GetType().FullName);
		}

		// Opens a primary project with an application (at the top or below a device) holding two POUs, runs the test and restores the project.
		private static void InProject(int handle, Action<Guid> run, bool bBelowDevice = false)
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var projects = (HostProjects)Engine.Projects;
			IProject oldProject = projects.PrimaryProject;
			// With bBelowDevice the application is added under a new device object, otherwise at
			// the top of the project, with Guid.Empty as its parent.
			Guid device = bBelowDevice ? objectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.DeviceObject.HostDeviceObject(new PELTELOR.ElreVia.Core.Device.HostDeviceIdentification(4096, "1", "1.0")), "Device", -1) : Guid.Empty;
			// The application and both POUs get new guids, so each call builds a fresh tree under
			// the given handle.
			Guid app = objectMgr.AddObject(handle, device, Guid.NewGuid(), new CodeSpyApplication011(), "Application", -1);
			objectMgr.AddObject(handle, app, Guid.NewGuid(), new CodeSpyPou011(), "PLC_PRG", -1);
			objectMgr.AddObject(handle, app, Guid.NewGuid(), new CodeSpyPou011(), "FB_Motor", -1);
			try
			{
				// The test's application becomes the active application of a new primary project
				// for this handle.
				projects.PrimaryProject = new HostProject { Handle = handle, ActiveApplication = app };
				run(app);
			}
			finally
			{
				// Restores the old primary project and removes this application's compile and
				// precompile contexts and download ids from the language model manager, so later
				// tests that walk every context do not meet this one.
				projects.PrimaryProject = oldProject;
				var lm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
				lm.CompileContexts.Remove(app);
				lm.PrecompileContexts.Remove(app);
				lm.DownloadIds.Remove(app);
			}
		}

		[Fact]
		public void GenerateCodeCommand_BuildsTheActiveApplication()
		{
			InProject(1101, app =>
			{
				var lm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
				var generated = new System.Collections.Generic.List<Guid>();
				// Records the application guid of every AfterGenerateCode event the command
				// raises.
				CompileEventHandler onGenerated = (sender, e) => generated.Add(e.ApplicationGuid);
				// Unsubscribed in finally, so the handler does not outlive the test on the shared
				// manager.
				lm.AfterGenerateCode += onGenerated;
				try
				{
					var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}"));
					Assert.Throws<BatchTooManyArgumentsException>(() => command.ExecuteBatch(new[] { "x" }));
					command.ExecuteBatch(new string[0]);
				}
				finally
				{
					lm.AfterGenerateCode -= onGenerated;
				}
				// Exactly one build event, for this application, and a compile context holding
				// both POUs; the names are sorted because their order is not part of the check.
				Assert.Equal(new[] { app }, generated);
				Assert.Equal(new[] { "FB_Motor", "PLC_PRG" }, lm.GetCompileContext(app).AllSignatures.Select(sig => sig.OrgName).OrderBy(n => n));
			});
		}

		/// <summary>
		/// Reads a non-public instance field declared on the object's runtime type; with these
		/// binding flags, private fields of base classes are not found, and GetField returns null
		/// for them.
		/// </summary>
		private static object Field(object obj, string stName) => obj.GetType().GetField(stName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);

		/// <summary>
		/// Invokes the first public method with this name and argument count; overloads with equal
		/// counts are not told apart.
		/// </summary>
		private static object Call(object obj, string stName, params object[] args) => obj.GetType().GetMethods().First(m => m.Name == stName && m.GetParameters().Length == args.Length).Invoke(obj, args);

		// The CodeSpy event listener, set up once as the host does at start.
		private static readonly Lazy<object> s_eventListener = new Lazy<object>(() =>
		{
			// Resolved on first access only, and asserted non-null by each CodeSpy test before its
			// project is built; the EventListener tests rely on it for the tree refreshes they
			// check.
			return ComponentManager.Singleton.TryGetSystemInstance(Product.GetType("PELTELOR.ElreVia.CodeSpy.EventListener"));
		});

		// Builds the application of a loaded project, opens the CodeSpy view through its command and runs the test with the view's controller and the frame.
		private static void InCodeSpy(int handle, Action<object, HostFrame> run, Action<int, Guid> prepare = null)
		{
			Assert.NotNull(s_eventListener.Value);
			InProject(handle, app =>
			{
				// prepare adds its objects before FinishLoadProject, so they are in the project
				// when loading ends and in the build that follows.
				prepare?.Invoke(handle, app);
				((IObjectManager6)ComponentManager.Singleton.GetSystemInstance<IObjectManager>()).FinishLoadProject(handle);
				// The build runs before the view opens, so the view's first fill of its tree can
				// show the compiled and precompiled signatures.
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}")).ExecuteBatch(new string[0]);
				var frame = new HostFrame();
				Engine.Frame = frame;
				try
				{
					ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{6E10D806-F437-47F8-BCAA-37BC8EDF48AA}")).ExecuteBatch(new string[0]);
					// The controller is the view's _codeSpyViewListener field. The frame is passed
					// too, because the detail views that the controller opens become its active
					// view.
					run(Field(frame.ActiveView, "_codeSpyViewListener"), frame);
				}
				finally
				{
					Engine.Frame = null;
				}
			});
		}

		// The node of the tree whose path ends so.
		private static PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Node(object controller, string stPathEnd)
		{
			var nodes = new System.Collections.Generic.Stack<Tuple<PELTELOR.ElreVia.Controls.Controls.ITreeTableNode, string>>();
			// Starts at the model's sentinel with an empty path, which never matches, and walks
			// the tree depth first.
			nodes.Push(Tuple.Create(((PELTELOR.ElreVia.Controls.Controls.ITreeTableModel)Field(controller, "_tableModelLanguageModel")).Sentinel, ""));
			while (nodes.Count > 0)
			{
				var node = nodes.Pop();
				// A path is the column 0 values joined by "/". The leading "/" makes the match
				// start at a segment boundary, so "Application/PLC_PRG" does not match a node
				// under "XApplication".
				if (node.Item2.EndsWith("/" + stPathEnd))
					return node.Item1;
				// Children are pushed in order, so the last child is searched first; the first
				// match is returned, and null when none matches.
				for (int i = 0; i < node.Item1.ChildCount; i++)
					nodes.Push(Tuple.Create(node.Item1.GetChild(i), node.Item2 + "/" + node.Item1.GetChild(i).GetValue(0)));
			}
			return null;
		}

		[Fact]
		public void CodeSpyView_ShowsTheCompiledAndPrecompiledSignaturesOnceTheLibrariesAreLoaded()
		{
			InCodeSpy(1102, (controller, frame) =>
			{
				// The top nodes are named by the product's Strings resources, so the paths follow
				// its texts.
				Assert.NotNull(Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application/PLC_PRG"));
				Assert.NotNull(Node(controller, CodeSpyString("NodePreCompileSets") + "/Application/FB_Motor"));
				// An interface of the last library in the compiled application shows below that library.
				var context = (HostCompileContext)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().GetCompileContext(Engine.Projects.PrimaryProject.ActiveApplication);
				// A signature added straight to the compile context, belonging to a library by its
				// LibraryPath.
				context.Signatures.Add(new HostSignature(99, "ITimer", Operator._Interface) { LibraryPath = "Timers, 1.0 (Vendor)" });
				// The non-public RefillLMBrowser rebuilds the tree from the context.
				controller.GetType().GetMethod("RefillLMBrowser", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(controller, null);
				// The interface's parent node is the library named by LibraryPath.
				Assert.NotNull(Node(controller, "Timers, 1.0 (Vendor)/ITimer"));
			});
		}

		/// <summary>
		/// Reads a text by key from the Strings type, public or not, so the tests compare against
		/// the same texts the view shows.
		/// </summary>
		private static string CodeSpyString(string stKey) => (string)Product.GetType("PELTELOR.ElreVia.CodeSpy.Strings").GetProperty(stKey, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);

		// A GVL, and a program whose code uses the GVL's variable (as GVL.nCount and nCount) and calls FB_Motor.
		private static void AddCounter(int handle, Guid app)
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			objectMgr.AddObject(handle, app, Guid.NewGuid(), new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\tnCount : INT;\nEND_VAR" }, "GVL", -1);
			// The program's body uses nCount once qualified and once bare, and calls FB_Motor, so
			// the cross-reference tests find Counter both as a user and as a caller.
			var pou = new PELTELOR.ElreVia.POUObject.HostPOUObject { DeclarationText = "PROGRAM Counter\nVAR\n\tbRun : BOOL;\nEND_VAR" };
			((PELTELOR.ElreVia.STObject.ISTImplementationObject)pou.Implementation).TextDocument.Text = "IF bRun THEN\n\tGVL.nCount := nCount + 1;\n\tFB_Motor();\nEND_IF";
			objectMgr.AddObject(handle, app, Guid.NewGuid(), pou, "Counter", -1);
		}

		// The POU names in the rows of a cross reference panel.
		private static object[] CrossReferenceRows(object panel, string stView = "_ttvCrossReferences")
		{
			// Column 0 of each top-level row; the panel's tree view field is _ttvCrossReferences
			// unless another name is given.
			var rows = ((PELTELOR.ElreVia.Controls.Controls.TreeTableView)Field(panel, stView)).Model.Sentinel;
			return Enumerable.Range(0, rows.ChildCount).Select(i => rows.GetChild(i).GetValue(0)).ToArray();
		}

		[Fact]
		public void CrossReferences_ListThePOUsThatUseAVariableOrCallAPOU()
		{
			InCodeSpy(1122, (controller, frame) =>
			{
				// Opens the details of Counter, which puts the signature details listener in place
				// for the cross references.
				Call(controller, "ShowDetails", Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application/Counter"));
				object details = Field(frame.ActiveView, "_signatureDetailsViewListener");
				// The name is given in upper case, yet the tab shows nCount, the declared
				// spelling: the lookup ignores case.
				Call(details, "ShowCrossReferences", "NCOUNT");
				Assert.Equal("nCount", ((System.Windows.Forms.TabPage)Field(frame.ActiveView, "_tabPageDefault")).Text);
				Assert.Equal(new object[] { "Counter" }, CrossReferenceRows(Field(frame.ActiveView, "_crossReferencePanelDefault")));
				// The declaration box names GVL, where nCount is declared.
				Assert.Equal("GVL", ((System.Windows.Forms.TextBox)Field(Field(frame.ActiveView, "_crossReferencePanelDefault"), "_txtDeclaration")).Text);
				Call(details, "ShowCrossReferences", "FB_MOTOR");
				// The frame gives the open cross references view again: the POU's callers are in a section (tab) of their own, brought to the front.
				object callers = ((System.Windows.Forms.TabControl)Field(frame.ActiveView, "_tabControl")).SelectedTab.Controls[0];
				Assert.Equal(new object[] { "Counter" }, CrossReferenceRows(callers));
				// Column 2 of the caller's row holds the kind of access, the Strings text for a
				// call.
				Assert.Equal(CodeSpyString("CrossReferencesAccessCall"), ((PELTELOR.ElreVia.Controls.Controls.TreeTableView)Field(callers, "_ttvCrossReferences")).Model.Sentinel.GetChild(0).GetValue(2));
			}, AddCounter);
		}

		[Fact]
		public void VariableInformation_ShowsWhereTheCodeUsesAVariableAndWhoCallsAPOU()
		{
			InProject(1123, app =>
			{
				AddCounter(1123, app);
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}")).ExecuteBatch(new string[0]);
				var view = OpenBy("{4B23BD72-348D-4A51-A33D-145F09AAA693}", "view", "language-model-browser");
				((System.Windows.Forms.TextBox)Field(view, "m_textBox")).ContextMenu.MenuItems[1].PerformClick();
				// The second menu item of the text box opens the dialog without blocking. It is
				// found among the open forms by its type name, and Single fails if there is none
				// or more than one.
				var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Single(f => f.GetType().Name == "VariableInformationDialog");
				try
				{
					// Setting the declaration text runs the lookup; the values below are read
					// right after each assignment.
					Func<string, string> text = stField => ((System.Windows.Forms.TextBox)Field(dialog, stField)).Text;
					((System.Windows.Forms.TextBox)Field(dialog, "_txtDeclaration")).Text = "GVL.nCount";
					// GVL.nCount is split into the signature GVL and the variable nCount; the body
					// uses nCount twice, so two positions in Counter are listed.
					Assert.Equal("GVL nCount", text("_textSignature") + " " + text("_textVariable"));
					Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(text("_txtInfo"), " in Counter at Position").Count);
					((System.Windows.Forms.TextBox)Field(dialog, "_txtDeclaration")).Text = "FB_Motor";
					// For FB_Motor the info has three headings, with Counter under Calling Objects
					// only; CRLF is turned into "|" so the text compares as one line.
					Assert.Equal("Declaring Objects:|Calling Objects:|Counter|Called Objects:|", text("_txtInfo").Replace("\r\n", "|"));
				}
				finally
				{
					// Closed in finally, so no dialog stays open for later tests that search the
					// open forms by type.
					dialog.Close();
				}
			});
		}

		[Fact]
		public void SortedSignatures_ListTheCompiledPOUsOfTheSelectedApplication()
		{
			InCodeSpy(1103, (controller, frame) =>
			{
				// Selecting the application node picks the application whose signatures
				// SortedSignatures lists.
				Call(controller, "LanguageModelNodeSelected", Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application"));
				Call(controller, "SortedSignatures");
				// The code blocks by address, with their sizes, and the global variables by their places in the data area.
				Func<string, string[]> rows = stModel => { var model = ((PELTELOR.ElreVia.Controls.Controls.ITreeTableModel)Field(Field(frame.ActiveView, "_sortedSignaturesViewListener"), stModel)).Sentinel; return Enumerable.Range(0, model.ChildCount).Select(i => string.Join(" ", Enumerable.Range(0, 5).Select(c => model.GetChild(i).GetValue(c))).Trim()).ToArray(); };
				// Three 256-byte code blocks lie back to back at 0x0, 0x100 and 0x200, each
				// address shown in hex and decimal; the INT nCount takes 2 bytes at offset 0.
				Assert.Equal(new[] { "0 0x0 (0) 256 GVL", "0 0x100 (256) 256 FB_Motor", "0 0x200 (512) 256 PLC_PRG" }, rows("_tableModelCode"));
				Assert.Equal(new[] { "1 0x0 (0) 2 GVL nCount" }, rows("_tableModelVariables"));
			}, (handle, app) => ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(handle, app, Guid.NewGuid(), new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\tnCount : INT;\nEND_VAR" }, "GVL", -1));
		}

		[Fact]
		public void EventListener_ABuildWithTheCodeSpyOpenRefreshesItsTree()
		{
			InCodeSpy(1124, (controller, frame) =>
			{
				var project = Engine.Projects.PrimaryProject;
				ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(project.Handle, project.ActiveApplication, Guid.NewGuid(), new CodeSpyPou011(), "FB_Valve", -1);
				// Adding the POU alone leaves the tree unchanged; FB_Valve must show only after
				// the build below, without any explicit refill.
				Assert.Null(Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application/FB_Valve"));
				Run("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}");
				Assert.NotNull(Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application/FB_Valve"));
			});
		}

		[Fact]
		public void EventListener_AfterTheProjectClosedTheTreeIsRefilledAtAnIdlePassOnceTheLibrariesAreLoaded()
		{
			InCodeSpy(1126, (controller, frame) =>
			{
				string stPath = CodeSpyString("NodeCompiledApplicationSet") + "/Application/PLC_PRG";
				var objectMgr = (HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				try
				{
					// Closing the project empties the tree at once.
					objectMgr.RaiseProjectClosing(1126);
					Assert.Null(Node(controller, stPath));
				}
				finally
				{
					// Loading is finished in finally, so the project is left loaded even if the
					// check fails.
					objectMgr.FinishLoadProject(1126);
				}
				// Right after loading ends, the tree is still empty; it is refilled later, at an
				// idle pass.
				Assert.Null(Node(controller, stPath));
				// A modal loop, as the frame's, gives idle passes; the first one the throttle lets through refills the tree.
				using (var form = new System.Windows.Forms.Form { ShowInTaskbar = false })
				using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
				{
					// The timer closes the form as soon as the node appears or after 10 seconds,
					// so the modal loop always ends; if the time runs out, the last assert fails.
					DateTime dtEnd = DateTime.Now.AddSeconds(10);
					timer.Tick += (sender, e) => { if (Node(controller, stPath) != null || DateTime.Now > dtEnd) form.Close(); };
					timer.Start();
					form.ShowDialog();
				}
				Assert.NotNull(Node(controller, stPath));
			});
		}

		[Fact]
		public void LMBrowserCrossReferences_ListThePOUsThatUseTheVariableAtTheCaret()
		{
			InProject(1125, app =>
			{
				// The application is below a device here (last argument of InProject); the GVL and
				// Counter are added, then built.
				AddCounter(1125, app);
				Run("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}");
				var objectMgr = (HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				// Counter's guid is found by name among the application's sub-objects.
				Guid counter = objectMgr.GetMetaObjectStub(1125, app).SubObjectGuids.Single(g => objectMgr.GetMetaObjectStub(1125, g).Name == "Counter");
				((HostProject)Engine.Projects.PrimaryProject).SelectedSVNodes = new ISVNode[] { new HostSVNode(objectMgr, 1125, counter) };
				var frame = new HostFrame();
				Engine.Frame = frame;
				try
				{
					// The command opens the browser at the selected POU in this frame.
					Run("{9529DD18-488B-4DA2-87EB-E2ACC3F3FB1D}");
					var text = (System.Windows.Forms.TextBox)Field(frame.ActiveView, "m_textBox");
					// The caret goes one character into bRun, so it stands inside the name rather
					// than before it.
					text.SelectionStart = text.Text.IndexOf("bRun") + 1;
					text.SelectionLength = 0;
					// The first menu item opens the cross-reference panel as a form of its own; it
					// is found after the frame is cleared.
					text.ContextMenu.MenuItems[0].PerformClick();
				}
				finally
				{
					Engine.Frame = null;
				}
				var panel = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Single(f => f.GetType().FullName == "PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy.CrossReferencePanel");
				try
				{
					// The declaration box names Counter, where bRun is declared, and Counter is
					// also its only user.
					Assert.Equal("Counter", ((System.Windows.Forms.TextBox)Field(panel, "_txtDeclaration")).Text);
					Assert.Equal(new[] { "Counter" }, CrossReferenceRows(panel, "_ttvUsers").Select(r => r.ToString()));
				}
				finally
				{
					panel.Close();
				}
			}, true);
		}

		[Fact]
		public void CallstackView_ShowsThePOUsOfTheStoppedApplicationsCallStack()
		{
			InCodeSpy(1113, (controller, frame) =>
			{
				var project = Engine.Projects.PrimaryProject;
				var online = (PELTELOR.ElreVia.Core.Online.HostOnlineApplication)ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Online.IOnlineManager>().GetApplication(project.ActiveApplication);
				// The online application is logged in for the view to read its area starts and
				// call stack; Logout runs in finally.
				online.Login();
				// Area 0 starts at 0x10000; the two frames lie at offsets 0x110 and 0x20 in it.
				online.AreaStartAddresses[0] = 0x10000;
				online.CallStackEntries.Add(new PELTELOR.ElreVia.Core.Online.HostCallStackEntry { LocationPOU = new DataLocation { Area = 0, Offset = 0x110 } });
				online.CallStackEntries.Add(new PELTELOR.ElreVia.Core.Online.HostCallStackEntry { LocationPOU = new DataLocation { Area = 0, Offset = 0x20 } });
				try
				{
					Call(controller, "LanguageModelNodeSelected", Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application"));
					Call(controller, "Callstack");
					object callstack = Field(frame.ActiveView, "_callstackViewListener");
					Assert.Equal("0x10000", ((System.Windows.Forms.TextBox)Field(frame.ActiveView, "_tbAreaStart")).Text);
					// An empty action of the first POU: no code, so it starts where the next POU starts.
					var context = (HostCompileContext)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().GetCompileContext(project.ActiveApplication);
					((HostSignature)context.Signatures.Single(s => s.Id == context.AllPOUs[0].SignatureId)).SubSignatureList.Add(new HostSignature(99, "EmptyAction", Operator.ACTION));
					// The action's code starts where the second POU starts and has size 0, so it
					// must not be named for the address 0x10110.
					context.CompiledPOUs.Add(new HostCompiledPOU("EmptyAction", 99, 0, context.AllPOUs[1].CompiledCode.Location.Offset, 0));
					// The frames' addresses, typed into the view's rows as the user copies them from the controller's call stack.
					foreach (var entry in online.CallStackEntries)
					{
						// AddRow appends a row, and its column 0 gets the absolute address:
						// 0x10000 + 0x110 gives 0x10110, and 0x10000 + 0x20 gives 0x10020.
						Call(callstack, "AddRow");
						var rows = ((PELTELOR.ElreVia.Controls.Controls.ITreeTableModel)Field(callstack, "_tableModel")).Sentinel;
						((PELTELOR.ElreVia.Controls.Controls.ITreeTableNode)rows.GetChild(rows.ChildCount - 1)).SetValue(0, "0x" + (0x10000 + entry.LocationPOU.Offset).ToString("X"));
					}
					var model = ((PELTELOR.ElreVia.Controls.Controls.ITreeTableModel)Field(callstack, "_tableModel")).Sentinel;
					var pous = context.AllPOUs;
					// Columns 1 and 2 are the POU and the offset in it: 0x110 lies 0x10 into the
					// second POU, which starts at 0x100, and 0x20 lies 0x20 into the first, which
					// starts at 0.
					Assert.Equal(new[] { pous[1].Name + " 0x10", pous[0].Name + " 0x20" }, Enumerable.Range(0, model.ChildCount).Select(i => model.GetChild(i).GetValue(1) + " " + model.GetChild(i).GetValue(2)));
				}
				finally
				{
					online.Logout();
				}
			});
		}

		[Fact]
		public void CompiledApplicationDetails_CountTheApplicationsPOUs()
		{
			InCodeSpy(1106, (controller, frame) =>
			{
				Call(controller, "ShowDetails", Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application"));
				// The application holds PLC_PRG, FB_Motor and the GVL added by prepare, so the
				// count is 3.
				Assert.StartsWith("Application Application contains 3 pous, 0 access IO-Data, 3 are out of libs", ((System.Windows.Forms.TextBox)Field(frame.ActiveView, "_tbStatistics")).Text);
				// The memory segments: type, size, allocated space, highest used address and gaps of each.
				var segments = ((PELTELOR.ElreVia.Controls.Controls.TreeTableView)Field(Field(frame.ActiveView, "_memSettingsSegments"), "_ttvSegments")).Model.Sentinel;
				// Columns 4, 3, 5, 6 and 7 of each segment row; code is 768 bytes, three 256-byte
				// blocks, and data is 2 bytes, the one INT.
				Assert.Equal(new[] { "Code 768 0 768 0", "Data 2 0 2 0" }, Enumerable.Range(0, segments.ChildCount).Select(i => string.Join(" ", new[] { 4, 3, 5, 6, 7 }.Select(c => segments.GetChild(i).GetValue(c)))));
				Assert.Equal("2", ((System.Windows.Forms.TextBox)Field(frame.ActiveView, "_tbSegmentSize")).Text);
			}, (handle, app) => ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(handle, app, Guid.NewGuid(), new PELTELOR.ElreVia.GVLObject.HostGVLObject { DeclarationText = "VAR_GLOBAL\n\tnCount : INT;\nEND_VAR" }, "GVL", -1));
		}

		// POUs made by the host's POU factory count by the kind their declaration names; the library manager makes no POU.
		[Fact]
		public void CompiledApplicationStatistics_CountThePOUsByTheirKind()
		{
			InCodeSpy(1128, (controller, frame) =>
			{
				Call(controller, "ShowDetails", Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application"));
				string stText = ((System.Windows.Forms.TextBox)Field(frame.ActiveView, "_tbStatistics")).Text;
				// 5 POUs: PLC_PRG and FB_Motor from InProject and the three made by the factory;
				// the library manager is not counted.
				Assert.StartsWith("Application Application contains 5 pous", stText);
				// Each kind counts one, all from the factory POUs, and FB_Timer's kind is found
				// past the comment that opens its declaration; the labels are the German texts of
				// the statistics.
				Assert.Contains("\r\n1 Programme\r\n1 Funktionsblöcke\r\n1 Funktionen\r\n", stText);
			}, (handle, app) =>
			{
				var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				// The factory makes an object from a string array whose fourth entry is the
				// declaration text.
				var factory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(new Guid("{39c4ed2b-903c-464c-9041-7df4ecee9609}"));
				foreach (var pou in new[] { ("Main", "PROGRAM Main\nVAR\nEND_VAR"), ("FB_Timer", "(* timer *)\nFUNCTION_BLOCK FB_Timer\nVAR\nEND_VAR"), ("Scale", "FUNCTION Scale : INT\nVAR_INPUT\n\tv : INT;\nEND_VAR") })
					objectMgr.AddObject(handle, app, Guid.NewGuid(), factory.Create(new[] { "", "", "", pou.Item2 }), pou.Item1, -1);
				objectMgr.AddObject(handle, app, Guid.NewGuid(), new PELTELOR.ElreVia.LibManObject.HostLibManObject(), "Library Manager", -1);
			});
		}

		[Fact]
		public void SignatureDetails_ShowThePOUsSTText()
		{
			InCodeSpy(1107, (controller, frame) =>
			{
				Call(controller, "ShowDetails", Node(controller, CodeSpyString("NodeCompiledApplicationSet") + "/Application/PLC_PRG"));
				string stText = ((PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.STTextArea)Field(frame.ActiveView, "_tbSTTextArea")).UnderlyingTextBox.Text;
				// The listing opens with a NOP line naming PLC_PRG and its ID. PLC_PRG here has no
				// declaration or body, and the text carries the ParseTreeCantFind message as a //
				// comment.
				Assert.StartsWith("NOP PLC_PRG  (* ID = ", stText);
				Assert.Contains("// " + CodeSpyString("ParseTreeCantFind"), stText);
			});
		}

		[Fact]
		public void FindSignature_ListsTheSignaturesWhoseNameHoldsTheText()
		{
			InCodeSpy(1108, (controller, frame) =>
			{
				string[] found = null;
				// Search shows its dialog modally, so this timer, ticking every 50 ms within that
				// dialog's loop, reads column 1 of the result rows and closes the dialog.
				var timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += (sender, e) =>
				{
					foreach (var dialog in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.GetType().Name == "FindSignatureDialog").ToList())
					{
						var model = ((PELTELOR.ElreVia.Controls.Controls.TreeTableView)Field(dialog, "_resultView")).Model;
						found = Enumerable.Range(0, model.Sentinel.ChildCount).Select(i => model.Sentinel.GetChild(i).GetValue(1).ToString()).ToArray();
						dialog.Close();
					}
				};
				timer.Start();
				try
				{
					// The text is in mixed case and still finds FB_Motor, in both the compiled and
					// the precompiled set.
					Call(controller, "Search", "moTOR");
				}
				finally
				{
					// Disposed in finally, so the timer stops even when Search throws.
					timer.Dispose();
				}
				// The results are sorted before the check; each ends with its set name in brackets
				// and the path below it.
				Assert.Collection(found.OrderBy(p => p), p => Assert.EndsWith("[" + CodeSpyString("NodeCompiledApplicationSet") + "]/Application/FB_Motor", p), p => Assert.EndsWith("[" + CodeSpyString("NodePreCompileSets") + "]/Application/FB_Motor", p));
			});
		}

		[Fact]
		public void CompareCompileInfo_ShowsThePOUsThatTheKeptCompileInfoMisses()
		{
			// A fresh temp folder per run holds the project path and the compile info; it is
			// deleted in finally.
			string stDir = Path.Combine(Path.GetTempPath(), "CodeSpy011_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(stDir);
			try
			{
				InCodeSpy(1105, (controller, frame) =>
				{
					var project = (HostProject)Engine.Projects.PrimaryProject;
					project.Path = Path.Combine(stDir, "Plant.project");
					// The command run here leaves Plant.Application.compileinfo beside the
					// project, named after the project and the application.
					ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{9CF89AD8-A309-4BA2-B868-933B641946E0}")).ExecuteBatch(new string[0]);
					// The kept compile info of an older build, in which PLC_PRG's code was half as large.
					string stInfo = Path.Combine(stDir, "Plant.Application.compileinfo");
					var info = System.Xml.Linq.XElement.Load(stInfo);
					// PLC_PRG's CodeSize becomes 0x80, 128 bytes, half the 256 it has now.
					info.Elements("POU").Single(p => (string)p.Attribute("Name") == "PLC_PRG").SetAttributeValue("CodeSize", 0x80);
					info.Save(stInfo);
					// FB_Valve is added after the info was written, so only the new build has it.
					ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(project.Handle, project.ActiveApplication, Guid.NewGuid(), new CodeSpyPou011(), "FB_Valve", -1);
					ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}")).ExecuteBatch(new string[0]);

					IView view = frame.OpenView(new Guid("{F5F2B04D-A9C6-47CC-8742-007D7C2ED5FA}"), null);
					object compare = Field(view, "_compareCompileInfoViewListener");
					var lm = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
					// Compares the application's current compile context with the edited file.
					Call(compare, "ReadFiles", lm.GetCompileContext(project.ActiveApplication), "Application", Path.Combine(stDir, "Plant.Application.compileinfo"));
					Func<string, string[]> names = stModel => { var model = (PELTELOR.ElreVia.Controls.Controls.ITreeTableModel)Field(compare, stModel); return Enumerable.Range(0, model.Sentinel.ChildCount).Select(i => model.Sentinel.GetChild(i).GetValue(0).ToString()).ToArray(); };
					// FB_Valve is missing from the kept info, and nothing in the kept info is
					// missing now.
					Assert.Equal(new[] { "FB_Valve" }, names("_tableModelMissing1"));
					Assert.Empty(names("_tableModelMissing2"));
					Func<string, int[], string[]> rows = (stModel, columns) => { var model = (PELTELOR.ElreVia.Controls.Controls.ITreeTableModel)Field(compare, stModel); return Enumerable.Range(0, model.Sentinel.ChildCount).Select(i => string.Join(" ", columns.Select(c => model.Sentinel.GetChild(i).GetValue(c)))).ToArray(); };
					// The old total of 384 is 128 for PLC_PRG plus 256 for FB_Motor, and the new
					// total of 768 is three 256-byte POUs; the third value is 768 − 384.
					Assert.Equal(new[] { "384 768 384 100" }, rows("_tableModelAggregated", new[] { 3, 4, 5, 6 }));
					// PLC_PRG went from 128 to 256 bytes, a growth of 128.
					Assert.Equal(new[] { "PLC_PRG 128 256 128" }, rows("_tableModelChanged", new[] { 0, 2, 3, 4 }));

					// The changed POU's details: its declaration in the old and the current build.
					var changed = (PELTELOR.ElreVia.Controls.Controls.TreeTableView)Field(view, "_ttvChanged");
					// The first changed row is selected, so the dialog opens on PLC_PRG.
					changed.Nodes[0].Selected = true;
					Call(view, "OpenChangedSignatureDialog");
					var dialog = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Single(f => f.GetType().Name == "ChangedSignatureDetailsDialog");
					try
					{
						object texts = Field(dialog, "_dualTextAreaDisassembly");
						Assert.Contains("PLC_PRG", ((PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.STTextArea)Field(texts, "_textAreaLeft")).UnderlyingTextBox.Text);
						Assert.Contains("PLC_PRG", ((PELTELOR.ElreVia.CodeSpy.DetailViews.Signature.STTextArea)Field(texts, "_textAreaRight")).UnderlyingTextBox.Text);
					}
					finally
					{
						dialog.Close();
					}
				});
			}
			finally
			{
				Directory.Delete(stDir, true);
			}
		}

		[Fact]
		public void LMBrowser_ListsTheSignaturesOfTheCompiledApplication()
		{
			InProject(1110, app =>
			{
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}")).ExecuteBatch(new string[0]);
				var view = OpenBy("{4B23BD72-348D-4A51-A33D-145F09AAA693}", "view", "language-model-browser");
				((System.Windows.Forms.Control)view).ContextMenu.MenuItems[0].PerformClick();
				// The first menu item of the view fills m_treeView2; the signatures lie three
				// levels below the CompileContexts node, under its first context.
				var nodes = ((System.Windows.Forms.TreeView)Field(view, "m_treeView2")).Nodes;
				var signatures = nodes[0].Nodes.Cast<System.Windows.Forms.TreeNode>().Single(n => n.Text == "CompileContexts").Nodes[0].Nodes[0].Nodes;
				Assert.Equal(new[] { "FB_Motor", "PLC_PRG" }, signatures.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text).OrderBy(n => n));
			});
		}

		[Fact]
		public void LMBrowserCallstack_NamesThePOUsAtTheTypedAddressesBelowTheApplication()
		{
			InProject(1127, app =>
			{
				Run("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}");
				var view = OpenBy("{4B23BD72-348D-4A51-A33D-145F09AAA693}", "view", "language-model-browser");
				// The menu item opens the call stack dialog modally; this timer fills the dialog
				// and closes it.
				var timer = new System.Windows.Forms.Timer { Interval = 50 };
				timer.Tick += (sender, e) =>
				{
					foreach (var dialog in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.GetType().Name == "CallstackDialog").ToList())
					{
						// The user picks the application, types the code area's start and adds a frame's address.
						var apps = (System.Windows.Forms.ComboBox)Field(dialog, "_cbApplication");
						// The application is named by device and application joined with a dot,
						// since InProject's last argument puts it below the device.
						apps.SelectedIndex = apps.Items.IndexOf("Device.Application");
						// Setting SelectedIndex in code does not raise SelectionChangeCommitted,
						// so the handler is invoked directly.
						dialog.GetType().GetMethod("_cbApplication_SelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, new object[] { apps, EventArgs.Empty });
						((System.Windows.Forms.TextBox)Field(dialog, "_tbAreaStart")).Text = "0x10000";
						((System.Windows.Forms.TextBox)Field(dialog, "_tbAddress")).Text = "0x10110";
						((System.Windows.Forms.Button)Field(dialog, "_btnAddAddress")).PerformClick();
						dialog.Close();
					}
				};
				timer.Start();
				try
				{
					((System.Windows.Forms.Control)view).ContextMenu.MenuItems[1].PerformClick();
				}
				finally
				{
					timer.Dispose();
				}
				var pous = ((HostCompileContext)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().GetCompileContext(app)).AllPOUs;
				var callstacks = ((System.Windows.Forms.TreeView)Field(view, "m_treeView2")).Nodes.Cast<System.Windows.Forms.TreeNode>().Single(n => n.Text == "Callstacks").Nodes;
				Assert.Equal("Device.Application", callstacks[0].Text);
				// The address 0x10110 less the start 0x10000 is offset 0x110, which lies 0x10 into
				// the second POU; the node's Tag holds the name and that offset, separated by
				// tabs.
				Assert.Equal(pous[1].Name + "\t\t10", ((string)callstacks[0].Tag).Trim());
			}, true);
		}

		[Fact]
		public void OpenPOUInLMBrowserCommand_SelectsThePOUBelowItsDeviceAndApplication()
		{
			InProject(1121, app =>
			{
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}")).ExecuteBatch(new string[0]);
				var objectMgr = (HostObjectManager)ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				// FB_Motor is found by name among the application's sub-objects and made the
				// project's selection.
				Guid pou = objectMgr.GetMetaObjectStub(1121, app).SubObjectGuids.Single(g => objectMgr.GetMetaObjectStub(1121, g).Name == "FB_Motor");
				((HostProject)Engine.Projects.PrimaryProject).SelectedSVNodes = new ISVNode[] { new HostSVNode(objectMgr, 1121, pou) };
				var frame = new HostFrame();
				Engine.Frame = frame;
				try
				{
					ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{9529DD18-488B-4DA2-87EB-E2ACC3F3FB1D}")).ExecuteBatch(new string[0]);
					// The command selects the POU's node, and its full path names the application
					// qualified by its device.
					Assert.Equal(@"LanguageModel\CompileContexts\Device.Application\Signatures\FB_Motor", ((System.Windows.Forms.TreeView)Field(frame.ActiveView, "m_treeView2")).SelectedNode?.FullPath);
				}
				finally
				{
					Engine.Frame = null;
				}
			}, true);
		}

		[Fact]
		public void CheckAllObjectsCommand_ChecksTheActiveApplicationsObjects()
		{
			InProject(1112, app =>
			{
				// The check command fills the precompile context of the active application; no
				// build runs in this test.
				ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{DD773E94-B6B2-4E2E-81F2-C5089B234DFA}")).ExecuteBatch(new string[0]);
				var lm = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
				Assert.Equal(new[] { "FB_Motor", "PLC_PRG" }, lm.GetPrecompileContext(app).AllSignatures.Select(sig => sig.OrgName).OrderBy(n => n));
			});
		}

		[Fact]
		public void ShowCurrentStatementChangedCommand_TogglesTheActiveApplicationsRunStatePosition()
		{
			InProject(1111, app =>
			{
				var command = ComponentManager.Singleton.CreateInstance<IToggleCommand>(new Guid("{E1786A43-66D9-4333-ABF9-E13A498A55A2}"));
				// Each run flips Checked: on after the first, off again after the second.
				command.ExecuteBatch(new string[0]);
				Assert.True(command.Checked);
				command.ExecuteBatch(new string[0]);
				Assert.False(command.Checked);
			});
		}

		[Fact]
		public void DumpCompiledSignatures_WritesTheActiveApplicationsSignaturesBesideTheProject()
		{
			string stDir = Path.Combine(Path.GetTempPath(), "CodeSpy011_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(stDir);
			try
			{
				InProject(1109, app =>
				{
					((HostProject)Engine.Projects.PrimaryProject).Path = Path.Combine(stDir, "Plant.project");
					ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}")).ExecuteBatch(new string[0]);
					var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{95C807C7-6172-4846-901A-9FA7C510217A}"));
					// Without a frame, the command refuses to run in batch.
					Assert.Throws<BatchInteractiveException>(() => command.ExecuteBatch(new string[0]));
					Engine.Frame = new HostFrame();
					try
					{
						command.ExecuteBatch(new string[0]);
					}
					finally
					{
						Engine.Frame = null;
					}
					// Each line of Plant-SignatureSet.cfg, beside the project file, is compared by
					// what follows its first "};"; the names are sorted because their order is not
					// checked.
					Assert.Equal(new[] { "FB_Motor;", "PLC_PRG;" }, File.ReadAllLines(Path.Combine(stDir, "Plant-SignatureSet.cfg")).Select(l => l.Substring(l.IndexOf("};") + 2)).OrderBy(l => l));
				});
			}
			finally
			{
				Directory.Delete(stDir, true);
			}
		}

		// A number written 7 bits a byte, low bits first.
		private static byte[] SevenBits(int n) => n < 0x80 ? new[] { (byte)n } : new[] { (byte)(n & 0x7F | 0x80) }.Concat(SevenBits(n >> 7)).ToArray();

		/// <summary>
		/// An id, the total length of all content parts, then the parts, with each count written by
		/// SevenBits. 0x81 takes two bytes: 0x81, its low seven bits with the high bit set, then
		/// the remaining 1. Tag(0x10, "App") is 10 03 followed by the three letters.
		/// </summary>
		private static byte[] Tag(int id, params byte[][] content) => SevenBits(id).Concat(SevenBits(content.Sum(c => c.Length))).Concat(content.SelectMany(c => c)).ToArray();

		[Fact]
		public void BootAppReader_ReadsTheApplicationsInfoAndCodeBlocks()
		{
			// The application name, project info with two text entries, and one code block. Tag
			// 0x21 holds area 2 as a short and offset 0x40 as an int, and tag 0x22 holds the
			// block's 4 bytes, as the last assert reads back.
			byte[] content = Tag(0x81, Tag(0x10, System.Text.Encoding.ASCII.GetBytes("App")))
				.Concat(Tag(0x87, Tag(0x01, System.Text.Encoding.ASCII.GetBytes("Plant")), Tag(0x04, System.Text.Encoding.ASCII.GetBytes("Ann"))))
				.Concat(Tag(0x82, Tag(0xA0, Tag(0x21, BitConverter.GetBytes((short)2), BitConverter.GetBytes(0x40)), Tag(0x22, new byte[] { 1, 2, 3, 4 })))).ToArray();
			// The content follows an 8-byte header and its own length as 4 bytes written by
			// BitConverter.
			byte[] service = new byte[] { 0x55, 0xCD, 8, 0, 0, 0, 0, 0 }.Concat(BitConverter.GetBytes(content.Length)).Concat(content).ToArray();
			string stFile = Path.GetTempFileName();
			// Three more bytes come before the service in the file.
			File.WriteAllBytes(stFile, new byte[] { 0x81, 0x01, 0x00 }.Concat(service).ToArray());
			try
			{
				using (var stream = File.OpenRead(stFile))
				{
					object reader = Activator.CreateInstance(Product.GetType("PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy.BootAppReader"), stream);
					object info = Call(reader, "Read");
					// GetText is the dialog's non-public static formatter; the text is checked
					// with CRLF line ends after NewLine is normalised.
					string stText = (string)Product.GetType("PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy.BootappInfoDialog").GetMethod("GetText", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new[] { info });
					Assert.Contains("Application: App\r\nProject: Plant\r\n", stText.Replace(Environment.NewLine, "\r\n"));
					Assert.Contains("Author: Ann", stText);
					Assert.Contains("Code blocks: 1" + Environment.NewLine + "  Area 2, offset 0x40: 4 bytes", stText);
				}
			}
			finally
			{
				File.Delete(stFile);
			}
		}

		[Fact]
		public void UnitTestGenerator_WritesAnAssertForEachNodeOfTheParseTree()
		{
			var lm = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			// Parses a single expression; the literal 1 gets T_LINT, as the generated assert
			// shows.
			IExpression expression = ((IParser2)lm.CreateParser(lm.CreateScanner("nSpeed + 1", false, false, false, false))).ParseExpression();
			var code = new System.Text.StringBuilder();
			// The visitor writes C# asserts for each node it visits into code.
			object visitor = Activator.CreateInstance(Product.GetType("PELTELOR.ElreVia.LanguageModelBrowserExternFromCodeSpy.FreezeParseTreeVisitor"), code);
			expression.AcceptVisitor((IExprVisitor)visitor);

			string stCode = code.ToString();
			Assert.Contains("Code == Operator." + Operator.BoolAdd.ToString("g"), stCode);
			Assert.Contains("((IVariableExpression)statement2).Name, \"nSpeed\"", stCode);
			Assert.Contains("((ILiteralExpression)statement3).ConstantType == TypeClass." + TypeClass.T_LINT.ToString("g"), stCode);
			// The end of each child list is asserted by MoveNext returning false.
			Assert.Contains("Assert.IsFalse(enumerator1.MoveNext()", stCode);

			// An IF without ELSE asserts that its own IfElse is null.
			var builder = (ILanguageModelBuilder5)((ILanguageModelManager28)lm).CreateLanguageModelBuilder();
			code.Clear();
			// A new visitor on the cleared builder, so its statement numbering starts again at
			// statement0.
			visitor = Activator.CreateInstance(visitor.GetType(), code);
			((IExprVisitor2)visitor).visit((IIfStatement)builder.CreateIfStatement(expression, builder.CreateExpressionStatement(expression)));
			Assert.Contains("Assert.IsNull(((IIfStatement)statement0).IfElse,", code.ToString());
		}

		/// <summary>
		/// Runs a command by guid with no arguments, in whatever frame the engine holds.
		/// </summary>
		private static void Run(string stCommandGuid) => ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid(stCommandGuid)).ExecuteBatch(new string[0]);

		/// <summary>
		/// The code half of the application's download ids.
		/// </summary>
		private static Guid CodeId(Guid app)
		{
			Guid codeId, dataId;
			((HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>()).GetDownloadIds(app, out codeId, out dataId);
			return codeId;
		}

		[Fact]
		public void DownloadContextCommands_AnOnlineChangeKeepsTheDownloadContextAndAFullCodeGenerationClearsIt()
		{
			string stDir = Path.Combine(Path.GetTempPath(), "CodeSpy011_" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(stDir);
			try
			{
				InProject(1114, app =>
				{
					((HostProject)Engine.Projects.PrimaryProject).Path = Path.Combine(stDir, "Plant.project");
					Run("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}");
					// After the build and this command, the application has a non-empty code id.
					Run("{8A25C86B-9C5A-4528-B216-1992B4F87D24}");
					Guid codeId = CodeId(app);
					Assert.NotEqual(Guid.Empty, codeId);

					var onlineChange = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid("{78005826-E279-4A76-B9C0-6B00372A9EC3}"));
					// The online change command refuses an argument, writes the compile info
					// beside the project and keeps the code id.
					Assert.Throws<BatchTooManyArgumentsException>(() => onlineChange.ExecuteBatch(new[] { "x" }));
					onlineChange.ExecuteBatch(new string[0]);
					Assert.True(File.Exists(Path.Combine(stDir, "Plant.Application.compileinfo")));
					Assert.Equal(codeId, CodeId(app));

					// This command sets the code id back to Guid.Empty.
					Run("{9CF89AD8-A309-4BA2-B868-933B641946E0}");
					Assert.Equal(Guid.Empty, CodeId(app));
				});
			}
			finally
			{
				Directory.Delete(stDir, true);
			}
		}

		[Fact]
		public void PrecompileCheck_ChecksThePOUsAddedSinceTheBuildAndPromptsTheTimeItTook()
		{
			InProject(1115, app =>
			{
				Run("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}");
				ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(1115, app, Guid.NewGuid(), new CodeSpyPou011(), "FB_Valve", -1);
				// The check after adding FB_Valve puts it into the precompile context, and its
				// last message reports the time taken, in German.
				Run("{812A3CB9-3A01-4EB0-A392-6C0FD193BA3C}");
				Assert.Contains("FB_Valve", ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().GetPrecompileContext(app).AllSignatures.Select(sig => sig.OrgName));
				Assert.StartsWith("Zeit für check: ", ((HostMessageService)Engine.MessageService).Messages.Last().Value);
			});
		}

		// Runs the dump command found by its guid (refused without a frame) in a frame, on an STA thread as the clipboard needs, and gives the clipboard's text.
		private static string DumpToClipboard(string stCommandGuid)
		{
			var command = ComponentManager.Singleton.CreateInstance<IStandardCommand>(new Guid(stCommandGuid));
			Exception error = null;
			string stText = null;
			// Clipboard access needs an STA thread. Exceptions are kept in error and asserted
			// after Join, so a failure on this thread is reported by the test's own assert.
			var thread = new System.Threading.Thread(() =>
			{
				try
				{
					// Cleared first, so text left by an earlier run cannot pass for this command's
					// output.
					System.Windows.Forms.Clipboard.Clear();
					command.ExecuteBatch(new string[0]);
					stText = System.Windows.Forms.Clipboard.GetText();
				}
				catch (Exception ex)
				{
					error = ex;
				}
			});
			thread.SetApartmentState(System.Threading.ApartmentState.STA);
			// The frame is set on the shared engine before the thread starts and cleared after the
			// thread ends.
			Engine.Frame = new HostFrame();
			try
			{
				thread.Start();
				thread.Join();
			}
			finally
			{
				Engine.Frame = null;
			}
			Assert.Null(error);
			// Line ends are turned into \n, so the checks do not depend on CRLF.
			return stText.Replace("\r\n", "\n");
		}

		[Fact]
		public void DumpCommands_CopyTheRegisteredAttributesAndTheSignaturesToTheClipboard()
		{
			// Without a frame the dump is refused; with one, it copies the registered attributes.
			Assert.Throws<BatchInteractiveException>(() => Run("{E7A3FEC1-79E3-4917-BC7B-6F4B9B914ECE}"));
			string stAttributes = DumpToClipboard("{E7A3FEC1-79E3-4917-BC7B-6F4B9B914ECE}");
			// A "\n" is put before the text so the first entry also starts at a line boundary;
			// parameterCategory must stand on a line of its own, followed by an indented
			// Description line.
			Assert.Contains("\nparameterCategory\n    Description: ", "\n" + stAttributes);
			Assert.Contains("\nsfc-variable\n", stAttributes);

			InProject(1116, app =>
			{
				Run("{58A783AD-8FCF-4339-A7A3-F1A01F8EA461}");
				Assert.Throws<BatchInteractiveException>(() => Run("{59F0A7A6-7664-481C-AEAD-345001A573D5}"));
				string stSignatures = DumpToClipboard("{59F0A7A6-7664-481C-AEAD-345001A573D5}");
				// The signature dump heads each precompile context with the application guid
				// followed by -''.
				Assert.Contains("Precompile Context: " + app + "-''\n", stSignatures);
				Assert.Contains("Signature FB_Motor\n", stSignatures);
				Assert.Contains("Signature PLC_PRG\n", stSignatures);
			});
		}
	

		// A POU of the host's POU plug-in, with a declaration, added to the application.
		private static void AddValve(int handle, Guid app)
		{
			var valve = new PELTELOR.ElreVia.POUObject.HostPOUObject { DeclarationText = "FUNCTION_BLOCK FB_Valve\nVAR_INPUT\n\tbOpen : BOOL;\nEND_VAR" };
			ComponentManager.Singleton.GetSystemInstance<IObjectManager>().AddObject(handle, app, Guid.NewGuid(), valve, "FB_Valve", -1);
		}

		private static void AssertValveModel(string stXml)
		{
			// The XML holds exactly one pou element, named FB_Valve, whose interface carries the
			// declared input.
			var pou = System.Xml.Linq.XElement.Parse(stXml).Elements("pou").Single();
			Assert.Equal("FB_Valve", (string)pou.Attribute("name"));
			Assert.Contains("bOpen : BOOL;", (string)pou.Element("interface"));
		}

		[Fact]
		public void DumpXMLCodeCommand_CopiesTheLanguageModelsOfTheApplicationsPOUsToTheClipboard()
		{
			InProject(1117, app =>
			{
				AddValve(1117, app);
				// The dump must hold FB_Valve as its only pou element; the two CodeSpyPou011 POUs
				// give none.
				AssertValveModel(DumpToClipboard("{4DBABD5C-AECA-4C07-93D0-D2E21732DC08}"));
			});
		}

		[Fact]
		public void CreateUnitTestCommand_WritesTheXMLCodeAndATestMethodAsTheDialogSetsThem()
		{
			string stDir = Path.Combine(Path.GetTempPath(), "CodeSpy011_" + Guid.NewGuid().ToString("N"));
			var options = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Options.IOptionStorage>().GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.CurrentStorage);
			// Option value names before the test; any names that the dialog adds are deleted in
			// finally.
			string[] oldOptions = options.ValueNames;
			var timer = new System.Windows.Forms.Timer { Interval = 50 };
			// The command shows the generator dialog modally; the timer fills the output folder,
			// the test name, two categories and the fourth field, then presses go.
			timer.Tick += (sender, e) =>
			{
				foreach (var dialog in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Where(f => f.GetType().Name == "UnitTestGeneratorDialog").ToList())
				{
					((System.Windows.Forms.TextBox)Field(dialog, "textBoxOutPath")).Text = stDir;
					((System.Windows.Forms.TextBox)Field(dialog, "textBoxTestName")).Text = "Valve";
					((System.Windows.Forms.TextBox)Field(dialog, "textBoxTestCategories")).Text = "Signature Tests, Online Change Tests";
					((System.Windows.Forms.TextBox)Field(dialog, "textBoxJiraPunkt")).Text = "AB-12";
					((System.Windows.Forms.Button)Field(dialog, "goButton")).PerformClick();
				}
			};
			try
			{
				InProject(1118, app =>
				{
					AddValve(1118, app);
					// Started right before the command, once FB_Valve is in the project.
					timer.Start();
					Run("{BDA505E2-ED4D-4DF6-B1F5-4470693E09C9}");
				});
				// The XML file is named after the test name, with Resource.xml appended.
				AssertValveModel(File.ReadAllText(Path.Combine(stDir, "ValveResource.xml")));
				string stMethod = File.ReadAllText(Path.Combine(stDir, "method.txt"));
				// The categories, split at the comma, become one TestCategory each. The method
				// name joins the fourth field's text, without its hyphen, to the test name with an
				// underscore.
				Assert.Contains("[TestMethod, TestCategory(\"Signature Tests\"), TestCategory(\"Online Change Tests\")]\r\n        public void AB12_Valve () {", stMethod);
				Assert.Contains("\"PELTELOR.ElreVia.LanguageModelManager.###RESOURCE###.ValveResource.xml\"", stMethod);
			}
			finally
			{
				timer.Dispose();
				foreach (string stName in options.ValueNames.Except(oldOptions))
					options.DeleteValue(stName);
				// The folder exists only if the command wrote it.
				if (Directory.Exists(stDir))
					Directory.Delete(stDir, true);
			}
		}
	}
}
