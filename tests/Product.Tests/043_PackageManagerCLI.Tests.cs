/*
 * Drives the package manager command line tool as a separate process and judges it by exit code,
 * standard output and the files it leaves. Every test gets its own temporary root, created in the
 * constructor and deleted with all its contents on dispose. Every run installs into that root's af
 * folder under a fixed profile. The tests build a package from a folder with a manifest, then
 * install it, install it again, uninstall it and install it with signature enforcement.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Product.Tests
{
	// Runs PackageManagerCLI.exe (copied here by the project reference) under Mono as its callers do: the launcher runs
	// IPMCLI.exe -cdi, then starts itself as the worker; each test installs into an additional folder of its own.
	public class PackageManagerCliTests : IDisposable
	{
		private static readonly Guid PackageId = new Guid("{6d0c1a57-3c1e-4a2b-9f0e-1b2c3d4e5f60}");
		private readonly string root = Path.Combine(Path.GetTempPath(), "pmcli." + Guid.NewGuid().ToString("N"));

		public PackageManagerCliTests() => Directory.CreateDirectory(root);

		public void Dispose() => Directory.Delete(root, true);

		/// <summary>
		/// The tool path and the additional folder are quoted so that paths with spaces survive,
		/// and callers quote their own values. Output is read to the end before waiting for exit,
		/// so a full pipe cannot stall the child process.
		/// </summary>
		private (int Code, string Out) Run(params string[] args)
		{
			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PackageManagerCLI.exe") + "\" --profile=p --additionalfolder=\"" + Path.Combine(root, "af") + "\" " + string.Join(" ", args))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
			};
			using (Process process = Process.Start(start))
			{
				string output = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return (process.ExitCode, output);
			}
		}

		[Fact]
		public void WithoutAction_TheWorkerAnswersWithTheUsage()
		{
			var result = Run();
			// The tool returns 255 when no action is named, and the uninstall without a version
			// below also gets 255.
			Assert.Equal(255, result.Code);
			Assert.Contains("Usage:", result.Out);
		}

		[Fact]
		public void CreatePackageArchive_Install_Uninstall_PutTheFilesInAndTakeThemOut()
		{
			string source = Path.Combine(root, "src");
			Directory.CreateDirectory(Path.Combine(source, "sub"));
			File.WriteAllText(Path.Combine(source, "sub", "a.txt"), "hello");
			File.WriteAllText(Path.Combine(source, "package.manifest"), "<Package Id=\"" + PackageId + "\" Version=\"1.2\" Name=\"Demo\"><Component Id=\"1\" Name=\"Main\"><Item Kind=\"File\" Path=\"sub/a.txt\"/></Component></Package>");
			string package = Path.Combine(root, "demo.package");
			string installed = Path.Combine(root, "af", "sub", "a.txt");

			Assert.Equal(0, Run("--createPackageArchive=\"" + source + ";" + package + "\"").Code);
			Assert.Equal(0, Run("--install=\"" + package + "\"").Code);
			Assert.Equal("hello", File.ReadAllText(installed));
			var again = Run("--install=\"" + package + "\"");
			Assert.Equal(0, again.Code);
			Assert.Contains("already installed", again.Out);
			// The message must come with its placeholder filled in.
			Assert.DoesNotContain("{0}", again.Out);

			Assert.Equal(255, Run("--uninstall=\"" + PackageId + "\"").Code);
			Assert.Equal(0, Run("--uninstall=\"" + PackageId + ";1.2\"").Code);
			Assert.False(File.Exists(installed));
			// Uninstalling a version that is already gone returns 1, which differs from the 255
			// returned for a missing version.
			Assert.Equal(1, Run("--uninstall=\"" + PackageId + ";1.2\"").Code);
		}

		[Fact]
		public void EnforceValidSignature_RejectsThePackage_AsNoSignatureIsVerified()
		{
			string source = Path.Combine(root, "src");
			Directory.CreateDirectory(source);
			File.WriteAllText(Path.Combine(source, "package.manifest"), "<Package Id=\"" + PackageId + "\" Version=\"1.0\"><Component Id=\"1\" Name=\"Main\"/></Package>");
			string package = Path.Combine(root, "demo.package");
			Assert.Equal(0, Run("--createPackageArchive=\"" + source + ";" + package + "\"").Code);
			Assert.Equal(1, Run("--install=\"" + package + "\"", "--enforceValidSignature").Code);
			Assert.False(Directory.Exists(Path.Combine(root, "af", "PackageDB")));
		}
	}
}
