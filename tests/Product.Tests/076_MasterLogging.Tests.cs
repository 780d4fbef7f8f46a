/*
 * MasterLogger can start only once per process, so one test covers its whole life. Calls before
 * Start are dropped and a second Start throws. Two file listeners then get the same events in a
 * plain layout and an indented layout. The canceled session appears only in the plain file.
 */
using System;
using System.IO;
using System.Linq;
using MasterLogging;
using Xunit;

namespace Product.Tests
{
	public class MasterLoggingTests
	{
		// MasterLogger starts once a process, so one test walks the whole job: the no-op proxies
		// before Start, then both writers through the started logger.
		[Fact]
		public void StartedLoggerWritesPlainAndIndentedFiles()
		{
			var dir = Path.Combine(Path.GetTempPath(), "h076-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			var plain = Path.Combine(dir, "plain.log");
			var scoped = Path.Combine(dir, "scoped.log");

			Assert.False(MasterLogger.IsStarted);
			// Neither call is written, since both go to the logger before Start.
			MasterLogger.Log.Add("before_start", ("x", (object)1));
			MasterLogger.Sessions.End();

			MasterLogger.Start(new ILogListener[] { new FileListener(new PlainTextWriter(plain)), new FileListener(new IndentedTextWritter(scoped)) });
			Assert.Throws<InvalidOperationException>(() => MasterLogger.Start(Array.Empty<ILogListener>()));

			MasterLogger.Log.Add("open", ("name", (object)"a.project"), ("size", (object)1.5));
			MasterLogger.Sessions.Begin("build", ("app", (object)"App"));
			MasterLogger.Log.Add("compile");
			MasterLogger.Sessions.End(("errors", (object)0));
			MasterLogger.Sessions.Begin("canceled");
			MasterLogger.Log.Add("inside_canceled");
			((Sessions)MasterLogger.Sessions).Cancel();
			MasterLogger.Log.Add("close");
			MasterLogger.Logger.Stop();
			// A second Stop does not throw.
			MasterLogger.Logger.Stop();

			var plainLines = File.ReadAllLines(plain);
			Assert.Equal(8, plainLines.Length);
			Assert.DoesNotContain(plainLines, l => l.Contains("before_start"));
			Assert.Contains("| open ", plainLines[0]);
			Assert.EndsWith("name: \"a.project\", size: 1.500", plainLines[0]);
			// The plain writer logs a session end as "build_end", with start_at, duration and the
			// end's own values.
			Assert.Matches(@"^- [0-9:,]+ \| build_end +\| app: ""App"", start_at: ""[0-9:,]+"", duration_ms: \d+, errors: 0$", plainLines[3]);

			var scopedLines = File.ReadAllLines(scoped);
			// The indented file has only open, build, compile and close, so the canceled session
			// and its entry are left out.
			Assert.Equal(4, scopedLines.Length);
			Assert.Matches(@"^- [0-9:,]+ \| build +\| app: ""App"", duration_ms: \d+, errors: 0$", scopedLines[1]);
			// An entry inside a session is indented four spaces below the session's line.
			Assert.StartsWith("    - ", scopedLines[2]);
			Assert.Contains("| compile", scopedLines[2]);
			Assert.Contains("| close", scopedLines[3]);
			Directory.Delete(dir, true);
		}
	}
}
