/*
 * Tests for the hex and warning numeric controls and for the EtherCAT layer: services, bus scan,
 * scan command, editor pages and a scripted run. WithBus builds each device description from the
 * Device and Param templates and imports it. It then creates a project with PLC, master and slaves
 * and attaches a simulated bus to the PLC's online device, so services and scans reach
 * HostEtherCATSlave objects that the tests inspect directly. Editor tests open a frame in a shown
 * form and answer modal dialogs through a polling timer that must be armed before the blocking
 * click. They reach private fields by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Ethercat;
using PELTELOR.ElreVia.Ethercat.EL6224;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Ethercat.Controls;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Both control tests create the controls without a parent form; the values below come from
	/// text and Value alone.
	/// </summary>
	public class EthercatControlsTests
	{
		[Fact]
		public void HexControlShowsAndParsesTheIecHexPrefixAndClampsToItsRange()
		{
			// With Hexadecimal set, 255 is shown as "16#FF", and typed "16#1F" reads back as 31.
			using (NumericalHexControl ctl = new NumericalHexControl { Hexadecimal = true })
			{
				ctl.Value = 255;
				Assert.Equal("16#FF", ctl.Text);

				// Typed text is taken on the next read of Value, with or without the prefix.
				TextBox edit = ctl.Controls.OfType<TextBox>().Single();
				edit.Text = "16#1F";
				Assert.Equal(31m, ctl.Value);
				edit.Text = "12";
				Assert.Equal(12m, ctl.Value);

				// A value above Maximum is clamped: 500 becomes 100, and one step down from there
				// gives 99.
				ctl.Maximum = 100;
				ctl.Value = 500;
				Assert.Equal(100m, ctl.Value);
				ctl.DownButton();
				Assert.Equal(99m, ctl.Value);
			}
		}

		[Fact]
		public void WarningUpDownParsesInvariantTextClampsAndDropsFractionsWithoutDecimalPlaces()
		{
			// The control type is not public, so it is loaded by name from the assembly of
			// NumericalHexControl and created through its non-public constructor.
			Type type = typeof(NumericalHexControl).Assembly.GetType("PELTELOR.ElreVia.Ethercat.Controls.NumericUpDownWarning", true);
			using (NumericUpDown ctl = (NumericUpDown)Activator.CreateInstance(type, true))
			{
				ctl.Maximum = 537.6m;
				ctl.DecimalPlaces = 1;
				// Text is parsed with the invariant culture, so "1.6" keeps its point whatever the
				// machine's culture.
				ctl.Text = "1.6";
				Assert.Equal("1.6", ctl.Text);
				ctl.Text = "999";
				// 999 lies above the maximum of 537.6 and is shown as the maximum.
				Assert.Equal("537.6", ctl.Text);

				// With no decimal places the fraction is dropped, not rounded: "2.7" gives "2".
				ctl.DecimalPlaces = 0;
				ctl.Text = "2.7";
				Assert.Equal("2", ctl.Text);
			}
		}
	}

	public class EthercatTests
	{
		/// <summary>
		/// Returns the component manager's single shared instance of T, so every test in a run
		/// works on the same services and managers.
		/// </summary>
		private static T Get<T>() where T : class => ComponentManager.Singleton.GetSystemInstance<T>();

		/// <summary>
		/// SDOEntry holds one row of startup parameters, all fields as strings. IOLink carries the
		/// defaults 1234, 77 and 1600 that the terminal page test relies on.
		/// </summary>
		private const string Types = "<Types namespace='localTypes'><StructType name='SDOEntry'>" +
			"<Component identifier='Index' type='std:STRING'/><Component identifier='SubIndex' type='std:STRING'/><Component identifier='Size' type='std:STRING'/>" +
			"<Component identifier='Value' type='std:STRING'/><Component identifier='Line' type='std:STRING'/><Component identifier='JumpToLine' type='std:STRING'/>" +
			"<Component identifier='AbortIfError' type='std:STRING'/><Component identifier='Transition' type='std:STRING'/><Component identifier='Complete' type='std:STRING'/></StructType>" +
			"<StructType name='IOLink'><Component identifier='VendorID' type='std:UDINT'><Default>1234</Default></Component>" +
			"<Component identifier='DeviceID' type='std:UDINT'><Default>77</Default></Component><Component identifier='CycleTime' type='std:UDINT'><Default>1600</Default></Component></StructType></Types>";

		// The slave information of a slave: its object directory (a setpoint, and the sync manager with its cycle time).
		private const string Esi = "<Custom><EtherCATInfo><Mailbox><CoE/></Mailbox><Profile><Dictionary><DataTypes><DataType><Name>DT1C32</Name>" +
			"<SubItem><SubIdx>1</SubIdx><Name>Mode</Name><Type>UINT</Type><BitSize>16</BitSize></SubItem><SubItem><SubIdx>2</SubIdx><Name>Cycle time</Name><Type>UDINT</Type><BitSize>32</BitSize></SubItem></DataType></DataTypes>" +
			"<Objects><Object><Index>#x2000</Index><Name>Setpoint</Name><Type>UDINT</Type><BitSize>32</BitSize></Object><Object><Index>#x1C32</Index><Name>SM output</Name><Type>DT1C32</Type></Object></Objects>" +
			"</Dictionary></Profile></EtherCATInfo></Custom>";

		/// <summary>
		/// The id serves both as ParameterId and, prefixed with "P", as the parameter's name.
		/// </summary>
		private static string Param(long id, string type, string value) =>
			"<Parameter ParameterId='" + id + "' type='" + type + "'><Attributes channel='none'/><Default>" + value + "</Default><Name>P" + id + "</Name></Parameter>";

		/// <summary>
		/// The Connector element is closed here, so connector must be an opening tag only. Any
		/// further complete connectors come through more.
		/// </summary>
		private static string Device(int type, string id, string connector, string parameters, string custom = "", string more = "") =>
			"<DeviceDescription>" + Types + "<Device><DeviceIdentification><Type>" + type + "</Type><Id>" + id + "</Id><Version>1.0</Version></DeviceIdentification>" +
			"<DeviceInfo><Name>EtherCAT " + id + "</Name><Vendor>Maker</Vendor><OrderNumber>" + id + "</OrderNumber></DeviceInfo>" + connector + "<HostParameterSet>" + parameters + "</HostParameterSet></Connector>" + more + custom + "</Device></DeviceDescription>";

		/// <summary>
		/// The plc custom text lets a test put settings into the PLC's Custom element, such as a
		/// services class name.
		/// </summary>
		private static string Plc(string custom) => Device(4096, "ECAT PLC", "<Connector moduleType='4096' interface='Common.PCI' role='parent' connectorId='0' hostpath='-1'>", "", custom);

		/// <summary>
		/// Parameter 2, set to 4000, is the cycle time that the startup parameter test expects to
		/// see copied into the sync manager object.
		/// </summary>
		private static readonly string Master = Device(64, "ECAT Master", "<Connector moduleType='64' interface='Common.EtherCAT' role='parent' connectorId='1' hostpath='-1'>",
			Param(3, "std:DINT", "1") + Param(2, "std:DINT", "4000") + Param(4, "std:BOOL", "true"));

		/// <summary>
		/// Every slave carries parameters 0x1FFF and 6. Parameter 6 is the one that receives the
		/// alias after a scan copy, as that test checks.
		/// </summary>
		internal static string Slave(string id, string parameters = "", string more = "") => Device(65, id, "<Connector moduleType='65' interface='Common.EtherCAT' role='child' connectorId='1' hostpath='-1'>",
			Param(0x1FFF, "std:UDINT", "0") + Param(6, "std:WORD", "0") + parameters, Esi, more);

		// A junction: its second port carries a branch of the bus.
		private const string Port2 = "<Connector moduleType='65' interface='Common.EtherCAT' role='parent' connectorId='2' hostpath='1'><HostParameterSet/></Connector>";

		// Installs the descriptions, adds PLC, master and slaves through the host's add-device command, plugs the bus into the PLC's
		// online device and hands the project, the master, the slaves and the bus to the test; removes it all afterwards.
		internal static void WithBus(string[] slaves, Action<int, Guid, Guid[], HostEtherCATBus> test, string plcCustom = "")
		{
			// The repository's first source receives every import and later every removal.
			var repository = Get<IDeviceRepository5>();
			// Each description is written to its own random temp file: PLC at index 0, master at
			// 1, slaves from 2 on.
			var files = new[] { Plc(plcCustom), Master }.Concat(slaves).Select(text => { var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".devdesc.xml"); File.WriteAllText(path, text); return path; }).ToArray();
			var ids = files.Select(file => repository.ImportDevice(file, repository.Sources[0], false)).ToArray();
			IProject project = ((IProjects5)Get<IEngine>().Projects).CreateProject(Path.GetTempPath(), Path.GetRandomFileName(), ProjectAttributes.Primary);
			try
			{
				var objectMgr = Get<IObjectManager>();
				// The host's add-device command is created by its class id and later driven in
				// batch mode with string arguments.
				var add = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"));
				Func<Guid, PELTELOR.ElreVia.Core.Device.IDeviceIdentification, string, Guid> addDevice = (parent, id, name) =>
				{
					// Arguments are project handle, parent guid, "-1", then the device type, id
					// and version, and finally the name. The new object is then found by that
					// name, so names must be unique in the project.
					add.ExecuteBatch(project.Handle.ToString(), parent.ToString(), "-1", id.Type.ToString(), id.Id, id.Version, name);
					return objectMgr.GetAllObjects(project.Handle, name).Single();
				};
				// Guid.Empty as parent puts the PLC at the top. The master must come next, because
				// the slaves are added under it as Slave0, Slave1 and so on.
				Guid plc = addDevice(Guid.Empty, ids[0], "PLC");
				Guid master = addDevice(plc, ids[1], "EtherCAT_Master");
				Guid[] slaveGuids = ids.Skip(2).Select((id, i) => addDevice(master, id, "Slave" + i)).ToArray();
				HostEtherCATBus bus = new HostEtherCATBus();
				// The bus gets one slave per slave description, in the same order, so
				// bus.Slaves[i] answers for slaves[i].
				foreach (var id in ids.Skip(2))
					bus.AddSlave(new HostEtherCATSlave(2, uint.Parse(id.Id.Split('_')[1].Substring(0, 8), System.Globalization.NumberStyles.HexNumber), 0x00100000));
				((HostOnlineDevice)Get<IOnlineManager>().GetOnlineDevice(plc)).EtherCATBus = bus;
				// The bus is set on the PLC's online device before the test runs, so services find
				// a connected controller from the start.
				test(project.Handle, master, slaveGuids, bus);
			}
			finally
			{
				// Cleanup runs even when an assertion in the test throws, closing the project and
				// removing every imported description.
				project.Close();
				foreach (var id in ids)
					repository.RemoveDevice(id, repository.Sources[0], false);
			}
		}

		/// <summary>
		/// Gets the device read-only; tests that change it use GetObjectToModify and SetObject
		/// instead.
		/// </summary>
		private static IDeviceObject DeviceOf(int handle, Guid guid) => (IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, guid).Object;

		[Fact]
		public void Services_WriteAndReadBackCoEObjectsFilesEepromRegistersStateAndAliasOfTheAddressedSlave()
		{
			// Slave ids map to station addresses 1001 and 1002, in bus order.
			WithBus(new[] { Slave("2_044C2C52 A"), Slave("2_0BBA3052 B") }, (handle, master, slaves, bus) =>
			{
				IEtherCATServices services = Get<IEtherCATServices>();
				// This overload of each service is called with the device object; the other passes
				// the master and a station address. Both must reach the same slave.
				IDeviceObject second = DeviceOf(handle, slaves[1]);
				bus.Slaves[1].SetObject(0x2000, 0, new byte[4]);
				uint abort;
				byte[] data;
				Assert.True(services.CoE_SdoWrite(second, 0x2000, 0, new byte[] { 1, 2, 3, 4 }, out abort));
				Assert.True(services.CoE_SdoRead(master, 1002, 0x2000, 0, out data, out abort));
				Assert.Equal(new byte[] { 1, 2, 3, 4 }, data);
				// The write was addressed to the second slave only, so the first slave's
				// dictionary stays empty.
				Assert.Empty(bus.Slaves[0].Objects);

				// Larger than one segment both ways.
				byte[] big = Enumerable.Range(0, 600).Select(i => (byte)i).ToArray();
				// 600 bytes are more than one segment, so the transfer must span several segments
				// each way.
				Assert.True(services.CoE_SdoWrite(master, 1002, 0x2000, 0, big, out abort));
				Assert.True(services.CoE_SdoRead(second, 0x2000, 0, out data, out abort));
				Assert.Equal(big, data);

				var percents = new System.Collections.Generic.List<uint>();
				string error;
				byte[] file = Enumerable.Range(0, 2500).Select(i => (byte)(i * 7)).ToArray();
				Assert.True(services.FoEDownload(null, master, 1002, 0, "firmware.efw", file, out error, p => percents.Add(p)));
				// The progress callback must end at 100 for a 2500-byte download.
				Assert.Equal(100u, percents.Last());
				Assert.True(services.FoEUpload(null, master, 1002, 0, "firmware.efw", out data, out error, null));
				Assert.Equal(file, data);

				byte[] eeprom = Enumerable.Range(0, 300).Select(i => (byte)(255 - i)).ToArray();
				Assert.True(services.EEpromDownload(null, master, 1001, eeprom, out error, null));
				// On success the error string is empty, not null.
				Assert.Equal("", error);
				Assert.True(services.EEpromUpload(null, master, 1001, 300, out data, out error, null));
				Assert.Equal(eeprom, data);

				services.SetOpMode(null, master, 1002, EtcOpModes.SafeOp);
				Assert.Equal(EtcOpModes.SafeOp, bus.Slaves[1].State);

				ushort wkc;
				// The write with address 0xFFFF and the first flag set has a working counter of 1.
				// The plain read at 1002 then returns the written bytes.
				Assert.True(services.WriteMemory(null, master, 0xFFFF, true, false, 0x0F80, new byte[] { 0xAB, 0xCD }, out wkc));
				Assert.Equal(1, wkc);
				Assert.True(services.ReadMemory(null, master, 1002, false, false, 0x0F80, 2, out wkc, out data));
				Assert.Equal(new byte[] { 0xAB, 0xCD }, data);

				// After the alias service the second slave holds 300 as its station alias.
				Assert.True(services.SendAliasAddressService(null, master, Guid.Empty, 0xFFFF, true, 300));
				Assert.Equal(300, bus.Slaves[1].StationAlias);
				// This read of the alias register, with the second flag set, is answered by both
				// slaves, so the working counter is 2. Its two bytes decode as 300.
				Assert.True(services.ReadMemory(null, master, 0, false, true, HostEtherCATSlave.RegStationAlias, 2, out wkc, out data));
				Assert.Equal(2, wkc);
				Assert.Equal(300, BitConverter.ToUInt16(data, 0));
			});
		}

		[Fact]
		public void Services_ReportAbortCodesFoEErrorsAndFailWithoutAConnectedController()
		{
			WithBus(new[] { Slave("2_044C2C52 A") }, (handle, master, slaves, bus) =>
			{
				IEtherCATServices services = Get<IEtherCATServices>();
				uint abort;
				byte[] data;
				string error;
				// 0x6000 is absent from the slave's dictionary, so read and write both fail with
				// the same abort code.
				Assert.False(services.CoE_SdoRead(DeviceOf(handle, slaves[0]), 0x6000, 1, out data, out abort));
				Assert.Equal(0x06020000u, abort);
				Assert.False(services.CoE_SdoWrite(master, 1001, 0x6000, 1, new byte[] { 1 }, out abort));
				Assert.Equal(0x06020000u, abort);

				Assert.False(services.FoEUpload(null, master, 1001, 0, "missing.bin", out data, out error, null));
				Assert.Equal("FoE error: file not found", error);
				// A password set on the slave makes a download with a different password, 0x4321
				// here, fail as access denied.
				bus.Slaves[0].FoePassword = 0x1234;
				Assert.False(services.FoEDownload(null, master, 1001, 0x4321, "app.bin", new byte[10], out error, null));
				Assert.Equal("FoE error: access denied", error);

				// A slave that is not on the bus: the master's memory access has no working counter.
				ushort wkc;
				// The call itself succeeds; only the zero working counter shows that no slave
				// answered.
				Assert.True(services.ReadMemory(null, master, 1005, false, false, 0x10, 2, out wkc, out data));
				Assert.Equal(0, wkc);

				((HostOnlineDevice)Get<IOnlineManager>().GetOnlineDevice(Get<IObjectManager>().GetMetaObjectStub(handle, master).ParentObjectGuid)).EtherCATBus = null;
				// The object exists on the slave, so the failure that follows comes only from the
				// missing controller. Data then comes back empty rather than null.
				bus.Slaves[0].SetObject(0x2000, 0, new byte[] { 9 });
				Assert.False(services.CoE_SdoRead(master, 1001, 0x2000, 0, out data, out abort));
				Assert.Empty(data);
				Assert.False(services.FoEUpload(null, master, 1001, 0, "x", out data, out error, null));
			});
		}

		[Fact]
		public void Scan_BuildsTheBusTreeAssignsAnAliasAndCopiesTheSlaveWithItIntoTheProject()
		{
			WithBus(new[] { Slave("2_044C2C52 A", "", Port2), Slave("2_0BBA3052 B") }, (handle, master, slaves, bus) =>
			{
				// The first slave has a link on its ports 1 and 2: the second hangs on its port 2, the unknown third follows it.
				bus.Slaves[0].PortStatus = 0x0A00;
				// Product code 0x7777 has no imported description, so the scan reports it as an
				// unknown device with an error.
				bus.AddSlave(new HostEtherCATSlave(2, 0x7777, 1));
				var objectMgr = Get<IObjectManager>();
				((HostProject)Get<IEngine>().Projects.PrimaryProject).SelectedSVNodes = new ISVNode[] { new HostSVNode((HostObjectManager)objectMgr, handle, master) };
				// The program creates every system instance at start; the scan also creates 018's CANopen scanner, which needs 018's.
				ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceEditorCANbus.ICANNotification>();
				// The master must be the selected node before the scan is made, and the CANbus
				// notification instance must exist first.
				var scan = new HostDeviceScan(handle, master);
				Assert.Equal("EthercatScanFactory", scan.Factory.GetType().Name);
				var found = scan.Scan();
				// Only top-level devices are listed: the second described slave sits under the
				// first slave's branch, not in this list.
				Assert.Equal(new[] { "EtherCAT_2_044C2C52_A", "Unknown device" }, found.Select(d => d.DeviceName).ToArray());
				Assert.Equal(new[] { false, true }, found.Select(d => d.DeviceError).ToArray());
				IScannedDevice branch = ((HostScannedDevice)found[0]).SubDevices.Single();
				Assert.Equal("EtherCAT_2_0BBA3052_B", branch.DeviceName);

				// The user picks the second slave, enters its alias (0 is refused) and assigns it: the slave keeps it in its EEPROM.
				Button assign = scan.AdditionalControls.OfType<Button>().Single();
				scan.Select(branch);
				Assert.True(assign.Enabled);
				// Column 6 is the alias column, and an alias of 0 is refused.
				Assert.False(scan.Edit(branch, 6, "0"));
				Assert.True(scan.Edit(branch, 6, "300"));
				// PerformClick raises only Click, so the protected OnMouseClick is invoked by
				// reflection to raise MouseClick on the assign button.
				typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(assign, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
				Assert.Equal(300, bus.Slaves[1].StationAlias);
				// The alias is read back from bytes 8 and 9 of the slave's EEPROM image.
				Assert.Equal(300, BitConverter.ToUInt16(bus.Slaves[1].Eeprom, 8));
				Assert.Contains(((HostMessageService)Get<IMessageServiceWithKeys>()).Messages, m => m.Key == "MessageWriteEEprom");

				// Copying the first scanned slave returns an object with one sub object, the
				// branch slave. Its connector parameter 6 then carries the assigned alias "300".
				Guid copied = Get<IObjectManager>().GetMetaObjectStub(handle, scan.CopyToProject(found[0], master)).SubObjectGuids.Single();
				IConnector connector = DeviceOf(handle, copied).Connectors.Cast<IConnector>().Single();
				Assert.Equal("300", connector.HostParameterSet.GetParameter(6).Value);
			});
		}

		// The host's scan command on the master adds the slaves of the bus that the project lacks, each under its own name, also
		// behind a slave without a description (which it skips); a second scan adds nothing.
		[Fact]
		public void ScanCommand_AddsOnlyTheSlavesTheProjectLacks_EachUnderItsOwnName()
		{
			WithBus(new[] { Slave("2_044C2C52 A") }, (handle, master, slaves, bus) =>
			{
				// The bus now holds the project's slave, an unknown device and two more slaves of
				// the same product.
				bus.AddSlave(new HostEtherCATSlave(2, 0x7777, 1));
				bus.AddSlave(new HostEtherCATSlave(2, 0x044C2C52, 0x00100000));
				bus.AddSlave(new HostEtherCATSlave(2, 0x044C2C52, 0x00100000));
				ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceEditorCANbus.ICANNotification>();
				for (int i = 0; i < 2; i++)
				{
					// The scan command is created by its class id and run in batch mode with the
					// project handle and master.
					ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{5c0e3a7d-2b64-4f1e-8d9a-61b7c4e2f083}")).ExecuteBatch(handle.ToString(), master.ToString());
					// The first bus slave matches Slave0 and the unknown one is skipped. The two
					// copies get the base name and the base name with "1" appended. A second run
					// must leave this list unchanged.
					Assert.Equal(new[] { "Slave0", "EtherCAT_2_044C2C52_A", "EtherCAT_2_044C2C52_A1" },
						Get<IObjectManager>().GetMetaObjectStub(handle, master).SubObjectGuids.Select(guid => Get<IObjectManager>().GetMetaObjectStub(handle, guid).Name).ToArray());
				}
			});
		}

		// Opens the device's editor in the frame window, as a double click in the project does.
		private static HostDeviceEditorFrame Open(int handle, Guid device, out Form window)
		{
			// The frame opens on a new HostFrame, with no view id and no extra arguments.
			var frame = (HostDeviceEditorFrame)new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(Get<IObjectManager>().GetMetaObjectStub(handle, device), Guid.Empty, null);
			window = new Form();
			// Hosting the frame in a shown form creates its control handles; Reload then fills the
			// pages.
			window.Controls.Add(frame.Control);
			window.Show();
			frame.Reload();
			return frame;
		}

		// Answers the next modal dialog that shows up with the given action.
		private static void WhenShown(Func<Form, bool> answer)
		{
			// The timer ticks on the UI thread, and a modal dialog's message loop keeps processing
			// it. The timer must therefore be started before the click that opens the dialog and
			// blocks.
			var timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				// The forms are copied to a list first, since answering a dialog can close it and
				// change OpenForms.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
				{
					// An answer returning false leaves the timer running, so polling continues
					// every 50 ms until some dialog is handled.
					if (answer(form))
					{
						timer.Stop();
						return;
					}
				}
			};
			timer.Start();
		}

		/// <summary>
		/// Reads a private instance field by its name; GetField returns null for a wrong name, so
		/// the call then throws.
		/// </summary>
		private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);

		// Adds a startup parameter through the page's add button and its dialog: the object of the directory and its value.
		private static void Add(EtherCATSDOPage page, string obj, string value)
		{
			WhenShown(form =>
			{
				var select = form as EthercatSDOSelect;
				if (select == null)
					return false;
				// Single throws unless exactly one listed object has the given text, such as
				// "16#2000:00".
				Field<ListView>(select, "_lvObjects").Items.Cast<ListViewItem>().Single(item => item.Text == obj).Selected = true;
				Field<TextBox>(select, "_tbValue").Text = value;
				select.DialogResult = DialogResult.OK;
				return true;
			});
			// PerformClick returns only after the dialog closes, which is why the answer is armed
			// first.
			Field<ToolStripButton>(page, "_btAdd").PerformClick();
		}

		/// <summary>
		/// Rows are ordered by their Line field, compared as strings, and formatted as
		/// Index:SubIndex=Value.
		/// </summary>
		private static string[] Sdos(int handle, Guid slave) => CodeBase.Utils.EtherCat.StartupParameterHelper.GetStartupParameters(DeviceOf(handle, slave).Connectors.Cast<IConnector>().Single().HostParameterSet)
			.OrderBy(p => p.SubElements["Line"].Value).Select(p => p.SubElements["Index"].Value + ":" + p.SubElements["SubIndex"].Value + "=" + p.SubElements["Value"].Value).ToArray();

		[Fact]
		public void SdoPage_AddsMovesDeletesStartupParametersAndSavesThemInTheSlave()
		{
			WithBus(new[] { Slave("2_044C2C52 A") }, (handle, master, slaves, bus) =>
			{
				Form window;
				HostDeviceEditorFrame frame = Open(handle, slaves[0], out window);
				using (window)
				{
					EtherCATSDOPage page = frame.Pages.OfType<EtherCATSDOPage>().Single();
					Assert.Equal("Startup parameters", page.PageName);
					Add(page, "16#2000:00", "42");
					// A new parameter goes before the selected one; the sync manager's cycle time follows the master's (4000 µs).
					Add(page, "16#1C32:02", "1");
					frame.Save(true);
					// The second parameter went in before the first one, which was still selected.
					// Its value was replaced by the master's 4000, stored as 4000000, 4000 × 1000.
					Assert.Equal(new[] { "16#1C32:16#02=4000000", "16#2000:16#00=42" }, Sdos(handle, slaves[0]));

					// The user picks the first row alone, moves it down and deletes it.
					TreeTableView tree = Field<TreeTableView>(page, "_parametersTree");
					tree.DeselectAll();
					tree.Nodes[0].Selected = true;
					Field<ToolStripButton>(page, "_btMoveDown").PerformClick();
					Assert.Equal(new[] { "16#2000", "16#1C32" }, tree.Nodes.Select(n => (string)n.ModelNode.GetValue(1)).ToArray());
					((HostMessageService)Get<IMessageServiceWithKeys>()).PromptAnswers.Enqueue(PromptResult.Yes);
					Field<ToolStripButton>(page, "_btDelete").PerformClick();
					frame.Save(true);
					Assert.Equal(new[] { "16#2000:16#00=42" }, Sdos(handle, slaves[0]));
				}
			});
		}

		[Fact]
		public void El6224Page_ChecksIdsAndKeepsTheCycleTimeWithinTheTerminalsLimitsAndSteps()
		{
			string ioLink = "<Parameter ParameterId='1003' type='localTypes:IOLink'><Attributes channel='none'/><Default><Element name='VendorID'>1234</Element>" +
				"<Element name='DeviceID'>77</Element><Element name='CycleTime'>1600</Element></Default><Name>IO-Link</Name></Parameter>";
			WithBus(new[] { Slave("2_18503052 EL6224", ioLink) }, (handle, master, slaves, bus) =>
			{
				var objectMgr = Get<IObjectManager>();
				// Reads parameter 1003 either from a modifiable copy or from the stored object,
				// for the checks after saving.
				Func<bool, IParameter> ioLinkOf = modify => ((IDeviceObject)(modify ? objectMgr.GetObjectToModify(handle, slaves[0]) : objectMgr.GetObjectToRead(handle, slaves[0])).Object).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(1003);
				IMetaObject stored = objectMgr.GetObjectToModify(handle, slaves[0]);
				((IDeviceObject)stored.Object).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(1003).SubElements["CycleTime"].Value = "500";
				// SetObject commits the modified copy; without it the editor would open the old
				// 1600.
				objectMgr.SetObject(stored, true);

				Form window;
				HostDeviceEditorFrame frame = Open(handle, slaves[0], out window);
				using (window)
				{
					EL6224SettingsPage page = frame.Pages.OfType<EL6224SettingsPage>().Single();
					// The terminal gets the startup parameter page and the master settings page,
					// in that order.
					Assert.Equal(new[] { "Startup parameters", "ECAT Master settings" }, frame.Pages.Select(p => p.PageName).ToArray());
					// Both id checks start checked because the stored vendor and device ids are
					// non-zero.
					Assert.True(Field<CheckBox>(page, "_ckbCheckVendor").Checked);
					Assert.True(Field<CheckBox>(page, "_ckbDeviceID").Checked);
					NumericUpDown cycle = Field<NumericUpDown>(page, "_numCycleTime");
					TextBox edit = cycle.Controls.OfType<TextBox>().Single();
					// The stored 0.5 ms lies below the terminal's minimum (its default, 1.6 ms); a typed value above the maximum is taken
					// down to it, any other to the nearest step the terminal can run.
					Assert.Equal("1.6", edit.Text);
					edit.Text = "999";
					Assert.Equal("537.6", edit.Text);
					// Clamping to the maximum leaves no error text on the control's error
					// provider.
					Assert.Equal("", Field<ErrorProvider>(cycle, "provider").GetError(cycle));
					edit.Text = "20.3";
					Assert.Equal("20.4", edit.Text);

					Field<CheckBox>(page, "_ckbCheckVendor").Checked = false;
					frame.Save(true);
					IParameter saved = ioLinkOf(false);
					// The unchecked vendor check saves VendorID as "0". The cycle time 20.4 is
					// stored as 20400, 20.4 × 1000.
					Assert.Equal(new[] { "0", "77", "20400" }, new[] { "VendorID", "DeviceID", "CycleTime" }.Select(n => saved.SubElements[n].Value).ToArray());
				}
			});
		}

		[Fact]
		public void Services_FallBackToTheStandardServiceWhenTheDescriptionNamesAMissingClass()
		{
			WithBus(new[] { Slave("2_044C2C52 A") }, (handle, master, slaves, bus) =>
			{
				bus.Slaves[0].SetObject(0x2000, 0, new byte[] { 7, 0, 0, 0 });
				uint abort;
				byte[] data;
				Assert.True(Get<IEtherCATServices>().CoE_SdoRead(DeviceOf(handle, slaves[0]), 0x2000, 0, out data, out abort));
				Assert.Equal(new byte[] { 7, 0, 0, 0 }, data);
				// The named services class does not exist. The read still succeeds through the
				// standard service, and a message naming the missing class is logged.
				Assert.Contains(((HostMessageService)Get<IMessageServiceWithKeys>()).Messages, m => m.Key == "SafetyParameterOnlineException" && m.Value.Contains("No.Such.EtcServices"));
			}, "<Custom><customized-etcservices>No.Such.EtcServices</customized-etcservices></Custom>");
		}

		/// <summary>
		/// Lists every nested control depth first, each parent before its children.
		/// </summary>
		private static System.Collections.Generic.IEnumerable<Control> AllControls(Control control) => control.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));

		// Answers the next file dialog with the path, as the user types it and presses Save or Open.
		internal static void ChooseFile(string path)
		{
			WhenShown(form =>
			{
				// Mnemonic ampersands are stripped so "&Save" and "&Open" also match.
				Button ok = AllControls(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == "Save" || b.Text.Replace("&", "") == "Open");
				// The exact ComboBox type with DropDown style is taken as the file name box;
				// subclasses are skipped.
				ComboBox name = AllControls(form).OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
				// Until both button and name box exist the dialog is not ready, so false keeps the
				// timer polling.
				if (ok == null || name == null)
					return false;
				name.Text = path;
				ok.PerformClick();
				return true;
			});
		}

		[Fact]
		public void SdoPage_ExportsTheListToXmlAndImportsItBackInPlaceOfTheEntries()
		{
			WithBus(new[] { Slave("2_044C2C52 A") }, (handle, master, slaves, bus) =>
			{
				Form window;
				HostDeviceEditorFrame frame = Open(handle, slaves[0], out window);
				string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
				using (window)
				{
					EtherCATSDOPage page = frame.Pages.OfType<EtherCATSDOPage>().Single();
					Add(page, "16#2000:00", "16#01,16#02,16#03,16#04");
					// A single value comes back too.
					Add(page, "16#2000:00", "5");
					ChooseFile(path);
					Field<ToolStripMenuItem>(page, "exportXmlListToolStripMenuItem").PerformClick();
					string xml = File.ReadAllText(path);
					// Index 8192 is 0x2000 written in decimal. The comma list is exported with
					// IsList set and its bytes joined as 01020304.
					Assert.Contains("<Index>8192</Index>", xml);
					Assert.Contains("<Data IsList=\"True\">01020304</Data>", xml);

					// The entry added after the export is absent from the file, so its
					// disappearance shows the import replaced the list.
					Add(page, "16#1C32:01", "3");
					((HostMessageService)Get<IMessageServiceWithKeys>()).PromptAnswers.Enqueue(PromptResult.OK);
					ChooseFile(path);
					Field<ToolStripMenuItem>(page, "importXmlListToolStripMenuItem").PerformClick();
					frame.Save(true);
					// The single value comes first because each new entry went in before the
					// selected one.
					Assert.Equal(new[] { "16#2000:16#00=5", "16#2000:16#00=16#01,16#02,16#03,16#04" }, Sdos(handle, slaves[0]));
				}
				// The file is deleted after the window is disposed, once no dialog can still hold
				// it.
				File.Delete(path);
			});
		}

		// From the program's start: a slave imported from an ESI file by the EtherCAT converter and added below the master; at the login
		// the simulated controller makes its bus from the project, so the slave answers the SDOs of its ESI object dictionary.
		[Fact]
		public void EsiSlave_FromTheProgramsStart_AnswersItsObjectsOnTheBusMadeAtLogin()
		{
			// Each run gets a fresh folder named with a new guid, so repeated runs never share
			// files.
			string folder = Path.Combine(Path.GetTempPath(), "t020-esi-" + Guid.NewGuid().ToString("N")), script = Path.Combine(folder, "esi.py"), result = Path.Combine(folder, "out.txt");
			Directory.CreateDirectory(folder);
			string[] files = { Plc(""), Master, "<EtherCATInfo><Vendor><Id>#x2</Id><Name>Maker</Name></Vendor><Descriptions><Devices><Device><Type ProductCode='#x044C2C52' RevisionNo='#x00100000'>EL1100</Type>" +
				"<Name LcId='1033'>EL1100 Input</Name><Mailbox><CoE/></Mailbox><Profile><Dictionary><Objects><Object><Index>#x2000</Index><Name>Setpoint</Name><Type>UDINT</Type><BitSize>32</BitSize>" +
				"</Object></Objects></Dictionary></Profile></Device></Devices></Descriptions></EtherCATInfo>" };
			for (int i = 0; i < files.Length; i++)
				File.WriteAllText(Path.Combine(folder, i + (i < 2 ? ".devdesc.xml" : ".xml")), files[i]);
			// The script imports the ESI file through the converter's class id, builds the project
			// and logs in. It then writes the results of three reads and one write to the output
			// file.
			File.WriteAllText(script, "import clr\nclr.AddReference('Product')\nfrom System import Guid, Array, Byte\n" +
				"from PELTELOR.ElreVia.Core.Components import ComponentManager\nfrom PELTELOR.ElreVia.Core.Objects import IObjectManager\nfrom PELTELOR.ElreVia.DeviceEditorEthercat import IEtherCATServices\n" +
				"for i in (0, 1): device_repository.import_device(r'" + folder + "/%d.devdesc.xml' % i, device_repository.sources[0])\n" +
				"device_repository.import_device(r'" + folder + "/2.xml', device_repository.sources[0], Guid('{3992c588-7bdb-4a7c-908d-f444808d8cd2}'))\n" +
				"p = projects.create(r'" + Path.Combine(folder, "Esi.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, 'ECAT PLC', '1.0'))\n" +
				"p.find('PLC')[0].add('Master', DeviceID(64, 'ECAT Master', '1.0'), None)\n" +
				"p.find('Master', True)[0].add('Slave', DeviceID(65, '2_044C2C52', 'Revision=16#00100000'), None)\n" +
				"online.create_online_application(p.active_application).login(OnlineChangeOption.Never, False)\n" +
				"slave = ComponentManager.Singleton.GetSystemInstance[IObjectManager]().GetObjectToRead(p.handle, p.find('Slave', True)[0].guid).Object\n" +
				"services = ComponentManager.Singleton.GetSystemInstance[IEtherCATServices]()\n" +
				"before = services.CoE_SdoRead(slave, 0x2000, 0)\n" +
				"services.CoE_SdoWrite(slave, 0x2000, 0, Array[Byte]([1, 2, 3, 4]))\n" +
				"after = services.CoE_SdoRead(slave, 0x2000, 0)\n" +
				"missing = services.CoE_SdoRead(slave, 0x6000, 0)\n" +
				"out = open(r'" + result + "', 'w')\n" +
				"out.write(repr([before[0], list(before[1]), list(after[1]), missing[0], hex(missing[2])]))\n" +
				"out.close()\n");
			// The script runs in a separate process without user interface, starting from the
			// program's start.
			var run = MT9000Process.Run("--noui --runscript \"" + script + "\"");
			// If the script stopped before writing its output, the process's error text is
			// compared instead, so a failure shows why.
			string text = File.Exists(result) ? File.ReadAllText(result) : run.error;
			Directory.Delete(folder, true);

			// Python's hex drops the leading zero, so the abort code 0x06020000 appears as
			// '0x6020000'. The first read returns the object's four zero bytes.
			Assert.Equal("[True, [0, 0, 0, 0], [1, 2, 3, 4], False, '0x6020000']", text);
		}
	}
}
