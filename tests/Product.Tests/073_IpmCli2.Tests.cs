/*
 * Runs the IpmCli2 executable under mono as a separate child process for each command, then checks
 * the exit code, the console text and the files the command leaves behind. Each test instance gets
 * its own temp folder, made in the constructor and deleted with its contents in Dispose. Profiles
 * and frame settings are written beside the executable instead, so tests that touch them use a
 * Guid-based name and delete that file or folder in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Product.Tests
{
	// Runs IpmCli2.exe (copied here by the project reference) under Mono, one command a process, as the installer calls it.
	public class IpmCli2Tests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets a fresh folder.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "ipmcli2." + Guid.NewGuid().ToString("N"));

		public IpmCli2Tests() => Directory.CreateDirectory(folder);

		public void Dispose() => Directory.Delete(folder, true);

		private static (int Code, string Out) Run(params string[] args)
		{
			// Every argument is wrapped in double quotes so that paths with spaces reach the
			// program as one argument.
			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IpmCli2.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			using (Process process = Process.Start(start))
			{
				// Standard error is drained asynchronously while standard output is read to its
				// end, so a child that fills the error pipe cannot block while the parent waits on
				// the output.
				var error = process.StandardError.ReadToEndAsync();
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				// The two streams are joined, output first, so Contains checks match text from
				// either one.
				return (process.ExitCode, output + error.Result);
			}
		}

		[Fact]
		public void Help_UnknownCommand_AndLeftOverOptions()
		{
			var help = Run("help");
			Assert.Equal(0, help.Code);
			Assert.Contains("Usage: IpmCli2", help.Out);
			// No command at all and an unknown command both give exit code 1.
			Assert.Equal(1, Run().Code);
			Assert.Equal(1, Run("nope").Code);
			// help takes no options, so a leftover one fails with 1 and the output must name it.
			var extra = Run("help", "-x:1");
			Assert.Equal(1, extra.Code);
			Assert.Contains("x", extra.Out);
		}

		[Fact]
		public void SaveMenu_WritesTheFramesMenu_ThatLoadMenuReadsBack_ButNotAsAToolbar()
		{
			// The menu goes into an out folder that does not exist yet, so the 0 exit and the
			// later read show that savemenu creates it.
			string menu = Path.Combine(folder, "out", "menu.xml"), toolbar = Path.Combine(folder, "toolbar.xml");
			Assert.Equal(0, Run("savemenu", "-profile:p", "-file:" + menu).Code);
			// The short names -p and -f stand for -profile and -file.
			Assert.Equal(0, Run("savetoolbar", "-p:p", "-f:" + toolbar).Code);
			Assert.Contains("HostCommandMenuItem", File.ReadAllText(menu));
			Assert.Equal(0, Run("loadmenu", "-profile:p", "-file:" + menu).Code);
			// A toolbar file given to loadmenu is rejected with exit code 2.
			Assert.Equal(2, Run("loadmenu", "-profile:p", "-file:" + toolbar).Code);
		}

		[Fact]
		public void RemoveMenu_KeepsTheMenuWithoutItForTheNextRun_AndLocateMenu_FindTheirItem_OrFail()
		{
			// Substring(3) later strips the "-p:" prefix, turning "-p:mabc" into the profile name
			// "mabc" used as the settings folder.
			string menu = Path.Combine(folder, "menu.xml"), profile = "-p:m" + Guid.NewGuid().ToString("N");
			try
			{
				Assert.Equal(0, Run("savemenu", profile, "-file:" + menu).Code);
				// The first CommandGuid in the saved menu is the item to remove, and the first
				// d3p1:Value serves as an existing popup path.
				string command = Regex.Match(File.ReadAllText(menu), "<CommandGuid>([^<]+)</CommandGuid>").Groups[1].Value;
				string popup = Regex.Match(File.ReadAllText(menu), "<d3p1:Value>([^<]+)</d3p1:Value>").Groups[1].Value;

				Assert.Equal(0, Run("removemenu", profile, "-command:" + command).Code);
				// The menu is saved by a new process, so the missing command shows that the
				// removal was persisted.
				Assert.Equal(0, Run("savemenu", profile, "-file:" + menu).Code);
				Assert.DoesNotContain(command, File.ReadAllText(menu));
				Assert.Equal(2, Run("removemenu", profile, "-command:" + Guid.NewGuid()).Code);
				Assert.Equal(0, Run("locatemenu", profile, "-path:" + popup, "-culture:de", "-text:x").Code);
				// Appending "::missing" below the real popup gives a path that cannot be found,
				// which yields 2.
				Assert.Equal(2, Run("locatemenu", profile, "-path:" + popup + "::missing", "-culture:de", "-text:x").Code);
			}
			finally
			{
				string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FrameSettings", profile.Substring(3));
				if (Directory.Exists(settings))
					Directory.Delete(settings, true);
			}
		}

		[Fact]
		public void AddPlugin_SetsTheExactVersionForThePlugIn_KeptForTheNextRun_AndRejectsABadVersion()
		{
			Guid plugIn = Guid.NewGuid();
			string name = "ipmcli2" + plugIn.ToString("N");
			// The profile is saved under Profiles beside the executable as name plus ".profile".
			string saved = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Profiles", name + ".profile");
			try
			{
				var result = Run("addplugin", "-profile:" + name, "-guid:" + plugIn, "-version:1.2.3.4");
				Assert.Equal(0, result.Code);
				Assert.Contains("Creating profile: " + name, result.Out);
				Assert.Contains("Constraint: plug-in " + plugIn, result.Out);
				// A second run on the same profile no longer prints the creation line, so the
				// first run stored it.
				var again = Run("addplugin", "-profile:" + name, "-guid:" + Guid.NewGuid(), "-version:1.0");
				Assert.DoesNotContain("Creating profile", again.Out);
				// The run exits 0 even though the named dll does not exist, and the saved profile
				// still holds the exact version set earlier.
				Assert.Equal(0, Run("updateplugins", "-profile:" + name, "-f:" + Path.Combine(folder, "none.dll")).Code);
				Assert.Contains(plugIn + "=1.2.3.4", File.ReadAllText(saved));
				// "x" is not a version, so addplugin fails with 2.
				Assert.Equal(2, Run("addplugin", "-profile:" + name, "-guid:" + plugIn, "-version:x").Code);
			}
			finally
			{
				File.Delete(saved);
			}
		}

		// updateplugins with a files list that ends with a semicolon checks the files it names and goes on to the end; -directory names a folder.
		[Fact]
		public void UpdatePlugins_AFilesListEndingWithASemicolon_ChecksTheFilesItNames()
		{
			string name = "ipmcli2" + Guid.NewGuid().ToString("N");
			try
			{
				Assert.Equal(0, Run("addplugin", "-profile:" + name, "-guid:" + Guid.NewGuid(), "-version:1.0").Code);
				// Only one fail is counted, so the empty entry after the trailing semicolon is not
				// treated as a file.
				var result = Run("updateplugins", "-profile:" + name, "-f:" + Path.Combine(folder, "none.dll") + ";");
				Assert.Equal(0, result.Code);
				Assert.Contains("Success=0, Skipped=0, Fails=1", result.Out);
				// The folder is taken by the long option name as well; it holds no plug-in.
				result = Run("updateplugins", "-profile:" + name, "-directory:" + folder);
				Assert.Equal(0, result.Code);
				Assert.Contains("Success=0, Skipped=0, Fails=0", result.Out);
			}
			finally
			{
				File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Profiles", name + ".profile"));
			}
		}

		// savecompiledlibraries keeps each library's folders below the folder that all the libraries share; a library beside the first one's
		// folder, its name beginning with that folder's name, does not make that folder the shared one.
		[Fact]
		public void SaveCompiledLibraries_KeepsTheFoldersBelowTheOneThatAllLibrariesShare()
		{
			// x.library lies in folder/lib and lib.library in folder, so the shared folder is
			// folder itself and x keeps its lib subfolder under out.
			string libs = "-libs:" + Path.Combine(folder, "lib", "x.library") + ";" + Path.Combine(folder, "lib.library");
			Assert.Contains("Saving: " + Path.Combine(folder, "out", "lib", "x.compiled-library"), Run("savecompiledlibraries", "-profile:p", libs, "-savetodir:" + Path.Combine(folder, "out")).Out);
		}
	

		// The native, the EDS (031) and the GSD converter (022) install their files; a file that is no device description fails the run.
		[Fact]
		public void ImportDevices_HandsEachFileToTheConverterOfItsOption()
		{
			string name = "ipmcli2" + Guid.NewGuid().ToString("N"), devdesc = Path.Combine(folder, "cpu.devdesc.xml"), gsd = Path.Combine(folder, "slave.gsd"), eds = Path.Combine(folder, "adapter.eds"), bad = Path.Combine(folder, "bad.devdesc.xml");
			File.WriteAllText(devdesc, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>1000 0009</Id><Version>1.0</Version></DeviceIdentification>" +
				"<DeviceInfo><Name>Cpu</Name></DeviceInfo></Device></DeviceDescription>");
			File.WriteAllText(gsd, "#Profibus_DP\nGSD_Revision=1\nVendor_Name=\"Maker\"\nModel_Name=\"Compact IO\"\nRevision=\"V1.0\"\nIdent_Number=0x1234\nProtocol_Ident=0\n" +
				"Station_Type=0\nHardware_Release=\"1\"\nSoftware_Release=\"1\"\n9.6_supp=1\nMaxTsdr_9.6=60\nModular_Station=0\nModule=\"8 DI\" 0x10\nEndModule\n");
			File.WriteAllText(eds, "[Device]\n  VendCode = 1;\n  VendName = \"Maker\";\n  ProdType = 0x0C;\n  ProdCode = 7;\n  MajRev = 1;\n  MinRev = 2;\n  ProdName = \"Adapter\";\n" +
				"[Device Classification]\n  Class1 = EtherNetIP;\n");
			// Content that is not XML makes this file fail as a device description.
			File.WriteAllText(bad, "no xml");
			try
			{
				var result = Run("importdevices", "-profile:" + name, "-devdesc:" + devdesc, "-eds:" + eds, "-gsd:" + gsd);
				Assert.Equal(0, result.Code);
				Assert.Contains("Importing " + eds, result.Out);
				Assert.Contains("Importing " + gsd, result.Out);
				Assert.DoesNotContain("ERROR", result.Out);
				// The bad file comes before a good one; the run ends with code 30, and exactly one
				// import error line is printed.
				var failed = Run("importdevices", "-profile:" + name, "-devdesc:" + bad + ";" + devdesc);
				Assert.Equal(30, failed.Code);
				Assert.Single(Regex.Matches(failed.Out, "ERROR: Device not imported"));
			}
			finally
			{
				File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Profiles", name + ".profile"));
			}
		}
	}
}
