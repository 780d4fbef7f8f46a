using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Evsatro.Utilities;
using Key;
using MasterTool;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Starts MT9000.exe, the program's start, as its own process under mono.
	/// </summary>
	internal static class MT9000Process
	{
		public static string Folder => AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// The product's path component of a debug build, as ProductDef makes it: code and version.
		/// </summary>
		public static string ProductPathComponent
		{
			get
			{
				Version version = typeof(MasterTool.Program).Assembly.GetName().Version;
				return string.Format("MT9000 {0}.{1}.{2}", version.Major, version.Minor, version.Build);
			}
		}

		/// <summary>
		/// The product's folder in the common application data, which the installer creates.
		/// </summary>
		public static string CommonApplicationFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ProductPathComponent);

		/// <summary>
		/// The product's common folder, where the OEM settings are read: under Mono the program files
		/// folder is empty, so it lies under the working directory.
		/// </summary>
		public static string CommonFolder => Path.Combine(Folder, "Weldera Electronics", ProductPathComponent, "MT9000", "Common");

		/// <summary>
		/// Starts the program as the README does, after its install step; with ownDisplay under an Xvfb
		/// of its own (xvfb-run -a), as the README's console start.
		/// </summary>
		public static Process Start(string args, bool ownDisplay = false)
		{
			// The install step makes the product's common folders, as the installer does, and puts the
			// shipped OEM settings into the one where they are read.
			Directory.CreateDirectory(CommonApplicationFolder);
			Directory.CreateDirectory(Path.Combine(CommonFolder, "OemSettings"));
			foreach (var file in Directory.GetFiles(Path.Combine(Folder, "OemSettings")))
			{
				// Mono may refuse to overwrite a file this process copied before (sharing violation): a copy is renewed only when it differs.
				var installed = Path.Combine(CommonFolder, "OemSettings", Path.GetFileName(file));
				if (!File.Exists(installed) || File.ReadAllText(installed) != File.ReadAllText(file))
					File.Copy(file, installed, true);
			}
			var exe = "\"" + Path.Combine(Folder, "MT9000.exe") + "\" " + args;
			var info = new ProcessStartInfo(ownDisplay ? "xvfb-run" : "mono", ownDisplay ? "-a mono " + exe : exe)
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = Folder
			};
			return Process.Start(info);
		}

		public static (int exitCode, string output, string error) Run(string args, bool ownDisplay = false)
		{
			using (var process = Start(args, ownDisplay))
			{
				var error = process.StandardError.ReadToEndAsync();
				var output = process.StandardOutput.ReadToEndAsync();
				// A start that does not end fails its test instead of holding the run: it is stopped with what it started (xvfb-run's Xvfb and mono).
				if (!process.WaitForExit(120000))
				{
					Process.Start("pkill", "-KILL -P " + process.Id).WaitForExit();
					process.Kill();
					Assert.True(false, "MT9000 " + args + " did not end within two minutes");
				}
				process.WaitForExit();
				// A program that restarted itself (as it does after an unhandled fault) leaves its output open to the new process.
				if (!Task.WaitAll(new Task[] { error, output }, 120000))
					Assert.True(false, "MT9000 " + args + " ended, but its output stayed open within two minutes (a restarted program)");
				return (process.ExitCode, output.Result, error.Result);
			}
		}
	}

	public class MasterToolTests
	{
		[Fact]
		public void ConsoleStartReachesReadyAndExitsWithZero()
		{
			var (exitCode, output, error) = MT9000Process.Run("--noui", ownDisplay: true);

			Assert.True(exitCode == 0, error);
			Assert.Contains("Console ready.", output);
		}

		[Fact]
		public void InvalidCultureOptionPrintsTheErrorAndExitsWithOne()
		{
			var (exitCode, output, error) = MT9000Process.Run("--noui --culture no-such-culture");

			Assert.Equal(1, exitCode);
			Assert.Contains("no-such-culture", error);
			Assert.DoesNotContain("Console ready.", output);
		}

		[Fact]
		public void ConsoleStartWithMastertoolLogStartsTheTempLogs()
		{
			var logs = Path.Combine(Path.GetTempPath(), "Logs", MT9000Process.ProductPathComponent);
			if (Directory.Exists(logs))
				Directory.Delete(logs, true);
			var options = @"SOFTWARE\Weldera Electronics\MasterTool\Configuration";
			using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(options))
				key.SetValue("EnableMastertoolLog", 1, Microsoft.Win32.RegistryValueKind.DWord);
			try
			{
				Assert.Equal(0, MT9000Process.Run("--noui").exitCode);
			}
			finally
			{
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(options);
			}

			// The listeners write their files on the first entry; the console start logs none.
			Assert.True(Directory.Exists(logs));
		}

		// A console run stops the log, so the entries of its last moments are written too.
		[Fact]
		public void ConsoleRunscriptAnswersKeyedPromptsAndWritesItsLastLogEntries()
		{
			var logs = Path.Combine(Path.GetTempPath(), "Logs", MT9000Process.ProductPathComponent);
			var script = Path.Combine(Path.GetTempPath(), "t077-prompt.py");
			var project = Path.Combine(Path.GetTempPath(), "t077-last.project");
			File.WriteAllText(script, "system.prompt_answers['Continue'] = PromptResult.Yes\nsystem.process_script_prompts = True\n"
				+ "print(system.ui.prompt('Continue?', PromptChoice.YesNo, PromptResult.No, message_key='Continue'))\nprojects.create(r'" + project + "')\n");
			var options = @"SOFTWARE\Weldera Electronics\MasterTool\Configuration";
			using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(options))
				key.SetValue("EnableMastertoolLog", 1, Microsoft.Win32.RegistryValueKind.DWord);
			(int exitCode, string output, string error) run;
			try
			{
				run = MT9000Process.Run("--noui --runscript \"" + script + "\"");
			}
			finally
			{
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(options);
				File.Delete(script);
				File.Delete(project);
			}

			Assert.True(run.exitCode == 0, run.error);
			Assert.Matches("Info(rmation)?: Yes", run.output + run.error);
			Assert.Contains("path: \"" + project + "\"", File.ReadAllText(Path.Combine(logs, "plain.log")));
		}

		// With --file the window start opens that project once the frame is shown; the debug log,
		// switched on as in the test above, is where the opening shows outside the process.
		[Fact]
		public void WindowStartOpensTheFileProjectWhenTheUIIsReady()
		{
			var logs = Path.Combine(Path.GetTempPath(), "Logs", MT9000Process.ProductPathComponent);
			if (Directory.Exists(logs))
				Directory.Delete(logs, true);
			var project = Path.Combine(Path.GetTempPath(), "t077-file.project");
			File.WriteAllText(project, string.Empty);
			var options = @"SOFTWARE\Weldera Electronics\MasterTool\Configuration";
			using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(options))
				key.SetValue("EnableMastertoolLog", 1, Microsoft.Win32.RegistryValueKind.DWord);
			var opened = "path: \"" + project + "\"";
			string log = string.Empty;
			try
			{
				using (var process = MT9000Process.Start("--file \"" + project + "\""))
				{
					try
					{
						for (var wait = Stopwatch.StartNew(); !log.Contains(opened) && wait.Elapsed < TimeSpan.FromSeconds(90) && !process.HasExited; System.Threading.Thread.Sleep(200))
						{
							var plain = Path.Combine(logs, "plain.log");
							if (File.Exists(plain))
								using (var reader = new StreamReader(new FileStream(plain, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
									log = string.Join("\n", reader.ReadToEnd().Split('\n').Where(l => l.Contains(" ap_prj_open ")));
						}
						Assert.False(process.HasExited, process.HasExited ? process.StandardError.ReadToEnd() : null);
					}
					finally
					{
						if (!process.HasExited)
							process.Kill();
					}
				}
			}
			finally
			{
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(options);
				File.Delete(project);
			}

			Assert.Contains(opened, log);
		}

		// The product set-up fills process-wide state that other parts' tests share: it runs in
		// an application domain of its own.
		[Fact]
		public void ProductSetUpFollowsTheProductCode()
		{
			var setup = AppDomain.CurrentDomain.SetupInformation;
			setup.ShadowCopyFiles = "false";
			var domain = AppDomain.CreateDomain("t077", null, setup);
			try
			{
				domain.DoCallBack(SetUpProducts);
			}
			finally
			{
				AppDomain.Unload(domain);
			}
		}

		static void SetUpProducts()
		{
			MasterToolOEMCustomization.ConfigureCustomization("MT9000");
			Assert.Equal("Mastertool X Lite", ProductInformation.Lite.Name);
			Assert.Equal("MasterTool", ProductOEMCustomization.Name);
			Assert.True(ProductOEMCustomization.IsWelderaElectronics);
			Assert.Equal(9, ProductLibraryOEMCustomization.CategoriesToShow.Length);
			Assert.Equal("StartPrg();\r\nUserPrg();\r\nSpecialVariablesPrg();", ProductInformationInfo.MainPrgImplementation);
			Assert.Same(ProductInformationInfo.MainPrgInterface, ProductInformationInfo.MainPrgInterfaceCpuRedundancy);

			MasterToolOEMCustomization.ConfigureCustomization("MT8500");
			Assert.Equal("MasterTool IEC XE Lite", ProductInformation.Lite.Name);
			Assert.Equal("Lite", ProductInformation.Lite.OperationModeText);
			Program.SetUserInterfaceForMT8500();
			Assert.NotNull(ProductOEMCustomization.FormIcon);

			var unknown = Assert.Throws<InvalidOperationException>(() => MasterToolOEMCustomization.ConfigureCustomization("MT0000"));
			Assert.Contains("MT0000", unknown.Message);
			Assert.Equal("MasterTool IEC XE Lite", ProductInformation.Lite.Name);
		}

		[Fact]
		public void CrashExtraFilesAreTheProjectThenVersions()
		{
			var project = Path.Combine(Path.GetTempPath(), "t077.project");

			var files = new MasterToolExtraFiles().GetExtraFiles(project).ToList();

			Assert.Equal(new[] { "t077.project", "Versions.txt" }, files.Select(f => f.FileName));
			var versions = File.ReadAllLines(files[1].File);
			Assert.Contains(versions, l => l.StartsWith("OS Version: " + new string('.', 28) + " ", StringComparison.Ordinal));
			File.Delete(files[1].File);
		}
	}
}
