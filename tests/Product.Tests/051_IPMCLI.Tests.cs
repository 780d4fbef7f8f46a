/*
 * Runs the command-line tool as a separate process and checks its exit codes, its printed output
 * and the files it leaves under a per-test root folder. xUnit creates a new instance for each
 * test, so the constructor makes a fresh root with a Profiles folder. Dispose deletes that root
 * with everything in it. The install, uninstall and deferred-install commands act on plug-in
 * folders under the root, and the profile commands edit plain-text profiles there. The dump,
 * resolve and help-topic commands report on component classes and references.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Product.Tests
{
	// Runs IPMCLI.exe (copied here by the project reference) under Mono against the host stand-in's
	// component manager, each test with an additional root folder of its own for plug-ins and profiles.
	public class IpmCliTests : IDisposable
	{
		/// <summary>
		/// The name is unique per instance, so tests never share plug-ins or profiles.
		/// </summary>
		private readonly string root = Path.Combine(Path.GetTempPath(), "ipmcli." + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// A library found in the test base directory, used as the plug-in to install.
		/// </summary>
		private readonly string plugIn = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CommunityToolkit.Diagnostics.dll");

		public IpmCliTests() => Directory.CreateDirectory(Path.Combine(root, "Profiles"));

		public void Dispose() => Directory.Delete(root, true);

		private (int Code, string Out) Run(params string[] args)
		{
			// The root always follows --af, and each argument is wrapped in double quotes so that
			// paths with spaces reach the tool whole.
			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IPMCLI.exe") + "\" --af \"" + root + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
			};
			using (Process process = Process.Start(start))
			{
				// Standard output is read to the end before waiting, so a full pipe cannot stall
				// the child while the test waits for it to exit.
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return (process.ExitCode, output);
			}
		}

		/// <summary>
		/// A profile is the file &lt;name&gt;.profile under root/Profiles.
		/// </summary>
		private string Profile(string name) => Path.Combine(root, "Profiles", name + ".profile");

		[Fact]
		public void NoCommand_OrTwoCommands_AreRejected()
		{
			var none = Run();
			// Without a command the tool prints usage and exits with 1, and two commands are
			// refused the same way.
			Assert.Equal(1, none.Code);
			Assert.Contains("Usage:", none.Out);
			var two = Run("--install", plugIn, "--uninstall", "x");
			Assert.Equal(1, two.Code);
			Assert.Contains("Only one command", two.Out);
			// The calling process id is no command of its own.
			Assert.Equal(0, Run("--callingprocessid", "42", "--install", plugIn).Code);
		}

		[Fact]
		public void Install_ThenUninstall_PutsThePlugInIntoItsFolderAndTakesItOut()
		{
			Assert.Equal(0, Run("--install", plugIn).Code);
			// Install creates one folder for the plug-in under PlugIns, with one version subfolder
			// holding the dll.
			string folder = Directory.GetDirectories(Path.Combine(root, "PlugIns")).Single();
			string version = Path.GetFileName(Directory.GetDirectories(folder).Single());
			Assert.True(File.Exists(Path.Combine(folder, version, "CommunityToolkit.Diagnostics.dll")));

			// An argument that isn't a folder name and version joined by a comma fails with 1; the
			// right pair removes that version's folder.
			Assert.Equal(1, Run("--uninstall", "not-a-name").Code);
			Assert.Equal(0, Run("--uninstall", Path.GetFileName(folder) + "," + version).Code);
			Assert.False(Directory.Exists(Path.Combine(folder, version)));
		}

		[Fact]
		public void DeferredInstall_IsDoneByCompleteDeferredInstallations()
		{
			// The prepare step installs nothing; only --cdi creates PlugIns, with exactly one dll
			// in it.
			Assert.Equal(0, Run("--deferinstallprepare", plugIn).Code);
			Assert.False(Directory.Exists(Path.Combine(root, "PlugIns")));
			var complete = Run("--cdi");
			Assert.Equal(0, complete.Code);
			Assert.Contains("1 plug-in(s) were installed", complete.Out);
			Assert.Single(Directory.GetFiles(Path.Combine(root, "PlugIns"), "*.dll", SearchOption.AllDirectories));
		}

		[Fact]
		public void CheckProfile_ReportsMissingPlugIns_UntilCleanupProfileTakesThemOut()
		{
			Guid missing = Guid.NewGuid();
			// A profile line is guid=version, and this guid names no installed plug-in.
			File.WriteAllText(Profile("p"), missing + "=1.0\n");
			var check = Run("--checkprofile", "p");
			Assert.Equal(1, check.Code);
			// The missing plug-in is reported with its GUID in braces, which is format B.
			Assert.Contains("MISSING " + missing.ToString("B"), check.Out);

			Assert.Equal(0, Run("--cleanupprofile", "p").Code);
			// Cleanup removes the missing entry and leaves the profile empty, after which the
			// check exits 0.
			Assert.Equal("", File.ReadAllText(Profile("p")).Trim());
			Assert.Equal(0, Run("--checkprofile", "p").Code);
		}

		[Fact]
		public void UpdatePlugIn_RaisesTheVersion_ButLowersItOnlyWithAllowDowngrade()
		{
			Guid guid = Guid.NewGuid();
			File.WriteAllText(Profile("p"), guid + "=2.0\n");
			// 1.5 is lower than the stored 2.0, so without --allowdowngrade the update fails and
			// the profile keeps 2.0.
			Assert.Equal(1, Run("--updateplugin", "p;" + guid + ";1.5").Code);
			Assert.Contains(guid + "=2.0", File.ReadAllText(Profile("p")));
			Assert.Equal(0, Run("--updateplugin", "p;" + guid + ";1.5", "--allowdowngrade").Code);
			Assert.Contains(guid + "=1.5", File.ReadAllText(Profile("p")));

			Assert.Equal(0, Run("--addextension", "p;" + guid + ";3.0").Code);
			// Adding as an extension writes the version with a ;extension suffix, and removeplugin
			// then drops every line of that guid.
			Assert.Contains(guid + "=3.0;extension", File.ReadAllText(Profile("p")));
			Assert.Equal(0, Run("--removeplugin", "p;" + guid).Code);
			Assert.DoesNotContain(guid.ToString(), File.ReadAllText(Profile("p")));
		}

		[Fact]
		public void DumpTypesXml_ListsTheComponentClassesWithTheirPlugIn()
		{
			string file = Path.Combine(root, "types.xml");
			Assert.Equal(0, Run("--dumptypesxml", file).Code);
			// Single fails the test unless exactly one Type element has this name.
			var type = System.Xml.Linq.XDocument.Load(file).Root.Elements("Type").Single(t => (string)t.Element("Name") == "PELTELOR.ElreVia.OptionStorage.OptionKey");
			Assert.Equal("Product", (string)type.Element("PlugInTitle"));
			Assert.Equal("{54dd0eac-a6d8-46f2-8c27-2f43c7e49861}", (string)type.Element("TypeGUID"));
			Assert.Contains(type.Element("Interfaces").Elements(), i => i.Value == "PELTELOR.ElreVia.Core.Options.IOptionKey2");
		}

		[Fact]
		public void ResolveGacReferences_ListsThePlugInAndTheProductItBuildsOn()
		{
			var result = Run("--resolvegacreferences", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IPMCLI.exe"));
			Assert.Equal(0, result.Code);
			Assert.Contains("Main Plugin: 1", result.Out);
			Assert.Contains("Interfaces: 1" + Environment.NewLine + "Product, ", result.Out);
			Assert.Contains("Failed: 0", result.Out);
		}

		[Fact]
		public void CheckOlh_ChecksTheHelpTopicsOfAnInstalledPlugInOfTheProfile()
		{
			// A plug-in with one component class that names a help topic.
			string source = Path.Combine(root, "OlhPlugIn.dll");
			// Compiles a one-class assembly at run time against Product.dll; the class carries a
			// type GUID and a help topic attribute.
			var compiled = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(
				new System.CodeDom.Compiler.CompilerParameters(new[] { "System.dll", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Product.dll") }, source),
				"[PELTELOR.ElreVia.Core.Components.TypeGuid(\"{0D1B0C9E-5105-4F1C-9E05-105105105105}\")]\n" +
				"[PELTELOR.ElreVia.Core.OnlineHelp.AssociatedOnlineHelpTopic(\"elrevia.chm::/olh_051.htm\")]\n" +
				"public class OlhComponent051 { }\n");
			Assert.Empty(compiled.Errors);
			// An empty help folder for culture xx-051 under the test base directory, so the
			// culture exists but holds no help file.
			Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Online Help", "xx-051"));
			Assert.Equal(0, Run("--install", source).Code);
			string folder = Directory.GetDirectories(Path.Combine(root, "PlugIns")).Single();
			// The profile names the installed plug-in by its folder name and its single version
			// folder.
			File.WriteAllText(Profile("olh"), Path.GetFileName(folder) + "=" + Path.GetFileName(Directory.GetDirectories(folder).Single()) + "\n");
			var check = Run("--checkolh", "olh", "--culture", "xx-051");
			// The check exits with 0 even though it reports errors.
			Assert.Equal(0, check.Code);
			// No help file of the culture holds the topic, so it is reported, in that one plug-in.
			Assert.Contains("olh_051.htm", check.Out);
			Assert.Contains("1 error(s) in 1 plug-in(s)", check.Out);
		}
	}
}
