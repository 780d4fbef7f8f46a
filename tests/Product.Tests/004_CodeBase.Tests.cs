/*
 * Tests the shared helpers of the code base, most of them static. They cover product naming and
 * folders, IP address checks on device description values, attribute verifiers and the per-device
 * point count, IEC declaration building, task cycle times, the scanner, the OEM customization file
 * and compile messages. The constructor sets up the product definition before every test, since
 * xUnit builds a new instance per test. Static state such as the point total, the message store
 * and the OEM settings outlives a test, so tests count from a prior value, clear the store, or
 * read the shipped file in a separate application domain.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using CodeBase;
using CodeBase.Customization;
using CodeBase.Extensions;
using CodeBase.Helper;
using CodeBase.Messages;
using CodeBase.MessageService;
using CodeBase.Verifiers;
using DeviceBinding;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace Product.Tests
{
	public class CodeBaseTests
	{
		/// <summary>
		/// A minimal task with settable kind and interval for the GetTaskCycleTime extension.
		/// </summary>
		private class Task : ITaskObject
		{
			public KindOfTask KindOf { get; set; }

			public string Interval { get; set; }

			public string IntervalUnit { get; set; }

			public IPouObjectList POUs => null;
		}

		/// <summary>
		/// A binding with one int property for the verifiers to read by name.
		/// </summary>
		private class Binding : IDeviceBinding
		{
			public int Channels { get; set; }

			public IMetaObject MetaObject => null;

			public void SetDeviceBinding(IMetaObject metaObject)
			{
			}
		}

		public CodeBaseTests()
		{
			// The program's start names the product before the plug-ins run.
			ProductDef.Setup("ELREVIA Control", "MasterTool", "Company", AppDomain.CurrentDomain.BaseDirectory, new Version(3, 5, 16));
		}

		[Fact]
		public void ProductDef_NamesTheProfileAndFoldersFromCodeAndVersion()
		{
			// The profile name joins the second setup argument with the version; the path
			// component joins the first argument with it.
			Assert.Equal("MasterTool 3.5.16", ProductDef.ProfileName);
			Assert.Equal("ELREVIA Control 3.5.16", ProductDef.ProductPathComponent);
			// The binaries folder ends with the company, the path component, the first name
			// without its space, then LacBinaries.
			Assert.EndsWith(Path.Combine("Company", "ELREVIA Control 3.5.16", "ELREVIAControl", "LacBinaries"), ProductDef.LacBinaries);
		}

		[Fact]
		public void NetworkHelper_ValidatesDeviceDescriptionIpAddresses()
		{
			// Device description values come as a bracketed list of four bytes, which is parsed
			// into an IPAddress with no error.
			Assert.True(NetworkHelper.CheckValidIPAddress("[192, 168, 1, 10]", "IP", out IPAddress ip, out ErrorMessage error));
			Assert.Equal(IPAddress.Parse("192.168.1.10"), ip);
			Assert.Null(error);

			// Loopback and class D addresses are refused with the resource's messages.
			Assert.False(NetworkHelper.CheckValidIPAddress("[127, 0, 0, 1]", "IP", out ip, out error));
			// On refusal the out address is null and the error carries the message.
			Assert.Null(ip);
			Assert.Equal("Invalid IP Value", error.ShortMessage);
			Assert.False(NetworkHelper.IsValidIPAddress(IPAddress.Parse("224.0.0.1")));
			// Three parts are not a full IPv4 address.
			Assert.False(NetworkHelper.IsValidIP("1.2.3"));
		}

		[Fact]
		public void Verifiers_CheckIntRangesAndCountPointsOncePerIndex()
		{
			// Bounds are inclusive: 8 passes and 9 fails.
			var range = new RangeIntVerifierAttribute("Channels", 1, 8);
			Assert.True(range.Verifier(new Binding { Channels = 8 }));
			Assert.False(range.Verifier(new Binding { Channels = 9 }));
			Assert.Equal(Severity.Error, range.Severity);
			Assert.True(range.IsDeniedSave);
			// A property name the binding lacks throws instead of failing the check.
			Assert.Throws<ArgumentException>(() => new RangeIntVerifierAttribute("Missing", 1, 8).Verifier(new Binding()));

			// A point with the same binding type and index replaces the earlier one.
			Guid device = Guid.NewGuid();
			// The point total is static and shared, so the test counts from the value it finds.
			int before = PointsVerifier.GetNumberOfPoints();
			PointsVerifier.AddPoint(device, new Point(typeof(Binding), "a", 8, 0));
			// Same binding type and index 0 as a, so b's 16 points replace a's 8.
			PointsVerifier.AddPoint(device, new Point(typeof(Binding), "b", 16, 0));
			PointsVerifier.AddPoint(device, new Point(typeof(Binding), "c", 4, 1));
			// 16 from b plus 4 from c gives 20; a no longer counts.
			Assert.Equal(before + 20, PointsVerifier.GetNumberOfPoints());
			// Clearing by device and binding type drops both entries, back to the starting count.
			PointsVerifier.ClearPoints(device, typeof(Binding));
			Assert.Equal(before, PointsVerifier.GetNumberOfPoints());
		}

		[Fact]
		public void CodeBuilder_DeclaresSectionsAndRefusesConstantInputs()
		{
			// The split lines are the header, the indented declaration and END_VAR.
			string[] lines = CodeBuilder.DeclareVariables(VarFlag.GlobalExternal | VarFlag.Constant, "x : INT;").Split('\n');
			// GlobalExternal combined with Constant yields a single global constant header.
			Assert.Equal("VAR_GLOBAL CONSTANT", lines[0]);
			Assert.Equal("x : INT;", lines[1].Trim());
			Assert.Equal("END_VAR", lines[2]);
			Assert.StartsWith("VAR_IN_OUT", CodeBuilder.DeclareVariables(VarFlag.InOut, "y : BOOL;"));
			// Input variables cannot be constant, so this flag pair is refused.
			Assert.Throws<ArgumentException>(() => CodeBuilder.DeclareVariables(VarFlag.Input | VarFlag.Constant, "x : INT;"));
		}

		[Fact]
		public void TaskCycleTime_ReadsIecDurationsAndUnits()
		{
			// Results are in microseconds: T#10ms gives 10000.
			Assert.Equal((long?)10000, new Task { KindOf = KindOfTask.Cyclic, Interval = "T#10ms", IntervalUnit = "ms" }.GetTaskCycleTime());
			// A bare number takes the unit, which is trimmed and read regardless of case: 5 MS
			// gives 5000.
			Assert.Equal((long?)5000, new Task { KindOf = KindOfTask.Cyclic, Interval = "5", IntervalUnit = " MS" }.GetTaskCycleTime());
			// Only cyclic tasks have a cycle time; a freewheeling task gives null.
			Assert.Null(new Task { KindOf = KindOfTask.Freewheeling, Interval = "5", IntervalUnit = "ms" }.GetTaskCycleTime());
			// Seconds are not an accepted unit and throw.
			Assert.Throws<ArgumentException>(() => new Task { KindOf = KindOfTask.Cyclic, Interval = "5", IntervalUnit = "s" }.GetTaskCycleTime());
		}

		[Fact]
		public void Scanner_MatchesOperatorsAndGoesBackOnMismatch()
		{
			IScanner scanner = ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>().CreateScanner("a := b", false, false, false, false);
			Assert.True(scanner.IsMatch(TokenType.Identifier, true));
			int offset = scanner.SourceOffset;
			// A failed match with advance set consumes nothing, so the offset stays where the
			// identifier left it.
			Assert.False(scanner.IsMatchOperator(Operator.ADD, true));
			Assert.Equal(offset, scanner.SourceOffset);

			// Comments are left out only while the flags ask for it, and the caller's flags come back afterwards.
			scanner.Initialize("x (* note *) y");
			// With the first flag set, the text yields four tokens, one more than the three seen
			// below; ParseWithFlags returns the lambda's count.
			Assert.Equal(4, scanner.ParseWithFlags(true, false, false, false, s => s.TakeTokens().Count()));
			// Initialize resets the source, since the previous TakeTokens consumed it.
			scanner.Initialize("x (* note *) y");
			Assert.Equal(new[] { TokenType.Identifier, TokenType.Identifier, TokenType.EndOfContent }, scanner.TakeTokens().Select(t => t.Type).ToArray());
		}

		[Fact]
		public void Oem_ReadsProfilesAndTasksFromTheOemFile()
		{
			string file = Path.GetTempFileName();
			// One profile has a task whose kind defaults to Event and allows Cyclic or Event, and
			// one constraint covers task names matching ^Safe.
			File.WriteAllText(file, "<OEMCustomization><Profiles HalfClusterRedundancyProfile=\"Process\">"
				+ "<Profile Name=\"Fast\"><Tasks><Task TaskName=\"MainTask\"><KindOfTask Default=\"Event\">Cyclic;Event</KindOfTask></Task></Tasks></Profile>"
				+ "<Profile Name=\"Process\" /></Profiles>"
				+ "<TasksConstraints><Regex><Expression>^Safe</Expression><KindOfTask>Cyclic</KindOfTask></Regex></TasksConstraints></OEMCustomization>");
			Oem.OEMFileName = file;

			Assert.Equal("Process", Oem.Profiles.HalfClusterRedundancyProfile);
			Assert.True(Oem.Profiles.IsProfileKind("Fast", ProjectProfileKinds.FastProfile));
			Assert.False(Oem.Profiles.IsProfileKind("Process", ProjectProfileKinds.FastProfile));
			TaskType taskType = Oem.GetTask("Fast", "MainTask").TaskType;
			Assert.Equal(KindOfTask.Event, taskType.DefaultValue);
			// External is not in the allowed list Cyclic;Event.
			Assert.False(taskType.ValidadeValue("External"));
			// A task not listed in the profile gives null.
			Assert.Null(Oem.GetTask("Fast", "Other"));
			// SafeTask matches the ^Safe expression, so its constraint applies and gives Cyclic.
			Assert.Equal(KindOfTask.Cyclic, Oem.GetTaskConstraint("SafeTask").TaskType.DefaultValue);
		}

		// The shipped file, read in a domain of its own since Oem keeps what it read first.
		[Fact]
		public void Oem_TheShippedFileHoldsTheApplicationProfilesAndTheSupportLink()
		{
			var setup = AppDomain.CurrentDomain.SetupInformation;
			// Shadow copying is off for the new domain, which would otherwise copy assemblies to a
			// cache before loading them.
			setup.ShadowCopyFiles = "false";
			var domain = AppDomain.CreateDomain("t004", null, setup);
			try
			{
				// DoCallBack runs the static method inside the new domain, where Oem has read
				// nothing yet.
				domain.DoCallBack(ReadShippedOem);
			}
			finally
			{
				// Unloading in finally drops the domain and its static state even when an assert
				// fails.
				AppDomain.Unload(domain);
			}
		}

		static void ReadShippedOem()
		{
			// The constructor's product setup is repeated because static state is per domain.
			new CodeBaseTests();
			Assert.True(Oem.Profiles.IsProfileKind("FastXtorm", ProjectProfileKinds.Application));
			// The support link is read under an English UI culture.
			System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
			Assert.NotNull(new Utility.OEMCustomization(Oem.OemFilePath).ContactSupportUrl);
		}

		// From the program's start after the README's install step: the shipped OEM settings give the
		// OEM file's profiles their names and the HX system programs their comments.
		[Fact]
		public void Oem_AtTheStartTheInstalledSettingsNameTheProfilesAndCommentTheSystemPrograms()
		{
			var script = Path.Combine(Path.GetTempPath(), "t004-oem.py");
			// The script loads the product assembly and prints the localized profile names and one
			// OEM string.
			File.WriteAllText(script, "import clr\nclr.AddReference('Product')\nfrom CodeBase.Customization import Oem\n"
				+ "print('; '.join(p.LocalizedName for p in Oem.Profiles.GetProfiles()))\nprint(Oem.GetString('AlarmPrgComment'))\n");
			try
			{
				var (exitCode, output, error) = MT9000Process.Run("--noui --runscript \"" + script + "\"");

				Assert.True(exitCode == 0, error);
				// Both streams are searched for the printed lines.
				Assert.Contains("Fast; Fast Xtorm; Process", output + error);
				Assert.Contains("// The alarm program", output + error);
			}
			finally
			{
				File.Delete(script);
			}
		}

		[Fact]
		public void CompileMessages_AreStoredAndTheMessageServiceReachesTheHost()
		{
			// The store is static; clearing it first keeps earlier messages from setting HasError.
			CompilationMessageStore.ClearMessages();
			Assert.False(CompilationMessageStore.HasError);
			// The text is formatted from the pattern and its arguments: {0} failed with Build
			// gives Build failed.
			CompilationMessageStore.AddMessage(1, Guid.NewGuid(), Severity.Error, "{0} failed", "Build");
			Assert.True(CompilationMessageStore.HasError);
			Assert.Equal("Build failed", CompilationMessageStore.GetMessages().Single().Text);
			CompilationMessageStore.ClearMessages();
			Assert.Empty(CompilationMessageStore.GetMessages());

			// A frame on the host engine gives it a message service to record into.
			var engine = (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();
			engine.Frame = new HostFrame();
			try
			{
				new CustomMessageService().Information("Done", "key");
				Assert.Contains(((HostMessageService)engine.MessageService).Messages, m => m.Key == "key" && m.Value == "Done");
			}
			finally
			{
				// The frame is removed again so later tests see the engine without it.
				engine.Frame = null;
			}
		}
	}
}
