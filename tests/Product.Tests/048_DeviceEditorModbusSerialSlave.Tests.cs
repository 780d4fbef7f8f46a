/*
 * Tests the Modbus serial slave's connector editor, its device update hook and its initializer,
 * and holds helpers that the TCP slave tests reuse. Slave builds a fake connector whose parameter
 * set answers only the ids given. WithEditorPage puts an editor page into a form, reloads it and
 * hands it to the test. AddedSlaveParameters imports a generated description, adds a device
 * through the host's command and reads the device's host parameters, removing the description
 * again in a finally block. UpdatedSlave writes two description versions and a script, runs the
 * program headless and returns what the script wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave;
using PELTELOR.ElreVia.DeviceObject;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests
{
	public class ModbusSerialSlaveTests
	{
		private static readonly Guid EditorFactoryGuid = new Guid("{78664D24-9754-47a9-A24F-55186D84912B}");

		private static readonly Guid DeviceUpdateGuid = new Guid("{822E7FD6-1932-4B33-8BA9-8EB4E79EAA23}");

		// A slave connector whose parameters hold the given IEC values; AddParameter calls are recorded.
		internal static IConnector5 Slave(Dictionary<long, string> values, List<long> added = null, ConnectorRole role = ConnectorRole.Child, int nModuleType = 94)
		{
			// GetParameter answers a fake range parameter from 0 to 1000 for each id in values and
			// null for any other; enumeration is empty, and AddParameter records the id it
			// receives when a list is given.
			IParameterSet2 pset = Fake<IParameterSet2>.Of(
				"GetParameter", (Func<object[], object>)(args => values.ContainsKey((long)args[0]) ? Fake<IParameter>.Of("Id", (long)args[0], "Value", values[(long)args[0]], "IsRangeType", true, "MinValue", "0", "MaxValue", "1000") : null),
				"GetEnumerator", (Func<object[], object>)(args => new object[0].GetEnumerator()),
				"GetTopLevelSections", new IParameterSection2[0],
				"AddParameterSection", (Func<object[], object>)(args => Fake<IParameterSection2>.Of("Name", "Input")),
				"StringTable", Fake<IStringTable>.Of(),
				"AddParameter", (Func<object[], object>)(args => { added?.Add((long)args[0]); return null; }));
			// By default the connector is a child of module type 94 with connector id 1; the
			// module type and role are what the editor factory and update hook decide on.
			return Fake<IConnector5>.Of("HostParameterSet", pset, "ModuleType", nModuleType, "ConnectorRole", role, "ConnectorId", 1);
		}

		[Fact]
		public void EditorFactory_OpensTheConfigPageOnModbusSerialSlaveConnectorsOnly()
		{
			IConnectorEditorFactory factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(EditorFactoryGuid);
			IConnector slave = Slave(new Dictionary<long, string>());
			// A match of 100 for module type 94 and -1 for type 95; for the type that does not
			// match, Create gives null instead of an editor.
			Assert.Equal(100, factory.GetMatch(null, slave));
			Assert.Equal(-1, factory.GetMatch(null, Slave(new Dictionary<long, string>(), nModuleType: 95)));
			Assert.Null(factory.Create(null, Slave(new Dictionary<long, string>(), nModuleType: 95), null));

			IConnectorEditor editor = factory.Create(null, slave, null);
			Assert.True(editor.HideGenericEditor);
			// The editor offers exactly one page, so the generic editor is hidden in favour of it.
			Assert.Equal(new[] { "Modbus slave configuration" }, editor.Pages.Select(page => page.PageName).ToArray());
		}

		[Fact]
		public void Editor_ShowsTheSlaveParametersOnItsPage()
		{
			// The values are IEC literals: 10 holds 7 for the unit id, 12 holds "UINT#3" and 13
			// holds "16#4", and the page shows them as plain numbers 3 and 4; the fourth value is
			// 0, and the timeout box is expected unchecked.
			IConnector slave = Slave(new Dictionary<long, string> { [10L] = "7", [12L] = "UINT#3", [13L] = "16#4", [11L] = "0" });
			WithEditorPage(EditorFactoryGuid, slave, page =>
			{
				Assert.Equal(7m, ((NumericUpDown)page.Controls.Find("unitIDNumericUpDown", true).Single()).Value);
				Assert.Equal(3m, ((NumericUpDown)page.Controls.Find("inputAssemblySize", true).Single()).Value);
				Assert.Equal(4m, ((NumericUpDown)page.Controls.Find("outputAssemblySize", true).Single()).Value);
				Assert.False(((CheckBox)page.Controls.Find("enableTimeOut", true).Single()).Checked);
			});
		}

		// A page of the slave's editor (the first one unless told), shown in a form and reloaded.
		internal static void WithEditorPage(Guid editorFactoryGuid, IConnector slave, Action<Control> test, int nPage = 0)
		{
			IConnectorEditor editor = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(editorFactoryGuid).Create(null, slave, null);
			// The frame's GetConnector hands back this same slave; it is set before Reload.
			editor.ConnectorEditorFrame = Fake<IConnectorEditorFrame>.Of("GetConnector", slave);
			using (Form form = new Form())
			{
				form.Controls.Add(editor.Pages[nPage].Control);
				// CreateControl creates the handles of the form and its child controls, so the
				// page exists as a window before Reload fills it.
				form.CreateControl();
				editor.Reload();
				// The test runs inside the using block, so the form and the page it holds are
				// disposed once the test returns.
				test(editor.Pages[nPage].Control);
			}
		}

		[Fact]
		public void DeviceUpdate_HandlesModbusSerialSlaveConnectorsOnly()
		{
			UpdateHandlesOnly(DeviceUpdateGuid, Slave(new Dictionary<long, string>()), Slave(new Dictionary<long, string>(), role: ConnectorRole.Parent), Slave(new Dictionary<long, string>(), nModuleType: 95));
		}

		// The update hook takes the slave's connector, and neither the parent's nor one of another module type.
		internal static void UpdateHandlesOnly(Guid updateGuid, IConnector slave, IConnector parent, IConnector other)
		{
			IUpdateDeviceParametersFactory update = ComponentManager.Singleton.CreateInstance<IUpdateDeviceParametersFactory>(updateGuid);
			// Only the slave connector matches; a parent role or another module type returns
			// false.
			Assert.True(update.GetMatch(null, slave));
			Assert.False(update.GetMatch(null, parent));
			Assert.False(update.GetMatch(null, other));
		}

		[Fact]
		public void Initializer_GivesAnAddedSlaveOneInputChannelPerInputRegister()
		{
			// The initializer is fetched first so that it exists when the slave is added.
			ComponentManager.Singleton.GetSystemInstance<IModbusSerialSlaveInitializer>();
			// Parameters 12 and 13 come from the description with defaults 2 and 1; two input
			// registers give channels 1000 and 1001, one holding register gives 2000.
			Assert.Equal(new[] { 12L, 13L, 1000L, 1001L, 2000L }, AddedSlaveParameterIds(4801, 94, "Slave_048", "Common.ModbusSerialSlave", 12, 13));
		}

		// A slave with two input registers and one holding register (the parameters given), added from its description by the host's
		// add-device command; the test gets the ids of its host parameters.
		internal static long[] AddedSlaveParameterIds(int nHandle, int nType, string stId, string stInterface, long nInputs, long nHoldings)
		{
			// The ids are sorted, so the order in which the set enumerates its parameters does not
			// matter.
			return AddedSlaveParameters(nHandle, nType, stId, stInterface, nInputs, nHoldings).Cast<IParameter>().Select(p => p.Id).OrderBy(p => p).ToArray();
		}

		// The same slave with the further host parameters given; the test gets its host parameters.
		internal static IParameterSet AddedSlaveParameters(int nHandle, int nType, string stId, string stInterface, long nInputs, long nHoldings, string stMoreParameters = "")
		{
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// The description is built in memory: nInputs and nHoldings become the ids of two UINT
			// parameters with defaults 2 and 1, and stMoreParameters is appended inside the same
			// HostParameterSet; the import goes to the repository's first source.
			IDeviceIdentification id = repository.ImportDevice(new MemoryStream(Encoding.UTF8.GetBytes(
				$"<DeviceDescription><Device><DeviceIdentification><Type>{nType}</Type><Id>{stId}</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Slave</Name></DeviceInfo>" +
				$"<Connector moduleType='{nType}' interface='{stInterface}' role='child' connectorId='1'><HostParameterSet><Parameter ParameterId='{nInputs}' type='std:UINT'><Default>2</Default></Parameter>" +
				$"<Parameter ParameterId='{nHoldings}' type='std:UINT'><Default>1</Default></Parameter>{stMoreParameters}</HostParameterSet></Connector></Device></DeviceDescription>")), repository.Sources[0], "slave.devdesc.xml", false);
			// The finally block removes the imported description even when the command or the
			// lookup throws.
			try
			{
				((ICommandManager2)ComponentManager.Singleton.GetSystemInstance<IEngine>().CommandManager).ExecuteCommand(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"),
					nHandle.ToString(), Guid.Empty.ToString(), "-1", nType.ToString(), stId, "1.0", "Slave");
				IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				// The device is found by its name "Slave" within the given project handle; Single
				// requires exactly one such object.
				IDeviceObject device = (IDeviceObject)objectMgr.GetObjectToRead(nHandle, objectMgr.GetAllObjects(nHandle, "Slave").Single()).Object;
				// The device must have exactly one connector, and its host parameter set is
				// returned.
				return device.Connectors.Cast<IConnector>().Single().HostParameterSet;
			}
			finally
			{
				repository.RemoveDevice(id, repository.Sources[0], false);
			}
		}

		// From the program's start: a slave added from a description without a configuration version (one word channel a register),
		// updated to one of version 3.5.1.0, gets its register channels made anew (one array each) by the update hook.
		[Fact]
		public void DeviceUpdate_FromTheProgramsStart_ToConfigVersion3510_RebuildsTheChannels()
		{
			// Here the script writes the ids in the order the set lists them, unsorted; after the
			// update only 1000 and 2000 remain, with no 1001, because each register kind becomes
			// one array channel.
			Assert.Equal("12 13 1879052288 1000 2000", UpdatedSlave("t048-update", 94, "Slave_048u", "Common.ModbusSerialSlave",
				"<Parameter ParameterId='12' type='std:UINT'><Default>2</Default></Parameter><Parameter ParameterId='13' type='std:UINT'><Default>1</Default></Parameter>",
				"' '.join(str(c.id) for c in parameters)"));
		}

		// The program's script adds a slave from a description of version 1.0 (with the register parameters given) and updates it to
		// version 2.0, which holds configuration version 3.5.1.0; the test gets what the script writes of the updated slave's parameters.
		internal static string UpdatedSlave(string stTest, int nType, string stId, string stInterface, string stParameters, string stWritten)
		{
			// The folder is named after the test, so tests with different names keep their files
			// apart; CreateDirectory does nothing if the folder is already there.
			string stFolder = Path.Combine(Path.GetTempPath(), stTest);
			Directory.CreateDirectory(stFolder);
			string stScript = Path.Combine(stFolder, "update.py"), stResult = Path.Combine(stFolder, "ids.txt");
			// Both versions declare a bitfield of 16 BOOL components over WORD and the parameters
			// given; only version 2.0 adds parameter 1879052288 with its default.
			foreach (string stVersion in new[] { "1.0", "2.0" })
				File.WriteAllText(Path.Combine(stFolder, stVersion + ".devdesc.xml"), "<DeviceDescription><Types namespace='localTypes'><BitfieldType name='TBitFieldWord' basetype='std:WORD'>" +
					string.Concat(Enumerable.Range(0, 16).Select(i => "<Component identifier='Bit" + i + "' type='std:BOOL'/>")) + "</BitfieldType></Types><Device><DeviceIdentification><Type>" + nType + "</Type><Id>" + stId + "</Id><Version>" + stVersion +
					"</Version></DeviceIdentification><DeviceInfo><Name>Slave</Name></DeviceInfo><Connector moduleType='" + nType + "' interface='" + stInterface + "' role='child' connectorId='1'><HostParameterSet>" +
					stParameters + (stVersion == "2.0" ? "<Parameter ParameterId='1879052288' type='std:UDINT'><Default>50659584</Default></Parameter>" : "") + "</HostParameterSet></Connector></Device></DeviceDescription>");
			// The script imports both versions, creates the project, adds the slave at 1.0,
			// updates it to 2.0, binds its host parameters to the name parameters and writes the
			// value of the Python expression stWritten to the result file.
			File.WriteAllText(stScript,
				"for v in ('1.0', '2.0'): device_repository.import_device(r'" + stFolder + "/' + v + '.devdesc.xml', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Update.project") + "', True)\n" +
				"p.add('Slave', DeviceID(" + nType + ", '" + stId + "', '1.0'))\n" +
				"p.find('Slave')[0].update(DeviceID(" + nType + ", '" + stId + "', '2.0'), None)\n" +
				"parameters = p.find('Slave')[0].connectors[0].host_parameters\n" +
				"with open(r'" + stResult + "', 'w') as f: f.write(" + stWritten + ")\n");
			// The old result is deleted first so that a file left over from an earlier run cannot
			// pass the test; File.Delete does not throw when the file is missing.
			File.Delete(stResult);

			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");

			// A non-zero exit code fails the test with the run's error text as its message.
			Assert.True(run.exitCode == 0, run.error);
			return File.ReadAllText(stResult);
		}
	}
}
