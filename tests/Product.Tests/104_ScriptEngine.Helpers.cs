/*
 * Runs every queued action on one background thread, in order, so that all script-engine tests
 * create the engine and store its messages on that same thread. Run blocks the caller until its
 * action has finished. An exception from the action is rethrown on the caller with its original
 * stack trace. The remaining members fetch shared instances, read the script message texts, and
 * write script files into a temp subfolder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine;
using Xunit;

namespace Product.Tests
{
	// The script engine's tests share the engine, its messages and its tracing switch.
	[CollectionDefinition("ScriptEngine")]
	public class ScriptEngineCollection
	{
	}

	// The host's primary thread, on which the script engine is created and its messages are stored, as
	// the program's UI thread is.
	public static class ScriptHost
	{
		/// <summary>
		/// Unbounded queue; its single consumer is the thread started by the static constructor.
		/// </summary>
		private static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();

		static ScriptHost()
		{
			// Background, so the endless consuming loop does not keep the test process alive.
			new Thread(() => { foreach (Action action in s_queue.GetConsumingEnumerable()) action(); }) { IsBackground = true }.Start();
		}

		public static void Run(Action action)
		{
			Exception error = null;
			using (var done = new ManualResetEventSlim())
			{
				// The catch stores the error, and finally always signals, so Wait cannot hang on a
				// throwing action.
				s_queue.Add(() => { try { action(); } catch (Exception ex) { error = ex; } finally { done.Set(); } });
				done.Wait();
			}
			// Capture keeps the action's stack trace when the error is rethrown here.
			if (error != null)
				ExceptionDispatchInfo.Capture(error).Throw();
		}

		public static IScriptEngine5 Engine => (IScriptEngine5)ComponentManager.Singleton.GetSystemInstance<IScriptEngine>();

		public static HostEngine HostEngine => (HostEngine)ComponentManager.Singleton.GetSystemInstance<IEngine>();

		public static string[] ScriptMessages() =>
			ComponentManager.Singleton.GetSystemInstance<IMessageStorage>().GetMessages(ScriptMessageCategory.SINGLETON).Select(m => m.Text).ToArray();

		public static string WriteFile(string stName, string stContent)
		{
			string stPath = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", stName);
			Directory.CreateDirectory(Path.GetDirectoryName(stPath));
			File.WriteAllText(stPath, stContent);
			return stPath;
		}
	}
}
