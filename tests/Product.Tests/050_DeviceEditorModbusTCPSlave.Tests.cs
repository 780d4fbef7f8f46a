/*
 * Tests the Modbus TCP slave's connector editor, gateway page, update hook and initializer,
 * reusing the serial slave tests' helpers with module type 115 and the server role. The editor is
 * checked for its two pages, for the values it loads from a fake connector and for the gateway
 * settings it reads from a device built from a full description. Two update tests run the program
 * headless on a script that adds a slave of version 1.0 and updates it to 2.0, and compare the
 * parameter ids and the type of channel 1000 that the script writes.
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
using PELTELOR.ElreVia.DeviceEditorModbusTCPSlave;
using PELTELOR.ElreVia.DeviceObject;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests
{
	public class ModbusTCPSlaveTests
	{
		private static readonly Guid EditorFactoryGuid = new Guid("{48870189-382C-4de8-9A22-6EC1808AB41F}");

		private static readonly Guid DeviceUpdateGuid = new Guid("{8BCB532B-E096-4AFF-AF64-536BEB536BD0}");

		private static IConnector5 Slave(Dictionary<long, string> values, List<long> added = null, ConnectorRole role = ConnectorRole.Server, int nModuleType = 115)
		{
			// The same fake as the serial slave's, but by default of module type 115 and in the
			// server role.
			return ModbusSerialSlaveTests.Slave(values, added, role, nModuleType);
		}

		// From the program's start: a slave added from a description without a configuration version and with two input registers (one
		// word channel each), updated to one of version 3.5.1.0, gets one array channel of both registers.
		[Fact]
		public void DeviceUpdate_FromTheProgramsStart_OfASlaveWithTwoInputRegisters_MakesOneArrayOfBoth()
		{
			// The folder differs from the one used through UpdatedSlave, so the two update tests
			// do not share description, script or result files.
			string stFolder = Path.Combine(Path.GetTempPath(), "t050-update2");
			Directory.CreateDirectory(stFolder);
			string stScript = Path.Combine(stFolder, "update.py"), stResult = Path.Combine(stFolder, "result.txt");
			// Parameter 3 holds two input registers by default and parameter 4 one holding
			// register; only version 2.0 adds parameter 1879052288.
			foreach (string stVersion in new[] { "1.0", "2.0" })
				File.WriteAllText(Path.Combine(stFolder, stVersion + ".devdesc.xml"), "<DeviceDescription><Types namespace='localTypes'><BitfieldType name='TBitFieldWord' basetype='std:WORD'>" +
					string.Concat(Enumerable.Range(0, 16).Select(i => "<Component identifier='Bit" + i + "' type='std:BOOL'/>")) + "</BitfieldType></Types><Device><DeviceIdentification><Type>115</Type><Id>Slave_050v</Id><Version>" +
					stVersion + "</Version></DeviceIdentification><DeviceInfo><Name>Slave</Name></DeviceInfo><Connector moduleType='115' interface='Common.ModbusTCPSlave' role='child' connectorId='1'>" +
					"<HostParameterSet><Parameter ParameterId='3' type='std:UINT'><Default>2</Default></Parameter><Parameter ParameterId='4' type='std:UINT'><Default>1</Default></Parameter>" +
					(stVersion == "2.0" ? "<Parameter ParameterId='1879052288' type='std:UDINT'><Default>50659584</Default></Parameter>" : "") + "</HostParameterSet></Connector></Device></DeviceDescription>");
			// The script writes the host parameter ids followed by the type string of channel
			// 1000, all joined by spaces.
			File.WriteAllText(stScript,
				"for v in ('1.0', '2.0'): device_repository.import_device(r'" + stFolder + "/' + v + '.devdesc.xml', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(stFolder, "Update.project") + "', True)\n" +
				"p.add('Slave', DeviceID(115, 'Slave_050v', '1.0'))\n" +
				"p.find('Slave')[0].update(DeviceID(115, 'Slave_050v', '2.0'), None)\n" +
				"c = p.find('Slave')[0].connectors[0]\n" +
				"with open(r'" + stResult + "', 'w') as f: f.write(' '.join([str(x.id) for x in c.host_parameters] + [c.host_parameters.by_id(1000).type_string]))\n");
			// A stale result file from an earlier run is removed before the program runs.
			File.Delete(stResult);

			var run = MT9000Process.Run("--noui --runscript \"" + stScript + "\"");

			Assert.True(run.exitCode == 0, run.error);
			// Two input registers give ARRAY[0..1] OF WORD, one array of two elements; with one
			// register the same channel is ARRAY[0..0], as the last test expects.
			Assert.Equal("3 4 1879052288 1000 2000 std:ARRAY[0..1] OF WORD", File.ReadAllText(stResult));
		}

		[Fact]
		public void EditorFactory_OpensTheConfigAndGatewayPagesOnModbusTCPSlaveConnectorsOnly()
		{
			IConnectorEditorFactory factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(EditorFactoryGuid);
			// A match of 100 for module type 115 and -1 for the serial slave's type 94, for which
			// Create gives null.
			Assert.Equal(100, factory.GetMatch(null, Slave(new Dictionary<long, string>())));
			Assert.Equal(-1, factory.GetMatch(null, Slave(new Dictionary<long, string>(), nModuleType: 94)));
			Assert.Null(factory.Create(null, Slave(new Dictionary<long, string>(), nModuleType: 94), null));

			IConnectorEditor editor = factory.Create(null, Slave(new Dictionary<long, string>()), null);
			Assert.True(editor.HideGenericEditor);
			// The configuration page comes first and the serial gateway page second, which is why
			// the gateway test asks for page 1.
			Assert.Equal(new[] { "Modbus TCP slave configuration", "Serial gateway" }, editor.Pages.Select(page => page.PageName).ToArray());
		}

		[Fact]
		public void Editor_ShowsTheSlaveParametersAndLimitsOnItsPage()
		{
			// Parameter 3 holds "UINT#3", 4 holds "16#4" and 6 holds 503, shown as 3, 4 and 503;
			// parameter 0 holds 0.
			IConnector slave = Slave(new Dictionary<long, string> { [3L] = "UINT#3", [4L] = "16#4", [0L] = "0", [6L] = "503" });
			ModbusSerialSlaveTests.WithEditorPage(EditorFactoryGuid, slave, page =>
			{
				Assert.Equal(3m, ((NumericUpDown)page.Controls.Find("inputAssemblySize", true).Single()).Value);
				Assert.Equal(4m, ((NumericUpDown)page.Controls.Find("outputAssemblySize", true).Single()).Value);
				Assert.Equal(503m, ((NumericUpDown)page.Controls.Find("slavePortNumericUpDown", true).Single()).Value);
				Assert.False(((CheckBox)page.Controls.Find("enableTimeOut", true).Single()).Checked);
				// Writable holding registers need parameter 11, which the slave does not define.
				Assert.False(((CheckBox)page.Controls.Find("writableCheckBox", true).Single()).Enabled);
			});
		}

		// A slave whose serial gateway is on, at COM3 and the second of two baud rates.
		[Fact]
		public void GatewayPage_ShowsTheStoredGatewaySettings()
		{
			// The device gets a full description whose parameters 30, 31 and 32 hold the gateway's
			// enable flag, port 3 and baud rate 19200; the baud rate is an enum of two values over
			// UDINT.
			var device = new HostDeviceObject(new HostDeviceIdentification(115, "Slave_050g", "1.0"));
			device.Description = System.Xml.Linq.XElement.Parse("<DeviceDescription><Types><EnumType name='Baud' basetype='std:UDINT'>" +
				"<Enum identifier='B9600'><VisibleName>9600</VisibleName><Value>9600</Value></Enum><Enum identifier='B19200'><VisibleName>19200</VisibleName><Value>19200</Value></Enum>" +
				"</EnumType><RangeType name='Size' basetype='std:UINT'><Min>0</Min><Max>1000</Max></RangeType></Types><Device><Connector moduleType='115' interface='Common.ModbusTCPSlave' role='child' connectorId='1'><HostParameterSet>" +
				"<Parameter ParameterId='0' type='local:Size'><Default>0</Default></Parameter><Parameter ParameterId='3' type='local:Size'><Default>1</Default></Parameter>" +
				"<Parameter ParameterId='4' type='local:Size'><Default>1</Default></Parameter><Parameter ParameterId='6' type='std:UINT'><Default>502</Default></Parameter>" +
				"<Parameter ParameterId='30' type='std:BOOL'><Default>TRUE</Default></Parameter><Parameter ParameterId='31' type='std:BYTE'><Default>3</Default></Parameter>" +
				"<Parameter ParameterId='32' type='local:Baud'><Default>19200</Default></Parameter></HostParameterSet></Connector></Device></DeviceDescription>");
			// Page index 1 is the serial gateway page.
			ModbusSerialSlaveTests.WithEditorPage(EditorFactoryGuid, device.Connectors[0], page =>
			{
				Assert.True(((CheckBox)page.Controls.Find("EnableCheckBox", true).Single()).Checked);
				Assert.Equal(3m, ((NumericUpDown)page.Controls.Find("ComPortNumericUpDown", true).Single()).Value);
				// SelectedValue is compared as a boxed uint, so the combo box must hold the enum's
				// values as uint and not as int.
				Assert.Equal(19200u, ((ComboBox)page.Controls.Find("BaudrateComboBox", true).Single()).SelectedValue);
			}, 1);
		}

		[Fact]
		public void DeviceUpdate_HandlesModbusTCPSlaveServerConnectorsOnly()
		{
			// The TCP slave connector matches; the parent role and module type 94 do not.
			ModbusSerialSlaveTests.UpdateHandlesOnly(DeviceUpdateGuid, Slave(new Dictionary<long, string>()), Slave(new Dictionary<long, string>(), role: ConnectorRole.Parent), Slave(new Dictionary<long, string>(), nModuleType: 94));
		}

		[Fact]
		public void Initializer_GivesAnAddedSlaveOneChannelPerRegister()
		{
			ComponentManager.Singleton.GetSystemInstance<IModbusTCPSlaveInitializer>();
			// As with the serial slave: parameters 3 and 4 from the description, two input
			// channels 1000 and 1001 and one holding channel 2000.
			Assert.Equal(new[] { 3L, 4L, 1000L, 1001L, 2000L }, ModbusSerialSlaveTests.AddedSlaveParameterIds(5001, 115, "Slave_050", "Common.ModbusTCPSlave", 3, 4));
		}

		// A slave of configuration version 3.5.1.0 whose holding registers are updateable (parameter 11), added by the host's add-device
		// command: its input registers become one bidirectional output channel, as the stored setting asks.
		[Fact]
		public void Initializer_GivesAnAddedSlaveWithUpdateableHoldingRegistersABidirectionalInputChannel()
		{
			ComponentManager.Singleton.GetSystemInstance<IModbusTCPSlaveInitializer>();
			// The extra parameters, 11 set TRUE and 1879052288 with its default, go into the same
			// host parameter set after the two register parameters.
			IParameterSet parameters = ModbusSerialSlaveTests.AddedSlaveParameters(5002, 115, "Slave_050b", "Common.ModbusTCPSlave", 3, 4,
				"<Parameter ParameterId='11' type='std:BOOL'><Default>TRUE</Default></Parameter><Parameter ParameterId='1879052288' type='std:UDINT'><Default>50659584</Default></Parameter>");
			// Only the channel type of parameter 1000 is checked.
			Assert.Equal(ChannelType.Output, parameters.GetParameter(1000).ChannelType);
		}

		// From the program's start: a slave added from a description without a configuration version (one word channel a register),
		// updated to one of version 3.5.1.0, gets its register channels made anew (one array each) by the update hook.
		[Fact]
		public void DeviceUpdate_FromTheProgramsStart_ToConfigVersion3510_RebuildsTheChannels()
		{
			// With parameter 3 defaulting to one input register, channel 1000 becomes ARRAY[0..0]
			// OF WORD, a single-element array.
			Assert.Equal("3 4 1879052288 1000 2000 std:ARRAY[0..0] OF WORD", ModbusSerialSlaveTests.UpdatedSlave("t050-update", 115, "Slave_050u", "Common.ModbusTCPSlave",
				"<Parameter ParameterId='3' type='std:UINT'><Default>1</Default></Parameter><Parameter ParameterId='4' type='std:UINT'><Default>1</Default></Parameter>",
				"' '.join([str(c.id) for c in parameters] + [parameters.by_id(1000).type_string])"));
		}
	}
}
