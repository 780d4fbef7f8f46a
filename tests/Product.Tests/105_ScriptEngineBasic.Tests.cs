/*
 * Checks that contract types reach scripts under their script-facing names. Two enums prepared
 * with PrepareType and a recording reporter are provided to the scope before the source runs. The
 * values the script computes are then read back and compared.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine.Exceptions;
using Xunit;

namespace Product.Tests
{
	// An export reporter as a script driver hands it on: scripts call it by its contract's names.
	public class RecordingExportReporter : IExportReporter
	{
		/// <summary>
		/// Collects what scripts report. Error entries get an 'error: ' prefix, nonexportable adds
		/// a fixed entry, and warnings go in unchanged.
		/// </summary>
		public readonly List<string> Warnings = new List<string>();

		public void error(IExtendedObject<IScriptObject> obj, string message) => Warnings.Add("error: " + message);

		public void warning(IExtendedObject<IScriptObject> obj, string message) => Warnings.Add(message);

		public void nonexportable(IExtendedObject<IScriptObject> obj) => Warnings.Add("nonexportable");

		/// <summary>
		/// Always true, so a script that checks aborting takes its warning path.
		/// </summary>
		public bool aborting => true;
	}

	[Collection("ScriptEngine")]
	public class ScriptEngineBasicTests
	{
		[Fact]
		public void ContractTypes_AreSeenByScriptsUnderTheirScriptNames()
		{
			ScriptHost.Run(() =>
			{
				var reporter = new RecordingExportReporter();
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					// PrepareType readies each enum type for the script, which then reads its
					// members and combines flags with |.
					executor.ProvideObjectForScript("ScriptingErrorCode", ScriptHost.Engine.PrepareType(typeof(ScriptingErrorCode)));
					executor.ProvideObjectForScript("ComparisonFlags", ScriptHost.Engine.PrepareType(typeof(ComparisonFlags)));
					executor.ProvideObjectForScript("reporter", reporter);
					executor.ExecuteSource(
						"code = int(ScriptingErrorCode.UninstalledArchiveCategory)\n" +
						"flags = ComparisonFlags.IgnoreWhiteSpace | ComparisonFlags.DetectRenames\n" +
						"if reporter.aborting:\n    reporter.warning(None, 'stopped')\n");
					// int() turns the enum member into its numeric value, 6 here.
					Assert.Equal(6, executor.ScriptScope.GetVariable<int>("code"));
					Assert.Equal(ComparisonFlags.IgnoreWhiteSpace | ComparisonFlags.DetectRenames, executor.ScriptScope.GetVariable<ComparisonFlags>("flags"));
				}
				// Checked after the executor is disposed; the list the script filled outlives it.
				Assert.Equal(new[] { "stopped" }, reporter.Warnings);
			});
		}
	}
}
