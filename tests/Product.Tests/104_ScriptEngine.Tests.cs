/*
 * Script engine tests in the ScriptEngine collection, which xUnit runs one at a time, because they
 * share the engine, its messages and the tracing toggle. Most bodies run inside ScriptHost.Run on
 * the shared host thread. One test instead starts the program as a separate process and checks its
 * exit code and error output.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine;
using Xunit;

namespace Product.Tests
{
	[Collection("ScriptEngine")]
	public class ScriptEngineTests
	{
		[Fact]
		public void ScriptEngine_CreatesExecutorsAndRunsTheRunscriptWithItsArgumentsWhenTheConsoleIsReady()
		{
			ScriptHost.Run(() =>
			{
				IScriptEngine5 engine = ScriptHost.Engine;
				// The default search path has a single entry under the root folder's ScriptLib; a
				// trailing '/' is trimmed before the comparison.
				Assert.Equal(Path.Combine(ComponentManager.Singleton.RootFolder, "ScriptLib", "4.1.0.0"), engine.DefaultSearchPath.Single().TrimEnd('/'));
				using (IScriptExecutor4 executor = engine.CreateScriptExecutor(engine.DefaultExecutorFlags))
					Assert.Equal(engine.DefaultSearchPath, executor.SearchPath);

				string stScript = ScriptHost.WriteFile("args.py", "import sys\nprint(sys.argv[1:])\n");
				HostEngine host = ScriptHost.HostEngine;
				// The script args hold a quoted pair and an escaped quote: one "two three" a\"b
				// splits into three arguments, one, two three and a"b.
				host.CommandLineManager = new HostCommandLineManager(new[] { "--runscript", stScript, "--scriptargs", "one \"two three\" a\\\"b" });
				((ISystemInstanceRequiresInitialization)engine).OnAllSystemInstancesAvailable();
				host.RaiseConsoleReady();
				host.RaiseUIReady();
				// Reset so that later tests do not see the runscript option.
				host.CommandLineManager = new HostCommandLineManager();

				// The script's print output arrives as a single script message.
				Assert.Equal(new[] { "['one', 'two three', 'a\"b']" }, ScriptHost.ScriptMessages());
			});
		}

		// The program's start runs the failing runscript and reports the script, the exception and its message.
		[Fact]
		public void FailingRunscript_EndsTheConsoleRunWithTheScriptAndItsError()
		{
			string stScript = Path.Combine(Path.GetTempPath(), "t104-fail.py");
			File.WriteAllText(stScript, "raise ValueError('boom')\n");
			var (exitCode, output, error) = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");
			// Deleted before the assertions, so the file is removed even when an assertion fails.
			File.Delete(stScript);

			Assert.Equal(1, exitCode);
			Assert.Contains("Run of script " + stScript + " failed with IronPython.Runtime.Exceptions.ValueErrorException", error);
			Assert.Contains("ValueError: boom", error);
		}

		[Fact]
		public void ScriptEngine_DetectsTheSourceEncoding()
		{
			ScriptHost.Run(() =>
			{
				IScriptEngine5 engine = ScriptHost.Engine;
				// A coding marker on the second line, after a shebang line, is recognised.
				Assert.Equal(Encoding.GetEncoding("iso-8859-1").CodePage, engine.ParseEncodingMarkers("#!/usr/bin/python\n# -*- coding: latin-1 -*-\n").CodePage);
				// A marker on the third line is ignored, so the result is null.
				Assert.Null(engine.ParseEncodingMarkers("x = 1\ny = 2\n# coding: latin-1\n"));
				Assert.Null(engine.ParseEncodingMarkers("# coding: klingon\n"));
				Assert.Equal(Encoding.ASCII, engine.GuessEncodingMarkers("# decoding: a, b\nx = 1"));
				Assert.Equal(Encoding.ASCII, engine.GuessEncodingMarkers("x = 1"));
				// A non-ASCII character in the source makes the guess UTF-8.
				Assert.Equal(Encoding.UTF8.CodePage, engine.GuessEncodingMarkers("x = 'é'").CodePage);
				using (var stream = new MemoryStream(new byte[] { 0xef, 0xbb, 0xbf }.Concat(Encoding.ASCII.GetBytes("# coding: latin-1\n")).ToArray()))
				{
					// A UTF-8 BOM followed by a latin-1 marker conflicts and throws, and the
					// stream position is left at 0.
					Assert.Throws<IOException>(() => engine.ParseEncodingMarkers(stream));
					Assert.Equal(0, stream.Position);
				}
			});
		}

		[Fact]
		public void ScriptExecutor_RunsScriptsAndReportsTheirErrors()
		{
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					// clr.AddReference loads a .NET assembly, so its types can be used; the
					// results are read back from the executor's scope.
					executor.ExecuteSource("import clr\nclr.AddReference('System.Xml')\nfrom System.Xml import XmlDocument\nanswer = 6 * 7\nname = XmlDocument().GetType().Name\n");
					Assert.Equal(42, executor.ScriptScope.GetVariable<int>("answer"));
					Assert.Equal("XmlDocument", executor.ScriptScope.GetVariable<string>("name"));

					var notifications = new List<ScriptNotificationEventArgs>();
					var syntaxError = Assert.Throws<SyntaxErrorException>(() => executor.CompileSource("x = 1\ndef broken(:\n    pass\n", "broken.py", (s, e) => notifications.Add(e)));
					Assert.Equal("invalid syntax", syntaxError.Message);
					Assert.Equal(2, syntaxError.Line);
					Assert.Equal(Severity.FatalError, notifications[0].Severity);
					Assert.Equal(2, notifications[0].StartLine);

					var runError = Assert.ThrowsAny<Exception>(() => executor.ExecuteSource("def f():\n    return 1 / 0\nf()\n"));
					// The formatted Python traceback is kept in the exception's Data under this
					// key.
					Assert.Contains("ZeroDivisionError", (string)runError.Data["PELTELOR.ElreVia.ScriptEngine.Formatted"]);
				}
			});
		}

		[Fact]
		public void Commands_RunScriptFilesAndTheConfiguredScripts()
		{
			// "Script Commands/config.json" and "ScriptDir/hello.py" ship in the test output folder (the root folder).
			ScriptHost.Run(() =>
			{
				var script0 = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{D5D3F463-E55C-4C4E-B557-E56BEB397207}"));
				var script1 = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{747A61D0-23B7-4D36-86E8-D40BE44756BD}"));
				Assert.Equal("Hello", script0.Name);
				Assert.True(script0.Enabled);
				// The second configured script is shown as unavailable and is hidden.
				Assert.Equal("Script1 (unavailable)", script1.Name);
				Assert.False(script1.IsVisible(false));
				// Running this script command in batch mode throws BatchInteractiveException.
				Assert.Throws<BatchInteractiveException>(() => script0.ExecuteBatch(new string[0]));

				var letterH = (IListCommand4)ComponentManager.Singleton.CreateInstance(new Guid("{FB344CF3-02AA-4D8F-8F07-348189C78995}"));
				Assert.Contains("hello.py", letterH.Subcommands);
				// Batch arguments are built from the index of hello.py among the subcommands.
				letterH.ExecuteBatch(letterH.CreateBatchArguments(Array.IndexOf(letterH.Subcommands, "hello.py")));
				Assert.Equal(new[] { "hello" }, ScriptHost.ScriptMessages());

				var tracing = (IToggleCommand)ComponentManager.Singleton.CreateInstance(new Guid("{016DE37C-8107-4b72-AD6B-F84775A45D44}"));
				var execute = (IStandardCommand)ComponentManager.Singleton.CreateInstance(new Guid("{974E36D0-D2ED-4dcc-9505-2E4F2FB9C70D}"));
				// Toggles tracing on. The finally block toggles it off again, so the shared switch
				// is restored.
				tracing.ExecuteBatch(new string[0]);
				try
				{
					Assert.True(tracing.Checked);
					string stTraced = ScriptHost.WriteFile("traced.py", "x = 1\nprint(x)\n");
					execute.ExecuteBatch(new[] { stTraced });
					// Without the standard library the warnings module is not found; that is reported first.
					Assert.Equal(new[] { stTraced + " 1/2: Script start.", stTraced + " 2/2: print(x)", "1", stTraced + " 2/2: Script end." }, ScriptHost.ScriptMessages().Skip(1));
				}
				finally
				{
					tracing.ExecuteBatch(new string[0]);
				}
				Assert.False(tracing.Checked);

				var messages = (HostMessageService)ComponentManager.Singleton.GetSystemInstance<IMessageServiceWithKeys>();
				// A script with a syntax error is reported through the message service under the
				// key ScriptCommandSyntaxError, with the file name and line.
				execute.ExecuteBatch(new[] { ScriptHost.WriteFile("broken.py", "def broken(:\n") });
				Assert.Contains(messages.Messages, m => m.Key == "ScriptCommandSyntaxError" && m.Value.Contains("broken.py") && m.Value.Contains("line 1"));
			});
		}

		[Fact]
		public void ScriptMessages_AreClearedWhenAScriptStartsAndKeepColorAndPosition()
		{
			ScriptHost.Run(() =>
			{
				IMessageStorage storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
				// A stale message; the expected list at the end no longer holds it, so it has been
				// cleared by the time the script runs.
				storage.AddMessage(ScriptMessageCategory.SINGLETON, new ScriptMessage(Severity.Information, "from an earlier run"));
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ExecuteSource("print('first')\n");
					var colored = (IMessage2)executor.AddScriptMessage(Severity.Warning, "colored", Color.Red);
					// The packed position (3L << 48) | 100 splits into Position 100 from the low
					// bits and PositionOffset 3 from the top 16 bits.
					IMessage placed = executor.AddScriptMessage(Severity.Error, "placed", 1, Guid.Empty, (3L << 48) | 100, 5);
					Assert.Equal(new[] { "first", "colored", "placed" }, ScriptHost.ScriptMessages());
					Assert.Equal(Color.Red, colored.FontColor);
					Assert.Equal(100, placed.Position);
					Assert.Equal(3, placed.PositionOffset);
				}
			});
		}
	}
}
