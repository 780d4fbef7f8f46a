/*
 * Tests the script engine's online driver: lending script credentials to device logins, a full
 * session on the simulated controller, gateway management with the default driver, and a login run
 * from the program's start. In-process tests run scripts through an executor within ScriptHost.Run
 * and read the script scope. The last test instead writes a script to a temp folder, runs the
 * program with --noui --runscript through MT9000Process.Run, and reads back the file the script
 * wrote. Where a test swaps the primary project, it restores it in finally.
 */
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.ScriptEngine;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Only its type matters here; it is added under the PLC and becomes the project's active
	/// application.
	/// </summary>
	public class OnlineApplication101 : HostObject, IApplicationObject { }

	[Collection("ScriptEngine")]
	public class ScriptDriverOnlineTests
	{
		// A login to a device, as the online layer asks the credentials contexts for it.
		private class DeviceLogin : IProvideDeviceCredentialsArgs
		{
			/// <summary>
			/// Asks for user credentials only.
			/// </summary>
			public CredentialsType SupportedCredentialTypes => CredentialsType.User;

			public UserPasswordCredentials Credentials { get; set; }

			public int DeviceObjectProjectHandle => 1;

			public Guid DeviceObjectGuid => Guid.Empty;
		}

		[Fact]
		public void Online_LendsTheScriptsCredentialsToDeviceLoginsWhileTheScriptRuns()
		{
			// Cast to the host manager to reach its CredentialsContexts.
			var manager = (HostOnlineManager)ComponentManager.Singleton.GetSystemInstance<IOnlineManager>();
			var login = new DeviceLogin();
			// Any asks each credentials context in turn and stops at the first that answers true;
			// the result is dropped. The script calls this probe while its credentials are set, so
			// a context can fill login.
			Action probe = () => manager.CredentialsContexts.Any(c => c.QueryForCredentials(manager, login));
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ProvideObjectForScript("probe", probe);
					// Sets the script's credentials, runs the probe while they are active, and
					// counts the gateways, of which none are configured.
					executor.ExecuteSource("online.set_default_credentials('operator', 'secret')\nprobe()\ngateways = len(list(online.gateways))\n");
					Assert.Equal(0, executor.ScriptScope.GetVariable<int>("gateways"));
				}
			});
			// The login was filled during the run with the user name and password the script set.
			Assert.Equal("operator", login.Credentials.Username);
			Assert.Equal("secret", login.Credentials.Password);
			// Once the run ends, no credentials context remains registered.
			Assert.Empty(manager.CredentialsContexts);
		}

		[Fact]
		public void OnlineApplication_LogsInWritesReadsStartsStopsAndTransfersFilesOnTheSimulatedController()
		{
			var objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var projects = (HostProjects)ScriptHost.HostEngine.Projects;
			// Project handle 10101 holds a PLC device with no parent and the application under it.
			Guid plc = objects.AddObject(10101, Guid.Empty, Guid.NewGuid(), new PELTELOR.ElreVia.DeviceObject.HostDeviceObject(NextoSetTests.Ident(4096, "PLC-101")), "PLC", -1);
			Guid app = objects.AddObject(10101, plc, Guid.NewGuid(), new OnlineApplication101(), "App", -1);
			string stLocal = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "transfer101.txt");
			Directory.CreateDirectory(Path.GetDirectoryName(stLocal));
			File.WriteAllText(stLocal, "recipe");
			IProject oldProject = projects.PrimaryProject;
			// A primary project with handle 10101 whose active application is App, so that
			// projects.primary.find and the online calls work on these objects; the old one comes
			// back in finally.
			projects.PrimaryProject = new HostProject { Handle = 10101, ActiveApplication = app, Owner = projects };
			try
			{
				ScriptHost.Run(() =>
				{
					using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
					{
						executor.LoadDrivers();
						// Logs in without online change and writes two prepared values. It then
						// starts and stops the application, recording each state, and reads the
						// values back. Next it downloads the local file and uploads it again to a
						// .back copy. Last it logs out and checks that a start after logout
						// raises.
						executor.ExecuteSource(
							"oa = online.create_online_application(projects.primary.find('App', True)[0])\n" +
							"oa.login(OnlineChangeOption.Never, False)\n" +
							"oa.set_prepared_value('PLC_PRG.a', '5')\n" +
							"oa.set_prepared_value('PLC_PRG.b', 'TRUE')\n" +
							"oa.write_prepared_values()\n" +
							"oa.start()\n" +
							"states = [str(oa.application_state)]\n" +
							"oa.stop()\n" +
							"states.append(str(oa.application_state))\n" +
							"values = [oa.read_value('PLC_PRG.a'), oa.read_value('PLC_PRG.b')]\n" +
							"dev = online.create_online_device()\n" +
							"dev.download_file(r'" + stLocal + "', 'files/transfer.txt', True)\n" +
							"dev.upload_file('files/transfer.txt', r'" + stLocal + ".back', True)\n" +
							"oa.logout()\n" +
							"try:\n" +
							"    oa.start()\n" +
							"    error = None\n" +
							"except Exception as e:\n" +
							"    error = str(e)\n");
						Assert.Equal(new object[] { "Running", "Stopped" }, executor.ScriptScope.GetVariable<System.Collections.Generic.IList<object>>("states"));
						Assert.Equal(new object[] { "5", "TRUE" }, executor.ScriptScope.GetVariable<System.Collections.Generic.IList<object>>("values"));
						// error stays None only if the start after logout succeeded.
						Assert.NotNull(executor.ScriptScope.GetVariable<string>("error"));
					}
				});
				// The uploaded copy holds what was downloaded.
				Assert.Equal("recipe", File.ReadAllText(stLocal + ".back"));
			}
			finally
			{
				// Puts the primary project back and deletes the uploaded copy; the local source
				// file stays for later runs.
				projects.PrimaryProject = oldProject;
				File.Delete(stLocal + ".back");
			}
		}

		[Fact]
		public void Gateways_AreAddedFoundAndRemovedWithTheDefaultDriver()
		{
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ExecuteSource(
						"driver = online.gateway_drivers.default_driver.name\n" +
						"ids = [i in online.gateway_drivers.default_driver.gateway_parameters for i in (1, 1217, 'Port', None)]\n" +
						"gw = online.gateways.add_new_gateway('Local101', {'Port': 1218})\n" +
						"found = [g.name for g in online.gateways.find_with_name('Local101')]\n" +
						"online.gateways.remove_gateway(gw)\n" +
						"left = len(list(online.gateways.find_with_name('Local101')))\n");
					Assert.Equal("Gateway TCP/IP", executor.ScriptScope.GetVariable<string>("driver"));
					Assert.Equal(new object[] { true, false, false, false }, executor.ScriptScope.GetVariable<System.Collections.Generic.IList<object>>("ids"));
					Assert.Equal(new object[] { "Local101" }, executor.ScriptScope.GetVariable<System.Collections.Generic.IList<object>>("found"));
					Assert.Equal(0, executor.ScriptScope.GetVariable<int>("left"));
				}
			});
		}

		// From the program's start: after a login the simulated controller holds the literal initial values of the program's variables (REAL
		// literals with a fraction or an exponent, DATE, TOD and DT literals among them), and the variables declared without one hold their type's
		// initial value; a DATE literal written to a variable is read back.
		[Fact]
		public void Login_FromTheProgramsStart_LoadsTheDeclaredInitialValuesAndTheTypesInitialValues()
		{
			// A folder of its own, because the separate process reads the script and writes the
			// result here.
			string stFolder = Path.Combine(Path.GetTempPath(), "t101-login");
			Directory.CreateDirectory(stFolder);
			string stDevice = Path.Combine(stFolder, "plc.devdesc.xml"), stScript = Path.Combine(stFolder, "login.py"), stResult = Path.Combine(stFolder, "values.txt");
			// A bare description without connectors, for the PLC the project adds.
			File.WriteAllText(stDevice, "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>101 PLC</Id><Version>1.0</Version></DeviceIdentification>"
				+ "<DeviceInfo><Name>101 PLC</Name><Vendor>Maker</Vendor></DeviceInfo></Device></DeviceDescription>");
			// Builds a project whose program declares thirteen variables, some with initial values
			// and some without, and logs in. It then reads all thirteen values, writes a DATE to
			// d2, appends the value read back, and writes the repr of the whole list to the result
			// file.
			File.WriteAllText(stScript,
				"device_repository.import_device(r'" + stDevice + "', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Login.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, '101 PLC', '1.0'))\n" +
				"p.active_application.create_program('Main').textual_declaration.replace('PROGRAM Main\\nVAR\\n\\tx : INT := 5;\\n\\tr : REAL := 2.5;\\n\\tn : REAL := -2.5;\\n\\te : LREAL := 2.5E-3;\\n\\tb : BOOL := TRUE;\\n\\ty : INT;\\n\\tf : BOOL;\\n\\ts : STRING;\\n\\td : DATE := D#2020-01-02;\\n\\tt : TOD := TOD#10:20:30;\\n\\tc : DT := DATE_AND_TIME#2020-01-02-10:20:30;\\n\\tt2 : TOD;\\n\\td2 : DATE;\\nEND_VAR\\n')\n" +
				"oa = online.create_online_application(p.active_application)\n" +
				"oa.login(OnlineChangeOption.Never, False)\n" +
				"values = [oa.read_value('Main.' + v) for v in ['x', 'r', 'n', 'e', 'b', 'y', 'f', 's', 'd', 't', 'c', 't2', 'd2']]\n" +
				"oa.set_prepared_value('Main.d2', 'D#2021-03-04')\n" +
				"oa.write_prepared_values()\n" +
				"out = open(r'" + stResult + "', 'w')\n" +
				"out.write(repr(values + [oa.read_value('Main.d2')]))\n" +
				"out.close()\n");
			// Deleted first so a run that writes nothing cannot pass on an old file.
			File.Delete(stResult);

			// Runs the whole program without UI in a separate process; its exit code and error
			// output are checked next.
			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");

			Assert.True(run.exitCode == 0, run.error);
			// For example, 2.5E-3 reads back as 0.0025. Among the variables without a literal,
			// STRING reads as an empty string, TOD as midnight and DATE as 1970-01-01.
			Assert.Equal("['5', '2.5', '-2.5', '0.0025', 'TRUE', '0', 'FALSE', \"''\", 'D#2020-01-02', 'TOD#10:20:30', 'DT#2020-01-02-10:20:30', 'TOD#00:00:00', "
				+ "'D#1970-01-01', 'D#2021-03-04']", File.ReadAllText(stResult));
		}
	}
}
