/*
 * Tests the script engine's project driver: creating, saving, opening and closing projects,
 * creating and editing objects, user management, native and PLCopen XML export and import, project
 * comparison, building, and creating CFC POUs. RunScript runs a source in-process and hands the
 * scope to a check, then closes the projects the script opened and restores the primary project.
 * RunByTheProgram writes a script for a separate run of the program without UI and returns the
 * result text that script writes. NewProjectPath gives each test a project path with no file
 * behind it.
 */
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
		/// <summary>
		/// Cast to the host type so PrimaryProject can be set and the open Projects listed.
		/// </summary>
		private static HostProjects Projects => (HostProjects)ScriptHost.HostEngine.Projects;

		// Runs a script with the drivers loaded; the projects it leaves open are closed and the primary project is put back.
		private static void RunScript(string stSource, System.Action<IScriptScope> check)
		{
			// Snapshots taken before the run let the finally block tell the script's projects from
			// those already open.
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
						// The check runs inside the run, before the executor is disposed.
						check(executor.ScriptScope);
					}
				});
			}
			finally
			{
				// Except compares against the snapshot, so only projects opened by the script are
				// closed, even when the check failed.
				foreach (IProject project in Projects.Projects.Except(before))
					project.Close();
				Projects.PrimaryProject = original;
			}
		}

		// The file of a new project in the tests' folder, none there yet.
		private static string NewProjectPath(string stName)
		{
			string stPath = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", stName + ".project");
			Directory.CreateDirectory(Path.GetDirectoryName(stPath));
			// File.Delete does nothing when the file is absent, so after this call no file is
			// there in either case.
			File.Delete(stPath);
			return stPath;
		}

		// The program, from its start, runs the script made for the folder of the test's files; the test gets the script's result.
		private static string RunByTheProgram(string stTest, System.Func<string, string> script)
		{
			string stFolder = Path.Combine(Path.GetTempPath(), stTest);
			Directory.CreateDirectory(stFolder);
			string stResult = Path.Combine(stFolder, "result.txt"), stScript = Path.Combine(stFolder, "script.py");
			// A line that writes the variable result is appended after the script's own text, so
			// every script passed in must set result.
			File.WriteAllText(stScript, script(stFolder) + "with open(r'" + stResult + "', 'w') as f: f.write(result)\n");
			// Deleted so a result file from an earlier run cannot pass the test.
			File.Delete(stResult);

			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");

			// run.error is the message shown when the exit code is not zero.
			Assert.True(run.exitCode == 0, run.error);
			return File.ReadAllText(stResult);
		}

		[Fact]
		public void Projects_CreatesSavesClosesAndReopensThePrimaryProject()
		{
			string stPath = NewProjectPath("Created");
			// Creating with True makes the project primary. After close no primary remains, and
			// open with primary=True makes the reopened project primary again.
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
					// created holds (primary, library, is projects.primary), expected true, false,
					// true.
					Assert.Equal(new object[] { true, false, true }, scope.GetVariable<System.Collections.Generic.IList<object>>("created"));
					Assert.Null(scope.GetVariable<object>("after_close"));
					var reopened = scope.GetVariable<System.Collections.Generic.IList<object>>("reopened");
					Assert.Equal(stPath, reopened[0]);
					Assert.Equal(true, reopened[1]);
				});
			Assert.True(File.Exists(stPath));
		}

		[Fact]
		public void Objects_AreCreatedRenamedRemovedAndEditedAndKeptThroughSaveAndOpen()
		{
			string stPath = NewProjectPath("Objects");
			// Creates six objects and removes the GVL at once, then renames Motor to Drive and
			// edits the program's texts, all before save, close and reopen.
			RunScript(
				"p = projects.create(r'" + stPath + "', True)\n" +
				"prg = p.create_program('Main_PRG')\n" +
				"fb = p.create_pou('Motor')\n" +
				"p.create_pou('Chart', language=ImplementationLanguages.sfc)\n" +
				"p.create_dut('Point')\n" +
				"p.create_gvl('Globals').remove()\n" +
				"p.create_folder('Lib')\n" +
				"fb.rename('Drive')\n" +
				"prg.textual_implementation.replace('x := x + 1;')\n" +
				"prg.textual_declaration.append('// main')\n" +
				"p.save()\n" +
				"p.close()\n" +
				"q = projects.open(r'" + stPath + "', primary=True)\n" +
				"names = sorted(o.get_name(False) for o in q.get_children(False))\n" +
				"main = q.find('Main_PRG')[0]\n" +
				"texts = (main.textual_declaration.text, main.textual_implementation.text, q.find('Point')[0].has_textual_declaration)\n",
				scope =>
				{
					// Globals is gone, and Motor appears as Drive after the reopen.
					Assert.Equal(new object[] { "Chart", "Drive", "Lib", "Main_PRG", "Point" }, scope.GetVariable<System.Collections.Generic.IList<object>>("names"));
					var objectMgr = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
					int nHandle = Projects.PrimaryProject.Handle;
					// The SFC language chosen at creation survives save and open as an SFC
					// implementation.
					Assert.IsAssignableFrom<PELTELOR.ElreVia.SFCObject.ISFCImplementationObject>(
						((PELTELOR.ElreVia.POUObject.IPOUObject)objectMgr.GetObjectToRead(nHandle, objectMgr.GetAllObjects(nHandle, "Chart").Single()).Object).Implementation);
					// append adds its line after the generated declaration without a trailing
					// newline, while replace sets the whole implementation.
					Assert.Equal(new object[] { "PROGRAM Main_PRG\nVAR\nEND_VAR\n// main", "x := x + 1;", true }, scope.GetVariable<System.Collections.Generic.IList<object>>("texts"));
				});
		}

		// The program saves a project with a controller, reopens it and logs in to the active application it kept; the controller gives its object type.
		[Fact]
		public void Projects_ReopenedByTheProgram_KeepTheActiveApplicationForTheLogin()
		{
			// Saves, closes and reopens. create_online_application is then called without an
			// argument, so the login goes to the active application the project kept.
			string result = RunByTheProgram("t102-active", stFolder =>
			{
				string stPlc = Path.Combine(stFolder, "ActivePlc.devdesc.xml");
				File.WriteAllText(stPlc, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>Active PLC</Id><Version>1.0</Version>" +
					"</DeviceIdentification><DeviceInfo><Name>PLC</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
				return "device_repository.import_device(r'" + stPlc + "', device_repository.sources[0])\n" +
					"p = projects.create(r'" + Path.Combine(stFolder, "Active.project") + "', True)\n" +
					"p.add('Plc', DeviceID(4096, 'Active PLC', '1.0'))\n" +
					"p.save()\n" +
					"p.close()\n" +
					"q = projects.open(r'" + Path.Combine(stFolder, "Active.project") + "', primary=True)\n" +
					"oa = online.create_online_application()\n" +
					"oa.login(OnlineChangeOption.Never, False)\n" +
					"result = q.active_application.get_name(False) + ' ' + str(oa.is_logged_in) + ' ' + str(q.find('Plc')[0].type)\n";
			});
			// The last word is the device object's type guid, printed as it is.
			Assert.Equal("Application True 225bfe47-7336-4dbc-9419-4105a7c831fa", result);
		}

		[Fact]
		public void UserManagement_CreatesUsersAndGroupsAndLogsAUserOn()
		{
			string stPath = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Users.project");
			// anna is added to Developers and must also be in Everyone, but not in Owner.
			RunScript(
				"p = projects.create(r'" + stPath + "', True)\n" +
				"um = p.user_management\n" +
				"anna = um.users.create('anna')\n" +
				"dev = um.groups.create('Developers')\n" +
				"anna.add_to(dev)\n" +
				"um.login('anna', '')\n" +
				"result = (sorted(g.name for g in anna.groups), um.logged_on_user.name, dev.has_member(anna), um.groups['Owner'].has_member(anna))\n",
				scope => Assert.Equal(new object[] { new object[] { "Developers", "Everyone" }, "anna", true, false },
					scope.GetVariable<System.Collections.Generic.IList<object>>("result").Select(value => value is System.Collections.Generic.IList<object> list ? list.ToArray() : value)));
		}

		[Fact]
		public void Projects_OpeningAMissingFileFailsWithItsName()
		{
			string stPath = NewProjectPath("Missing");
			// The path was just cleared, so the open must fail with the path in its message.
			RunScript(
				"try:\n" +
				"    projects.open(r'" + stPath + "')\n" +
				"    error = None\n" +
				"except Exception as e:\n" +
				"    error = str(e)\n",
				scope => Assert.Contains(stPath, scope.GetVariable<string>("error")));
		}

		[Fact]
		public void ExportNative_WritesTheObjectsThatImportNativePutsBackIntoTheProject()
		{
			string stPath = NewProjectPath("Native");
			string stExport = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Native.export");
			// Exports two POUs, removes them and imports the file twice. The first import reports
			// ok and the second reports no_changes, since both objects are back already.
			RunScript(
				"p = projects.create(r'" + stPath + "', True)\n" +
				"prg = p.create_program('Main_PRG')\n" +
				"prg.textual_implementation.replace('x := x + 1;')\n" +
				"p.create_pou('Chart', language=ImplementationLanguages.sfc)\n" +
				"p.export_native([prg, p.find('Chart')[0]], r'" + stExport + "')\n" +
				"prg.remove()\n" +
				"p.find('Chart')[0].remove()\n" +
				"result = (str(p.import_native(r'" + stExport + "')), str(p.import_native(r'" + stExport + "')))\n" +
				"names = sorted(o.get_name(False) for o in p.get_children(False))\n" +
				"text = p.find('Main_PRG')[0].textual_implementation.text\n",
				scope =>
				{
					Assert.Equal(new object[] { "ok", "no_changes" }, scope.GetVariable<System.Collections.Generic.IList<object>>("result"));
					Assert.Equal(new object[] { "Chart", "Main_PRG" }, scope.GetVariable<System.Collections.Generic.IList<object>>("names"));
					Assert.Equal("x := x + 1;", scope.GetVariable<string>("text"));
				});
		}

		[Fact]
		public void CompareTo_ComparesTwoVersionsOfTheProjectObjectByObject()
		{
			string stPath = NewProjectPath("Left");
			string stCopy = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Right.project");
			// p is saved and copied to q, then p is changed: Main_PRG gets a new body, Motor is
			// removed and Point is added, while Chart stays untouched.
			RunScript(
				"import System\n" +
				"p = projects.create(r'" + stPath + "', True)\n" +
				"prg = p.create_program('Main_PRG')\n" +
				"p.create_pou('Chart', language=ImplementationLanguages.sfc)\n" +
				"p.create_pou('Motor')\n" +
				"p.save()\n" +
				"System.IO.File.Copy(r'" + stPath + "', r'" + stCopy + "', True)\n" +
				"q = projects.open(r'" + stCopy + "')\n" +
				"prg.textual_implementation.replace('x := 2;')\n" +
				"p.find('Motor')[0].remove()\n" +
				"p.create_dut('Point')\n" +
				"r = p.compare_to(q)\n" +
				"states = sorted(((c.left_object or c.right_object).get_name(False), str(int(c.differences))) for c in r)\n",
				scope =>
				{
					// Each entry becomes 'name code', with the name taken from whichever side has
					// the object.
					var states = scope.GetVariable<System.Collections.Generic.IList<object>>("states").Select(o => string.Join(" ", (System.Collections.Generic.IEnumerable<object>)o)).ToArray();
					// Equal 0, only in the right project (added) 1, only in the left one (deleted) 2, content changed 4.
					Assert.Equal(new[] { "Chart 0", "Main_PRG 4", "Motor 1", "Point 2" }, states);
				});
		}

		// The program compares two projects whose POU was written alike in each: the POUs are equal, though each has its own guid.
		[Fact]
		public void CompareTo_FindsPOUsWrittenAlikeInTwoProjectsEqual()
		{
			// b is created without being made primary, and each project gets a Motor with the same
			// body, so the one comparison entry must be 0.
			string result = RunByTheProgram("t102-compare", stFolder =>
				"a = projects.create(r'" + Path.Combine(stFolder, "A.project") + "', True)\n" +
				"b = projects.create(r'" + Path.Combine(stFolder, "B.project") + "', False)\n" +
				"for p in (a, b): p.create_pou('Motor').textual_implementation.replace('x := 1;')\n" +
				"result = ' '.join(str(int(c.differences)) for c in a.compare_to(b))\n");
			// Equal 0 (content changed would be 4).
			Assert.Equal("0", result);
		}

		[Fact]
		public void ExportXml_WritesPLCopenXmlThatImportXmlReadsBack_AndHandsAnSfcBodyToItsLanguage()
		{
			string stPath = NewProjectPath("Xml");
			string stXml = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Xml.xml");
			// Exports two POUs, removes them and imports the file back. It then imports an inline
			// PLCopen document whose program has an SFC body with one initial step and a fresh
			// guid.
			RunScript(
				"p = projects.create(r'" + stPath + "', True)\n" +
				"prg = p.create_program('Main_PRG')\n" +
				"prg.textual_implementation.replace('x := x + 1;')\n" +
				"chart = p.create_pou('Chart', language=ImplementationLanguages.sfc)\n" +
				"p.export_xml(None, [prg, chart], r'" + stXml + "', True)\n" +
				"prg.remove()\n" +
				"chart.remove()\n" +
				"p.import_xml(None, r'" + stXml + "')\n" +
				"names = sorted(o.get_name(False) for o in p.get_children(False))\n" +
				"texts = (p.find('Main_PRG')[0].textual_declaration.text, p.find('Main_PRG')[0].textual_implementation.text)\n" +
				"p.import_xml(None, '<project xmlns=\"http://www.plcopen.org/xml/tc6_0200\"><types><pous><pou name=\"Steps\" guid=\"" + System.Guid.NewGuid() + "\" parentGuid=\"" + System.Guid.Empty + "\">" +
				"<interface><textDeclaration>PROGRAM Steps</textDeclaration></interface><body><SFC><step localId=\"1\" name=\"Init\" initialStep=\"true\"/></SFC></body></pou></pous></types></project>')\n",
				scope =>
				{
					Assert.Equal(new object[] { "Chart", "Main_PRG" }, scope.GetVariable<System.Collections.Generic.IList<object>>("names"));
					Assert.Equal(new object[] { "PROGRAM Main_PRG\nVAR\nEND_VAR\n", "x := x + 1;" }, scope.GetVariable<System.Collections.Generic.IList<object>>("texts"));
					var objectMgr = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
					int nHandle = Projects.PrimaryProject.Handle;
					System.Xml.Linq.XNamespace ns = "http://www.plcopen.org/xml/tc6_0200";
					// Reads the exported file to check that Chart's body holds only an SFC element
					// and that it has steps.
					var chartBody = System.Xml.Linq.XDocument.Load(stXml).Descendants(ns + "pou").Single(e => (string)e.Attribute("name") == "Chart").Element(ns + "body");
					Assert.Equal(new[] { "SFC" }, chartBody.Elements().Select(e => e.Name.LocalName));
					Assert.NotEmpty(chartBody.Element(ns + "SFC").Elements(ns + "step"));
					// Both the reimported Chart and the inline Steps program must have an SFC
					// implementation.
					foreach (string name in new[] { "Chart", "Steps" })
						Assert.IsAssignableFrom<PELTELOR.ElreVia.SFCObject.ISFCImplementationObject>(
							((PELTELOR.ElreVia.POUObject.IPOUObject)objectMgr.GetObjectToRead(nHandle, objectMgr.GetAllObjects(nHandle, name).Single()).Object).Implementation);
				});
		}

		[Fact]
		public void Build_OfANewProject_CompilesTheApplicationOfItsFirstController()
		{
			string stPath = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Build.project");
			string stPlc = ScriptHost.WriteFile("BuildPlc.devdesc.xml", "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>Build PLC</Id><Version>1.0</Version>" +
				"</DeviceIdentification><DeviceInfo><Name>PLC</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
			var repository = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			// Imported from C# before the script so the script can add the PLC; removed again in
			// finally.
			var id = repository.ImportDevice(stPlc, repository.Sources[0], false);
			try
			{
				// Adds the PLC, so the project gets an active application, creates two POUs in it,
				// and runs the build command. The application's guid then selects its precompile
				// context.
				RunScript(
					"p = projects.create(r'" + stPath + "', True)\n" +
					"p.add('Plc', DeviceID(4096, 'Build PLC', '1.0'))\n" +
					"app = p.active_application\n" +
					"app.create_pou('POU_A')\n" +
					"app.create_pou('POU_B')\n" +
					"system.commands['build'].execute()\n" +
					"guid = app.guid\n",
					scope =>
					{
						var languageModels = (PELTELOR.ElreVia.Core.LanguageModel.HostLanguageModelManager)PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager>();
						// The context's signatures, sorted by name, are exactly the two created
						// POUs.
						Assert.Equal(new[] { "POU_A", "POU_B" }, languageModels.GetPrecompileContext(scope.GetVariable<System.Guid>("guid")).AllSignatures.Select(sig => sig.OrgName).OrderBy(n => n));
					});
			}
			finally
			{
				repository.RemoveDevice(id, repository.Sources[0], false);
			}
		}

		// The program creates POUs in the two CFC languages that scripts name, each with a graphical body.
		[Fact]
		public void CreatePou_InTheCFCLanguages_GivesGraphicalBodies()
		{
			// Creates one program in each of the two CFC languages; has_textual_implementation
			// reading False for both means each got a graphical body.
			string result = RunByTheProgram("t102-cfc", stFolder =>
				"p = projects.create(r'" + Path.Combine(stFolder, "Cfc.project") + "', True)\n" +
				"pous = [p.create_pou(n, PouType.Program, l) for n, l in (('Chart', ImplementationLanguages.cfc), ('Pages', ImplementationLanguages.page_oriented_cfc))]\n" +
				"result = ' '.join(str(pou.has_textual_implementation) for pou in pous)\n");
			Assert.Equal("False False", result);
		}
	}
}
