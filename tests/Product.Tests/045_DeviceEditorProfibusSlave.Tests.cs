/*
 * Builds a project by script with a controller, a modular Profibus slave and one module, then
 * checks the compile check that the slave's config controller adds to the language model. Three
 * device descriptions are written to files and imported into the repository. The script creates
 * the project and returns the project handle and the slave and application GUIDs through its
 * scope. Raising the before-compile event for the application makes the controller a language
 * model provider whose model names the slave in a Profibus_Errors entry. The finally block removes
 * the provider, the imported devices and the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorProfibusSlave;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using Xunit;

namespace Product.Tests
{
	[Collection("ScriptEngine")]
	public class ProfibusSlaveTests
	{
		/// <summary>
		/// Builds a minimal device description; the id "Plc" gets device type 4096 and every other
		/// id gets 4352, matching the DeviceIDs the script uses.
		/// </summary>
		private static string Description(string stId, string stConnectors) =>
			"<DeviceDescription><Device><DeviceIdentification><Type>" + (stId == "Plc" ? 4096 : 4352) + "</Type><Id>" + stId + "</Id><Version>1.0</Version></DeviceIdentification>" +
			"<DeviceInfo><Name>" + stId + "</Name></DeviceInfo>" + stConnectors + "</Device></DeviceDescription>";

		/// <summary>
		/// Builds one host parameter with a std: type, a default value and a channel attribute,
		/// named P followed by its id.
		/// </summary>
		private static string Parameter(long id, string type, string value, string channel = "none") =>
			"<Parameter ParameterId='" + id + "' type='std:" + type + "'><Attributes channel='" + channel + "'/><Default>" + value + "</Default><Name>P" + id + "</Name></Parameter>";

		// The program adds to a controller a modular slave of 2 input bytes (its slave connector, of module type 34, and its module
		// connector, 37) and a module of a 32-bit input; the compile check reports the slave.
		[Fact]
		public void CompileCheck_ReportsASlaveWhoseModulesExceedItsInputLength()
		{
			var controller = ComponentManager.Singleton.GetSystemInstance<IDPDeviceConfigController>();
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			HostLanguageModelManager languageModels = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			string stProject = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Profibus.project");
			// Deleting the file first lets the script create the project at the same fixed path on
			// every run.
			File.Delete(stProject);
			IScriptScope scope = null;
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					// The module declares one DWORD parameter on the input channel, which is 4
					// bytes against the slave's 2, so the inputs overflow while no outputs are
					// declared.
					executor.ProvideObjectForScript("files", new[]
					{
						ScriptHost.WriteFile("Plc.devdesc.xml", Description("Plc", "")),
						ScriptHost.WriteFile("Slave.devdesc.xml", Description("Slave", "<Connector moduleType='34' interface='Profibus.Slave' role='child' connectorId='1' hostpath='-1'><HostParameterSet>" +
							Parameter(100, "BYTE", "3") + Parameter(101, "UDINT", "0") + Parameter(102, "UINT", "2") + Parameter(103, "UINT", "200") + Parameter(106, "BOOL", "TRUE") +
							"</HostParameterSet></Connector><Connector moduleType='37' interface='Profibus.Module' role='parent' connectorId='2' hostpath='-1'/>")),
						ScriptHost.WriteFile("Module.devdesc.xml", Description("Module", "<Connector moduleType='37' interface='Profibus.Module' role='child' connectorId='1' hostpath='-1'><HostParameterSet>" +
							Parameter(0x1000, "DWORD", "0", "input") + "</HostParameterSet></Connector>")),
					});
					executor.ExecuteSource(
						"for f in files: device_repository.import_device(f, device_repository.sources[0])\n" +
						"p = projects.create(r'" + stProject + "', True)\n" +
						"p.add('PLC', DeviceID(4096, 'Plc', '1.0'))\n" +
						"p.find('PLC')[0].add('Slave', DeviceID(4352, 'Slave', '1.0'), None)\n" +
						"slave = p.find('Slave', True)[0]\n" +
						"slave.add('Module', DeviceID(4352, 'Module', '1.0'), None)\n" +
						"handle, slave, app = p.handle, slave.guid, p.find('Application', True)[0].guid\n");
					scope = executor.ScriptScope;
				}
			});
			// The scope outlives the executor, so its variables can still be read after the script
			// host has finished.
			int handle = scope.GetVariable<int>("handle");
			try
			{
				languageModels.RaiseBeforeCompile(scope.GetVariable<Guid>("app"));

				string model = ((ILanguageModelProvider)controller).GetLanguageModel();
				Assert.Contains(languageModels.LanguageModels, provider => provider == controller);
				Assert.Contains("Profibus_Errors", model);
				Assert.Contains(scope.GetVariable<Guid>("slave").ToString(), model);
				// Only the input length is exceeded, so only the input message appears.
				Assert.Contains("more than 2 bytes of inputs", model);
				Assert.DoesNotContain("bytes of outputs", model);
			}
			finally
			{
				languageModels.LanguageModels.Remove((ILanguageModelProvider)controller);
				foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
					repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				foreach (IProject project in ((HostProjects)ScriptHost.HostEngine.Projects).Projects.Where(p => p.Handle == handle).ToArray())
					project.Close();
			}
		}
	}
}
