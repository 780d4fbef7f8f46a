using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.OptionStorage;
using Xunit;

namespace Product.Tests
{
	public class MT9000Tests
	{
		static string WindowNames()
		{
			var info = new ProcessStartInfo("xwininfo", "-root -tree") { UseShellExecute = false, RedirectStandardOutput = true };
			using (var process = Process.Start(info))
				return process.StandardOutput.ReadToEnd();
		}

		// The window start under Xvfb: the splash ("MasterTool") shows first, then the frame
		// ("MT9000"); on the way the *.import.opt files of the common folder are imported and
		// removed.
		[Fact]
		public void WindowStartShowsTheSplashThenTheFrameAndImportsOptions()
		{
			Directory.CreateDirectory(MT9000Process.CommonApplicationFolder);
			var importFile = Path.Combine(MT9000Process.CommonApplicationFolder, "t081.import.opt");
			using (var stream = File.Create(importFile))
				new OptionStorage().Export(new ExportedOptions(), stream);

			bool splashSeen = false, frameSeen = false;
			using (var process = MT9000Process.Start(string.Empty))
			{
				try
				{
					for (var wait = Stopwatch.StartNew(); !frameSeen && wait.Elapsed < TimeSpan.FromSeconds(90) && !process.HasExited; Thread.Sleep(100))
					{
						var names = WindowNames();
						splashSeen |= names.Contains("\"MasterTool\"");
						frameSeen = splashSeen && names.Contains("\"MT9000\"");
					}
					Assert.False(process.HasExited, process.HasExited ? process.StandardError.ReadToEnd() : null);
				}
				finally
				{
					if (!process.HasExited)
						process.Kill();
				}
			}

			Assert.True(splashSeen);
			Assert.True(frameSeen);
			Assert.False(File.Exists(importFile));
		}
	}
}
