using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.ScriptEngine;
using Xunit;

namespace Product.Tests
{
	[Collection("ScriptEngine")]
	public class ScriptDriverProjectsTests
	{
		private static HostProjects Projects => (HostProjects)ScriptHost.HostEngine.Projects;

		// Runs a script with the drivers loaded; the projects it leaves open are closed and the primary project is put back.
		private static void RunScript(string stSource, System.Action<IScriptScope> check)
		{
			IProject original = Projects.PrimaryProject;
			IProject[] before = Projects.Projects;
			try
			{
				ScriptHost.Run(() =>
				{
					using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
					{
						executor.LoadDrivers();
						executor.ExecuteSource(stSource);
						check(executor.ScriptScope);
					}
				});
			}
			finally
			{
				foreach (IProject project in Projects.Projects.Except(before))
					project.Close();
				Projects.PrimaryProject = original;
			}
		}

		[Fact]
		public void Projects_CreatesSavesClosesAndReopensThePrimaryProject()
		{
			string stPath = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Created.project");
			Directory.CreateDirectory(Path.GetDirectoryName(stPath));
			File.Delete(stPath);
			RunScript(
				"p = projects.create(r'" + stPath + "', True)\n" +
				"created = (p.primary, p.library, projects.primary == p)\n" +
				"p.save()\n" +
				"p.close()\n" +
				"after_close = projects.primary\n" +
				"q = projects.open(r'" + stPath + "', primary=True)\n" +
				"reopened = (q.path, projects.primary == q, len(projects.all))\n",
				scope =>
				{
					Assert.Equal(new object[] { true, false, true }, scope.GetVariable<System.Collections.Generic.IList<object>>("created"));
					Assert.Null(scope.GetVariable<object>("after_close"));
					var reopened = scope.GetVariable<System.Collections.Generic.IList<object>>("reopened");
					Assert.Equal(stPath, reopened[0]);
					Assert.Equal(true, reopened[1]);
				});
			Assert.True(File.Exists(stPath));
		}

		[Fact]
		public void Projects_OpeningAMissingFileFailsWithItsName()
		{
			string stPath = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Missing.project");
			File.Delete(stPath);
			RunScript(
				"try:\n" +
				"    projects.open(r'" + stPath + "')\n" +
				"    error = None\n" +
				"except Exception as e:\n" +
				"    error = str(e)\n",
				scope => Assert.Contains(stPath, scope.GetVariable<string>("error")));
		}
	}
}
