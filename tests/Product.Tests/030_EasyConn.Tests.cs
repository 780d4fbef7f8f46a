/*
 * Runs the command-line tool as a child process under mono. An environment variable points the
 * library at a state file, which carries changes from one run to the next. Scan parses the
 * tab-separated output into columns for later calls: column 3 is the MAC, column 9 the interface
 * id, and columns 4 to 7 the IP, subnet mask, gateway and configuration type. The tests cover the
 * scan format, identify, setipconfig seen by a later scan, help and the argument error messages.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Product.Tests
{
	// Runs EasyConn.exe (copied here by the project reference) under Mono, against the ndp_lib
	// stand-in, each test with a state file of its own.
	public class EasyConnTests : IDisposable
	{
		// The process keeps only the low 8 bits of the exit code on Linux.
		private const int ErrorCodeArguments = 2025 & 0xFF;

		/// <summary>
		/// xUnit creates a new instance for each test, so each test gets a new GUID and its own
		/// file. Dispose deletes the file, and File.Delete does not throw when the file was never
		/// written.
		/// </summary>
		private readonly string state = Path.Combine(Path.GetTempPath(), "ndp_lib." + Guid.NewGuid().ToString("N") + ".state");

		public void Dispose() => File.Delete(state);

		private (int Code, string Out, string Err) Run(params string[] args)
		{
			// Arguments are joined with single spaces and not quoted, so one string such as
			// "identify eth0" reaches the tool as two arguments, and Run("") passes none.
			var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EasyConn.exe") + "\" " + string.Join(" ", args))
			{
				UseShellExecute = false,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
			};
			start.EnvironmentVariables["NDP_LIB_STATE"] = state;
			using (Process process = Process.Start(start))
			{
				// Both streams are read to the end before waiting, so the exit code is read only
				// after all output has been collected.
				string output = process.StandardOutput.ReadToEnd();
				string error = process.StandardError.ReadToEnd();
				process.WaitForExit();
				return (process.ExitCode, output, error);
			}
		}

		private string[][] Scan()
		{
			var result = Run("scan");
			Assert.Equal(0, result.Code);
			// Splitting on '\n' with empty entries removed and then trimming '\r' accepts either
			// line ending. Lines are not filtered for '#' here, which works because Scan runs
			// without --progress.
			return result.Out.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(line => line.TrimEnd('\r').Split('\t')).ToArray();
		}

		[Fact]
		public void Scan_PrintsProgressAndOneTabSeparatedLinePerController()
		{
			var result = Run("scan", "--progress");
			// With --progress, the lines starting with '#' are progress lines, framed by
			// "#interfaces: " first and "#this_is_the_end" last; all other lines are controllers.
			string[] lines = result.Out.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
			Assert.StartsWith("#interfaces: ", lines.First());
			Assert.Equal("#this_is_the_end", lines.Last());
			string[] devices = lines.Where(line => !line.StartsWith("#")).ToArray();
			Assert.NotEmpty(devices);
			// Checks ten tab-separated columns per controller. Column 7 is "1" and column 9 may
			// not contain '/'.
			Assert.All(devices, line => Assert.Matches(@"^\d+\t[0-9A-F]{4} [0-9A-F]{4}\t3\.77\.201\.0\t([0-9A-F]{2}:){5}[0-9A-F]{2}\t0\.0\.0\.0\t0\.0\.0\.0\t0\.0\.0\.0\t1\t[^\t]+\t[^\t/]+$", line));
		}

		[Fact]
		public void Identify_AnswersForAScannedControllerOnly()
		{
			string[] device = Scan().First();
			Assert.Equal(0, Run("identify", device[9], device[3]).Code);
			// A well-formed MAC that no scan reported makes identify fail.
			Assert.NotEqual(0, Run("identify", device[9], "00:00:00:00:00:01").Code);
		}

		[Fact]
		public void SetIpConfig_IsShownByTheNextScan()
		{
			string[] device = Scan().First();
			Assert.Equal(0, Run("setipconfig", device[9], device[3], "192.168.10.20", "255.255.0.0", "192.168.10.1", "0").Code);
			// Single also checks that the changed controller did not turn into a second line.
			string[] after = Scan().Single(line => line[3] == device[3] && line[9] == device[9]);
			// Skip(4).Take(4) selects columns 4 to 7, which must now hold the four values just
			// set.
			Assert.Equal(new[] { "192.168.10.20", "255.255.0.0", "192.168.10.1", "0" }, after.Skip(4).Take(4));
		}

		[Fact]
		public void Help_PrintsTheUsage()
		{
			var result = Run("--help", "scan");
			Assert.Equal(0, result.Code);
			Assert.StartsWith("Usage:", result.Out);
			Assert.Contains("easyconn setipconfig ETH_ID MAC IP SUBNET GATEWAY DHCP", result.Out);
		}

		[Theory]
		[InlineData("", "error: no arguments")]
		[InlineData("--", "error: missing command name")]
		[InlineData("reset", "error: unknown command: reset")]
		[InlineData("identify eth0", "error: too few arguments")]
		[InlineData("identify eth0 00:11:22:33:44", "error: invalid MAC address: expected 6 bytes but receive 5 bytes: 00:11:22:33:44")]
		[InlineData("identify eth0 00:11:22:33:44:G5", "error: invalid MAC address: byte 5 is not valid (expected a value between 00 and FF): G5")]
		[InlineData("setipconfig eth0 00:11:22:33:44:55 10.0.0.1 255.255.255.0 10.0.0", "error: too few arguments")]
		[InlineData("setipconfig eth0 00:11:22:33:44:55 10.0.0.256 255.255.255.0 10.0.0.1 0", "error: invalid IP address: byte 3 is not valid (expected a value between 0 and 255): 256")]
		[InlineData("setipconfig eth0 00:11:22:33:44:55 10.0.0.1 255.255.255 10.0.0.1 0", "error: invalid subnetwork mask: expected 4 bytes but receive 3 bytes: 255.255.255")]
		[InlineData("setipconfig eth0 00:11:22:33:44:55 10.0.0.1 255.255.255.0 10.0.0.1 2x", "error: invalid configuration type: expected a value between 0 and 255: 2x")]
		public void ArgumentErrors_PrintTheMessageAndExitWith2025(string args, string message)
		{
			var result = Run(args);
			// 2025 & 0xFF is 233, the code seen by the test.
			Assert.Equal(ErrorCodeArguments, result.Code);
			Assert.Equal(message, result.Err.Trim());
			// An argument error writes only to standard error.
			Assert.Equal("", result.Out);
		}
	}
}
