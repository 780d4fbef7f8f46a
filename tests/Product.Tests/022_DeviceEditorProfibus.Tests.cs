/*
 * Tests the Profibus DP device support end to end: GSD import into the device repository, the
 * slave, master and module editors, group assignment, bus scanning, device update, bus checks
 * before compile and after download, and diagnosis code generation. Most tests go through WithBus,
 * which installs a PLC, a DP master and the given GSD slaves, builds them into a fresh primary
 * project through the host's add-device command, and hands the project handle and object guids to
 * the test body. Editors are opened in a host frame hosted by a real Form, and their private
 * controls are reached by reflection through Field. The frame, the controller and the repository
 * are shared system instances, so each test installs and uninstalls its own descriptions and
 * Dispose clears the frame.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	public class DeviceEditorProfibusTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so each test gets its own temporary folder
		/// for GSD files, descriptions and projects.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "gsd022_" + Guid.NewGuid().ToString("N"));

		public DeviceEditorProfibusTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			// Deletes recursively, so the project and the GSD copies written by the test go with
			// the folder.
			Directory.Delete(_dir, true);
			// The frame a test opened an editor in is the test's: other parts' tests start without one.
			((HostEngine)Get<IEngine>()).Frame = null;
		}

		/// <summary>
		/// Holds the keys shared by the compact, modular and safety slaves; each appends its own
		/// model name, ident number and modules. Both 9.6_supp and 12M_supp are set, which the
		/// master editor test counts as two baud rates.
		/// </summary>
		internal const string Header =
			"#Profibus_DP\nGSD_Revision=1\nVendor_Name=\"Test Vendor\"\nRevision=\"V1.0\"\nProtocol_Ident=0\nStation_Type=0\n" +
			"Hardware_Release=\"1\"\nSoftware_Release=\"1\"\n9.6_supp=1\n12M_supp=1\nMaxTsdr_9.6=60\nMaxTsdr_12M=800\n" +
			"Freeze_Mode_supp=1\nSync_Mode_supp=1\nMin_Slave_Intervall=1\n";

		// A compact slave with an input and an output module.
		internal const string CompactSlave = Header +
			"Model_Name=\"Compact IO\"\nIdent_Number=0x1234\nModular_Station=0\n" +
			"Module=\"8 DI\" 0x10\nEndModule\nModule=\"8 DO\" 0x20\nEndModule\n";

		// A modular slave whose user parameter byte holds a switch with symbolic values.
		internal const string ModularSlave = Header +
			"Model_Name=\"Modular IO\"\nIdent_Number=0x5678\nModular_Station=1\nMax_Module=4\nMax_Input_Len=32\nMax_Output_Len=32\n" +
			"Max_Data_Len=64\nModul_Offset=0\nMax_User_Prm_Data_Len=10\n" +
			"PrmText=1\nText(0)=\"Off\"\nText(1)=\"On\"\nEndPrmText\n" +
			"ExtUserPrmData=1 \"Enable\"\nBit(0) 1 0-1\nPrm_Text_Ref=1\nEndExtUserPrmData\n" +
			"Ext_User_Prm_Data_Const(0)=0x00\nExt_User_Prm_Data_Ref(0)=1\n" +
			"Module=\"2 AI\" 0x51\nEndModule\n";

		// A DP master of station type 1, as a PLC's fieldbus interface describes it.
		internal const string Master =
			"#Profibus_DP\nGSD_Revision=1\nVendor_Name=\"Test Vendor\"\nModel_Name=\"DP Master\"\nRevision=\"V1.0\"\nIdent_Number=0x0A0B\n" +
			"Protocol_Ident=0\nStation_Type=1\nHardware_Release=\"1\"\nSoftware_Release=\"1\"\n9.6_supp=1\n12M_supp=1\nMaxTsdr_9.6=60\nMaxTsdr_12M=800\n" +
			"Max_Slaves_supp=32\nMax_Master_Input_Len=244\nMax_Master_Output_Len=244\nMax_Master_Data_Len=488\nMin_Poll_Timeout=10\n";

		/// <summary>
		/// Device description XML of a controller with a parent connector of module type 4096. The
		/// diagnosis test swaps its id for one of its own, and the catalogue test inserts target
		/// settings before the connector.
		/// </summary>
		private const string Plc = "<DeviceDescription><Types/><Strings/><Files/><Device><DeviceIdentification><Type>4096</Type><Id>DP PLC</Id><Version>1.0</Version>" +
			"</DeviceIdentification><DeviceInfo><Name>PLC</Name><Vendor>Maker</Vendor><OrderNumber>1</OrderNumber></DeviceInfo>" +
			"<Connector moduleType='4096' interface='Common.PCI' role='parent' connectorId='0' hostpath='-1'></Connector></Device></DeviceDescription>";

		/// <summary>
		/// Looks up a shared system instance; every test in the class sees the same engine,
		/// repository and object manager.
		/// </summary>
		private static T Get<T>() where T : class => ComponentManager.Singleton.GetSystemInstance<T>();

		// Installs the PLC, the master and the slaves' GSD files, adds PLC, master and slaves (each with its first module) to a new
		// primary project through the host's add-device command and hands the project, the master and the slaves to the test.
		internal void WithBus(string[] slaves, Action<int, Guid, Guid[]> test, string stMaster = Master, string stPlc = Plc)
		{
			// The master goes in at index 1 and the slaves from index 2 on, in the order given;
			// the loops below rely on these indexes.
			IDeviceRepository5 repository = Get<IDeviceRepository5>();
			string plcFile = Path.Combine(_dir, "plc.devdesc.xml");
			File.WriteAllText(plcFile, stPlc);
			// A master string that starts with '<' is device description XML, such as
			// CheckedMaster or DiagMaster, and is written as .devdesc.xml; anything else is
			// written as a GSD file.
			List<IDeviceIdentification> ids = new List<IDeviceIdentification> { repository.ImportDevice(plcFile, repository.Sources[0], false), Install(stMaster, stMaster.StartsWith("<") ? "master.devdesc.xml" : "master.gsd") };
			ids.AddRange(slaves.Select((gsd, i) => Install(gsd, "slave" + i + ".gsd")));
			// A random project name keeps projects from different calls apart inside the test
			// folder.
			IProject project = ((IProjects5)Get<IEngine>().Projects).CreateProject(_dir, Path.GetRandomFileName(), ProjectAttributes.Primary);
			try
			{
				ICommand add = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"));
				// Adds one device under the given parent (Guid.Empty for the top level) and
				// returns the new object's guid by looking it up by name.
				Func<Guid, IDeviceIdentification, string, Guid> addDevice = (parent, id, name) =>
				{
					string stModuleId = (id as IModuleIdentification)?.ModuleId;
					// Batch arguments are project handle, parent guid, "-1", then type, id and
					// version of the description; a module's ModuleId comes after these, and the
					// object name is always last.
					List<string> args = new List<string> { project.Handle.ToString(), parent.ToString(), "-1", id.Type.ToString(), id.Id, id.Version };
					if (stModuleId != null)
						args.Add(stModuleId);
					args.Add(name);
					add.ExecuteBatch(args.ToArray());
					// Single() needs the name to be unique in the project, which is why slaves and
					// modules are numbered as Slave0, Module0 and so on.
					return Get<IObjectManager>().GetAllObjects(project.Handle, name).Single();
				};
				Guid plc = addDevice(Guid.Empty, ids[0], "PLC");
				Guid master = addDevice(plc, ids[1], "DP_Master");
				// Each slave goes under the master in order, so slaveGuids[i] is the slave of
				// slaves[i].
				Guid[] slaveGuids = ids.Skip(2).Select((id, i) => addDevice(master, id, "Slave" + i)).ToArray();
				for (int i = 0; i < slaveGuids.Length; i++)
				{
					// Picks the first module description with the slave's ident id in repository
					// order; for CompactSlave this may be either "8 DI" or "8 DO", which the
					// device update test allows for.
					IDeviceDescription module = repository.GetAllDevices().Cast<IDeviceDescription>().First(d => d.DeviceIdentification is IModuleIdentification && d.DeviceIdentification.Id == ids[i + 2].Id);
					addDevice(slaveGuids[i], module.DeviceIdentification, "Module" + i);
				}
				// The test body runs inside try, so the project is closed and the descriptions
				// removed even when an assertion fails.
				test(project.Handle, master, slaveGuids);
			}
			finally
			{
				project.Close();
				// Uninstalls every description WithBus installed; a test removes the extra
				// versions it installs itself.
				ids.ForEach(Uninstall);
			}
		}

		// Removes the description and those of the modules it brought.
		private static void Uninstall(IDeviceIdentification id)
		{
			IDeviceRepository5 repository = Get<IDeviceRepository5>();
			// ToList() takes a snapshot first, so RemoveDevice does not change the collection
			// while it is being enumerated.
			foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().Where(d => d.DeviceIdentification.Type == id.Type && d.DeviceIdentification.Id == id.Id && d.DeviceIdentification.Version == id.Version).ToList())
				repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
		}

		/// <summary>
		/// Read access only; tests that change parameters take GetObjectToModify and commit with
		/// SetObject instead.
		/// </summary>
		private static IDeviceObject DeviceOf(int handle, Guid guid) => (IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, guid).Object;

		/// <summary>
		/// Single() throws unless the device has exactly one connector of the module type; the
		/// tests use 33 for slaves and 32 for the master.
		/// </summary>
		private static IConnector DpConnector(int handle, Guid guid, int nModuleType) => DeviceOf(handle, guid).Connectors.Cast<IConnector>().Single(c => c.ModuleType == nModuleType);

		// Opens the device's editor in the frame window, as a double click in the project does.
		private static HostDeviceEditorFrame Open(int handle, Guid device, out Form window)
		{
			// Only the first Open in a test creates the frame; Dispose sets it back to null for
			// the next test.
			HostEngine engine = (HostEngine)Get<IEngine>();
			if (engine.Frame == null)
				engine.Frame = new PELTELOR.ElreVia.Core.Views.HostFrame();
			// The view is cast to HostDeviceEditorFrame, so tests can read its Pages and call
			// Save.
			HostDeviceEditorFrame frame = (HostDeviceEditorFrame)engine.Frame.OpenEditorView(Get<IObjectManager>().GetMetaObjectStub(handle, device), Guid.Empty, null);
			window = new Form();
			window.Controls.Add(frame.Control);
			// Showing the form creates the editor's controls before Reload fills them from the
			// device object; the caller disposes the window through its using block.
			window.Show();
			frame.Reload();
			return frame;
		}

		/// <summary>
		/// Reads a private instance field by name. GetField with these flags does not find private
		/// fields declared in a base class, and a wrong name yields null and a
		/// NullReferenceException.
		/// </summary>
		private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);

		private IDeviceIdentification Install(string stGsd, string stFile = "dev.gsd")
		{
			// Every GSD is written to the test's folder, and the repository imports it from that
			// path into its first source.
			string path = Path.Combine(_dir, stFile);
			File.WriteAllText(path, stGsd);
			IDeviceRepository5 repository = (IDeviceRepository5)ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
			return repository.ImportDevice(path, repository.Sources[0], false);
		}

		[Fact]
		public void GsdImport_InstallsTheSlaveAndItsModules()
		{
			// Imports without WithBus, so the test uninstalls the slave itself in finally.
			IDeviceIdentification slaveId = Install(CompactSlave);
			IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
			try
			{
				IDeviceDescription slave = repository.GetDevice(slaveId);
				// The GSD import gives the slave the description type 33, the same module type as
				// the slave connector looked up elsewhere.
				Assert.Equal(33, slaveId.Type);
				Assert.Equal("Compact IO", slave.DeviceInfo.Name);
				Assert.Equal("Test Vendor", slave.DeviceInfo.Vendor);
				// The installed description keeps a reference to the imported GSD file under this
				// additional file key.
				Assert.EndsWith("dev.gsd", ((IRepositoryFileReference2)slave.DeviceInfo.AdditionalFiles["Common.File.DP.NativeDescription"]).GetFilePath);
				// Modules are found by sharing the slave's ident id and are sorted by name, so the
				// assertion does not depend on repository order.
				string[] modules = repository.GetAllDevices().Cast<IDeviceDescription>()
					.Where(d => d.DeviceIdentification is IModuleIdentification && d.DeviceIdentification.Id == slaveId.Id)
					.Select(d => d.DeviceInfo.Name).OrderBy(n => n).ToArray();
				Assert.Equal(new[] { "8 DI", "8 DO" }, modules);
			}
			finally
			{
				Uninstall(slaveId);
			}
		}

		[Fact]
		public void SlaveEditor_ShowsAndSavesTheSlaveParameters()
		{
			WithBus(new[] { CompactSlave }, (handle, master, slaves) =>
			{
				Form window;
				HostDeviceEditorFrame frame = Open(handle, slaves[0], out window);
				using (window)
				{
					// A slave editor shows exactly these two pages in this order; the diagnosis
					// test reads page 1.
					Assert.Equal(new[] { "DP Parameters", "Diagnosis" }, frame.Pages.Select(p => p.PageName).ToArray());
					Control page = frame.Pages[0].Control;
					Assert.Equal("0x1234", Field<TextBox>(page, "_identNumber").Text);
					NumericUpDown address = Field<NumericUpDown>(page, "_stationAddress");
					// A freshly added slave starts at station address 1; the scan test builds its
					// bus addresses on this value.
					Assert.Equal(1m, address.Value);
					address.Value = 7;
					frame.Save(true);
					// After Save the station address is stored as the text value of parameter
					// 0x00050001 on the slave connector.
					Assert.Equal("7", DpConnector(handle, slaves[0], 33).HostParameterSet.GetParameter(0x00050001).Value);
				}
			});
		}

		[Fact]
		public void GsdImport_ReadsAnIndentedStartKeywordAndAStringContinuedOnTheNextLine()
		{
			// The two leading spaces test the indented #Profibus_DP keyword; in the GSD text a
			// backslash ends "Test " and "Vendor" continues on the next line, and the two are read
			// as "Test Vendor". The ident number 0x1236 gives this file an id of its own.
			IDeviceIdentification id = Install("  " + CompactSlave.Replace("Ident_Number=0x1234", "Ident_Number=0x1236").Replace("Vendor_Name=\"Test Vendor\"", "Vendor_Name=\"Test \\\nVendor\""), "wrapped.gsd");
			try
			{
				Assert.Equal("Test Vendor", Get<IDeviceRepository>().GetDevice(id).DeviceInfo.Vendor);
			}
			finally
			{
				Uninstall(id);
			}
		}

		[Fact]
		public void GsdImport_ReportsWhatGsdCheckFindsInTheGsdMessages()
		{
			IMessageStorage storage = Get<IMessageStorage>();
			// DPV1_Slave=0 together with C1_Read_Write_supp=1 is the combination the GSD check
			// reports, yet the slave is still installed, as the next assertion shows.
			IDeviceIdentification id = Install(CompactSlave.Replace("Ident_Number=0x1234", "Ident_Number=0x4321\nDPV1_Slave=0\nC1_Read_Write_supp=1"), "bad.gsd");
			Assert.NotNull(Get<IDeviceRepository>().GetDevice(id));
			Uninstall(id);
			// The messages are picked by the category's runtime type name, and the expected text
			// must match exactly, including its lower case and trailing space.
			string[] messages = storage.Categories.Where(c => c.GetType().Name == "GsdFileMessageCategory").SelectMany(c => storage.GetMessages(c)).Select(m => m.Text).ToArray();
			Assert.Contains("bad.gsd: dpv1_slave = 0  <--> c1_read_write_supp = 1 ", messages);
		}

		// A parameter block that ends before its data type line, and a second block of a reference already defined: the GSD converter
		// reports each error at its line of the file.
		[Fact]
		public void GsdImport_ReportsABlockEndedEarlyAndADuplicateReferenceAtTheirLines()
		{
			// The block with reference 2 ends right after its header line, and the second block
			// reuses reference 1, which ModularSlave already defines.
			string stGsd = ModularSlave + "ExtUserPrmData=2 \"Broken\"\nEndExtUserPrmData\nExtUserPrmData=1 \"Again\"\nBit(0) 1 0-1\nEndExtUserPrmData\n";
			// Uses the converter directly on a stream instead of the repository, so that its own
			// message list can be read after Import.
			IDeviceDescriptionConverter converter = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverterFactory>(new Guid("{BC118CC4-7273-4ba0-AD4C-07EB2B94F315}")).Create();
			try
			{
				using (MemoryStream stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes(stGsd)))
					Assert.True(converter.Import(stream, "lines.gsd"));
				// The modular slave takes lines 1 to 36; the blocks added end at lines 38 and 41.
				Assert.Equal(new[] { "Line 38", "Line 41" }, ((IDeviceDescriptionConverterMessages)converter).Messages.Select(m => m.Message.Split(':')[0]).ToArray());
			}
			finally
			{
				// CleanUp runs in finally so the converter is released even when an assertion
				// fails.
				converter.CleanUp();
			}
		}

		[Fact]
		public void GsdImport_OfAFileThatEndsInsideAPrmTextBlock_InstallsWhatItRead()
		{
			// The file ends before EndPrmText: the import reports the open block and installs the slave read up to there.
			IDeviceIdentification id = Install(CompactSlave.Replace("0x1234", "0x1235") + "PrmText=1\nText(0)=\"Off\"\n", "open.gsd");
			try
			{
				// The slave's name was read before the open PrmText block, so the description is
				// installed under the ident number 0x1235.
				Assert.Equal("Compact IO", Get<IDeviceRepository>().GetDevice(id).DeviceInfo.Name);
			}
			finally
			{
				Uninstall(id);
			}
		}

		[Fact]
		public void SlaveEditor_ShowsTheUserParametersOfTheGsdSymbolicallyAndSavesAChange()
		{
			WithBus(new[] { ModularSlave }, (handle, master, slaves) =>
			{
				Form window;
				HostDeviceEditorFrame frame = Open(handle, slaves[0], out window);
				using (window)
				{
					Control page = frame.Pages[0].Control;
					// The user parameter tree lives inside the _userParameter control of the DP
					// page and is reached through two private fields.
					PELTELOR.ElreVia.Controls.Controls.ITreeTableModel model = Field<PELTELOR.ElreVia.Controls.Controls.TreeTableView>(Field<Control>(page, "_userParameter"), "_userParameterTree").Model;
					PELTELOR.ElreVia.Controls.Controls.ITreeTableNode enable = model.Sentinel.GetChild(0);
					Assert.Equal("Enable", enable.GetValue(0));
					// Bit(0) has the default 1 with range 0-1 and points to PrmText 1, so the cell
					// shows Text(1), "On".
					Assert.Equal("On", enable.GetValue(1).ToString());

					var choice = (PELTELOR.ElreVia.Controls.Controls.FixedChoiceCellTreeTableViewCellData)enable.GetValue(1);
					// A new cell data with index 0 and the same items selects Text(0), "Off";
					// after Save this clears bit 0 and the user parameter byte is stored as "[0]".
					enable.SetValue(1, new PELTELOR.ElreVia.Controls.Controls.FixedChoiceCellTreeTableViewCellData(0, choice.Items));
					frame.Save(true);
					IDataElement userParameter = DpConnector(handle, slaves[0], 33).HostParameterSet.GetParameter(0x00050000).SubElements["userPrmData"].SubElements["userParameter"];
					Assert.Equal("[0]", userParameter.Value);
				}
			});
		}
	

		// Answers the next modal dialog that shows up with the given action.
		private static void WhenShown(Func<Form, bool> answer)
		{
			// A Windows Forms timer ticks on the UI message loop, which the modal dialog's own
			// loop keeps running, so the answer runs while ShowDialog is waiting.
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				// ToList() copies the open forms first, because answering a dialog can close it
				// while the list is being walked.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
				{
					// The timer stops only after the callback returns true, so dialogs it rejects
					// keep it polling every 50 ms.
					if (answer(form))
					{
						timer.Stop();
						return;
					}
				}
			};
			timer.Start();
		}

		[Fact]
		public void GroupDialog_OfTheSlavePage_PutsTheSlaveIntoTheSelectedGroup()
		{
			WithBus(new[] { CompactSlave }, (handle, master, slaves) =>
			{
				Form window;
				HostDeviceEditorFrame frame = Open(handle, slaves[0], out window);
				using (window)
				{
					// The handler must be set up before the click, because PerformClick blocks
					// until the group dialog is closed.
					WhenShown(form =>
					{
						if (form.GetType().Name != "GroupForm")
							return false;
						// The first group is selected when the dialog opens; the slave is ticked into it, with sync mode.
						PELTELOR.ElreVia.Controls.Controls.ITreeTableModel slaveModel = Field<PELTELOR.ElreVia.Controls.Controls.ITreeTableModel>(form, "slaveModel");
						PELTELOR.ElreVia.Controls.Controls.ITreeTableNode slave = slaveModel.Sentinel.GetChild(0);
						// Column 1 of the row holds the slave name, column 0 the tick for the
						// selected group and column 2 the sync mode tick.
						Assert.Equal("Slave0", slave.GetValue(1).ToString());
						slave.SetValue(0, true);
						slave.SetValue(2, true);
						// Setting DialogResult closes the modal dialog, which lets PerformClick
						// return.
						form.DialogResult = DialogResult.OK;
						return true;
					});
					Field<Button>(frame.Pages[0].Control, "_btGroups").PerformClick();
					IDataElement prmData = DpConnector(handle, slaves[0], 33).HostParameterSet.GetParameter(0x00050000);
					// The selected first group is stored as "1" in the "group" sub-element.
					Assert.Equal("1", prmData.SubElements["group"].Value);
					// Only bit 0x20 of the station status is checked, the bit the sync mode tick
					// sets here.
					Assert.Equal(0x20, int.Parse(prmData.SubElements["stationStatus"].Value) & 0x20);
				}
			});
		}

		[Fact]
		public void MasterEditor_OffersTheGsdBaudratesAndKeepsTheHighestStationAddressAboveItsOwn()
		{
			WithBus(new string[0], (handle, master, slaves) =>
			{
				// The GSD gives the master no bus addresses; the controller's description would.
				IMetaObject mo = Get<IObjectManager>().GetObjectToModify(handle, master);
				((IDeviceObject)mo.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 32).HostParameterSet.GetParameter(0x00050000).SubElements["hsa"].Value = "126";
				// SetObject commits the changed hsa before the editor is opened, so the editor
				// loads 126 from the object.
				Get<IObjectManager>().SetObject(mo, true, null);
				Form window;
				HostDeviceEditorFrame frame = Open(handle, master, out window);
				using (window)
				{
					Assert.Equal(new[] { "DP Parameters" }, frame.Pages.Select(p => p.PageName).ToArray());
					Control page = frame.Pages[0].Control;
					// Two items, one for each of 9.6_supp and 12M_supp in the master GSD.
					Assert.Equal(2, Field<ComboBox>(page, "_baudrate").Items.Count);
					Field<NumericUpDown>(page, "_highestStationAddress").Value = 10;
					// With the highest station address at 10 and the own address at 20, Save
					// stores hsa as 20 too, so hsa is never below fdlAdd.
					Field<NumericUpDown>(page, "_stationAddress").Value = 20;
					frame.Save(true);
					// The master's bus settings are sub-elements of parameter 0x00050000 on its
					// connector of module type 32.
					IDataElement prmSet = DpConnector(handle, master, 32).HostParameterSet.GetParameter(0x00050000);
					Assert.Equal(new[] { "20", "20" }, new[] { prmSet.SubElements["fdlAdd"].Value, prmSet.SubElements["hsa"].Value });
				}
			});
		}

		[Fact]
		public void MasterEditor_ShowsAStoredStationAddressAbove125AsTheHighestAndStillSavesAnEdit()
		{
			WithBus(new string[0], (handle, master, slaves) =>
			{
				// Writes addresses that the editor would not offer, to see how it loads them.
				IMetaObject mo = Get<IObjectManager>().GetObjectToModify(handle, master);
				// The GSD gives the master no bus addresses; here the stored ones are 130 and 126.
				IDataElement prmSet = ((IDeviceObject)mo.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 32).HostParameterSet.GetParameter(0x00050000);
				prmSet.SubElements["fdlAdd"].Value = "130";
				prmSet.SubElements["hsa"].Value = "126";
				Get<IObjectManager>().SetObject(mo, true, null);
				Form window;
				HostDeviceEditorFrame frame = Open(handle, master, out window);
				using (window)
				{
					Control page = frame.Pages[0].Control;
					// The stored 130 is shown as 125, the largest value the station address field
					// takes.
					Assert.Equal(125m, Field<NumericUpDown>(page, "_stationAddress").Value);
					Field<NumericUpDown>(page, "_highestStationAddress").Value = 100;
					frame.Save(true);
					// Editing the highest station address still saves, even though the stored
					// station address lay out of range.
					Assert.Equal("100", DpConnector(handle, master, 32).HostParameterSet.GetParameter(0x00050000).SubElements["hsa"].Value);
				}
			});
		}

		// A modular slave whose module has a user parameter byte and four bytes of F parameters.
		internal const string SafetySlave = Header +
			"Model_Name=\"Safety IO\"\nIdent_Number=0x9ABC\nModular_Station=1\nMax_Module=4\nMax_Input_Len=32\nMax_Output_Len=32\n" +
			"Max_Data_Len=64\nModul_Offset=0\nMax_User_Prm_Data_Len=10\n" +
			"PrmText=1\nText(0)=\"Off\"\nText(1)=\"On\"\nEndPrmText\n" +
			"ExtUserPrmData=1 \"Enable\"\nBit(0) 1 0-1\nPrm_Text_Ref=1\nEndExtUserPrmData\n" +
			"Module=\"F-DI\" 0x51\nExt_Module_Prm_Data_Len=1\nExt_User_Prm_Data_Const(0)=0x00\nExt_User_Prm_Data_Ref(0)=1\n" +
			"F_Ext_Module_Prm_Data_Len=4\nF_Ext_User_Prm_Data_Const(0)=0x01,0x02,0x03,0x04\nF_ParamDescCRC=0x1234\nEndModule\n";

		[Fact]
		public void ModuleEditor_ShowsTheModulesConfigurationAndItsUserAndFParameterPages()
		{
			WithBus(new[] { SafetySlave }, (handle, master, slaves) =>
			{
				// Single() holds because WithBus adds exactly one module under each slave.
				Guid module = Get<IObjectManager>().GetMetaObjectStub(handle, slaves[0]).SubObjectGuids.Single();
				Form window;
				HostDeviceEditorFrame frame = Open(handle, module, out window);
				using (window)
				{
					Assert.Equal(new[] { "DP Parameters", "F-Parameters" }, frame.Pages.Select(p => p.PageName).ToArray());
					Control page = frame.Pages[0].Control;
					// Shows the module's configuration byte as given in the GSD and the data
					// length the editor works out from it.
					Assert.Equal(new[] { "0x51", "4 bytes" }, new[] { Field<TextBox>(page, "_config").Text, Field<TextBox>(page, "_inputLength").Text });
					PELTELOR.ElreVia.Controls.Controls.ITreeTableModel model = Field<PELTELOR.ElreVia.Controls.Controls.TreeTableView>(Field<Control>(page, "_userParameter"), "_userParameterTree").Model;
					Assert.Equal("Enable", model.Sentinel.GetChild(0).GetValue(0));
				}
			});
		}

		// From the program's start (with its window): the controller holds the slave's diagnosis, written as BYTE literals after a login,
		// and the diagnosis page of the slave's editor, opened by the frame while the application runs, shows it.
		[Fact]
		public void DiagnosisPage_ShowsTheSlavesDiagnosisReadFromTheLoggedInController()
		{
			// Ids of their own: the program shares the device repository with the other tests.
			File.WriteAllText(Path.Combine(_dir, "plc.devdesc.xml"), Plc.Replace("DP PLC", "DP PLC 22"));
			// The ident numbers 0x0A22 and 0x2234 keep these descriptions apart from those of the
			// in-process tests, because the program shares the device repository.
			File.WriteAllText(Path.Combine(_dir, "master.gsd"), Master.Replace("0x0A0B", "0x0A22"));
			File.WriteAllText(Path.Combine(_dir, "slave.gsd"), CompactSlave.Replace("0x1234", "0x2234"));
			// The script writes its result, or "error" and the exception, to out.txt; this process
			// reads the file only after the program has exited.
			string stScript = Path.Combine(_dir, "diag.py"), stResult = Path.Combine(_dir, "out.txt");
			File.WriteAllText(stScript, @"import clr
clr.AddReference('Product')
from System import Guid
from System.Reflection import BindingFlags
from PELTELOR.ElreVia.Core.Components import ComponentManager
from PELTELOR.ElreVia.Core import IEngine
from PELTELOR.ElreVia.Core.Objects import IObjectManager
out = open(r'" + stResult + @"', 'w')
try:
    ids = [device_repository.import_device(r'" + _dir + @"/' + f, device_repository.sources[0]) for f in ('plc.devdesc.xml', 'master.gsd', 'slave.gsd')]
    p = projects.create(r'" + _dir + @"/Diag.project', True)
    p.add('PLC', ids[0])
    p.find('PLC')[0].add('DP_Master', ids[1], None)
    p.find('DP_Master', True)[0].add('Slave0', ids[2], None)
    oa = online.create_online_application(p.active_application)
    oa.login(OnlineChangeOption.Never, False)
    for name, value in (('Status1', 'BYTE#2'), ('Status2', 'BYTE#4'), ('Status3', 'BYTE#0'), ('MasterAddress', 'BYTE#1'), ('IdentNumberHigh', 'BYTE#16#12'), ('IdentNumberLow', 'BYTE#16#34'), ('ExtDiagLen', 'BYTE#0')):
        oa.set_prepared_value('Slave0.SlaveDiag.' + name, value)
    oa.write_prepared_values()
    oa.start()
    om = ComponentManager.Singleton.GetSystemInstance[IObjectManager]()
    view = ComponentManager.Singleton.GetSystemInstance[IEngine]().Frame.OpenEditorView(om.GetMetaObjectStub(p.handle, p.find('Slave0', True)[0].guid), Guid.Empty, None)
    view.Reload()
    page = view.Pages[1].Control
    out.write('|'.join(page.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page).Text for n in ('_stationStatusTextBox', '_masterAddressTextBox', '_identNrTextBox')))
except Exception as e:
    out.write('error %s' % e)
out.close()
system.exit(0)
");
			// Runs the program with the script in a separate process and waits for its exit code
			// and error output.
			var run = MT9000Process.Run("--runscript \"" + stScript + "\"");

			// A nonzero exit code fails the test with the process's error output as the message.
			Assert.True(run.exitCode == 0, run.error);
			// The fields show the text the page makes of the Status bytes, the master address 1,
			// and 0x1234 built from IdentNumberHigh 16#12 and IdentNumberLow 16#34.
			Assert.Equal("Slave not ready for data exchange|1|0x1234", File.ReadAllText(stResult));
		}

		[Fact]
		public void DeviceUpdate_TakesTheModulesToTheNewGsdsModulesOfTheSameIndex()
		{
			StartController();
			WithBus(new[] { CompactSlave }, (handle, master, slaves) =>
			{
				// The newer GSD (revision 3) gives its modules reference numbers, which make their ids.
				IDeviceIdentification newer = Install(CompactSlave.Replace("GSD_Revision=1", "GSD_Revision=3").Replace("Software_Release=\"1\"", "Software_Release=\"2\"")
					.Replace("0x10\nEndModule", "0x10\n5\nEndModule").Replace("0x20\nEndModule", "0x20\n6\nEndModule"), "newer.gsd");
				try
				{
					// The slave's only module, added by WithBus.
					Guid module = Get<IObjectManager>().GetMetaObjectStub(handle, slaves[0]).SubObjectGuids.Single();
					// ModuleId "0" marks the module with the first GSD module, "8 DI"; any other
					// value is taken as "8 DO".
					string stIndex = ((IModuleIdentification)DeviceOf(handle, module).DeviceIdentification).ModuleId;
					ICommand update = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}"));
					// Batch arguments are project handle, then type, id and version of the target
					// description, then the guid of the device to update.
					update.ExecuteBatch(handle.ToString(), newer.Type.ToString(), newer.Id, newer.Version, slaves[0].ToString());
					IModuleIdentification updated = (IModuleIdentification)DeviceOf(handle, module).DeviceIdentification;
					// "8 DI" gets reference 5 in the newer GSD, so index 0 becomes "1234_5"; "8
					// DO" gets 6 and becomes "1234_6".
					Assert.Equal((newer.Version, stIndex == "0" ? "1234_5" : "1234_6"), (updated.Version, updated.ModuleId));
				}
				finally
				{
					Uninstall(newer);
				}
			});
		}

		[Fact]
		public void ScanCommand_OfTheMaster_ListsTheStationsOnTheBusAgainstTheSlavesOfTheProject()
		{
			WithBus(new[] { CompactSlave }, (handle, master, slaves) =>
			{
				// The controller's bus holds the project's slave (ident number 16#1234) and a station the project lacks.
				byte address = byte.Parse(DpConnector(handle, slaves[0], 33).HostParameterSet.GetParameter(0x00050001).Value);
				// The scan and the online device belong to the PLC, which is the master's parent.
				Guid plc = Get<IObjectManager>().GetMetaObjectStub(handle, master).ParentObjectGuid;
				var stations = ((PELTELOR.ElreVia.Core.Online.HostOnlineDevice)Get<PELTELOR.ElreVia.Core.Online.IOnlineManager>().GetOnlineDevice(plc)).ProfibusStations;
				// The fake bus maps station addresses to ident numbers: the project's slave at its
				// own address and 0x5678 one above it, which the cast to byte keeps in range while
				// the address is below 255.
				stations[address] = 0x1234;
				stations[(byte)(address + 1)] = 0x5678;
				((ICommandManager2)Get<IEngine>().CommandManager).ExecuteCommand(new Guid("{FE09B175-5F71-413a-B5ED-253520184B64}"), "PLC.Application");
				// The application is fetched so that finally can log it out whatever the scan did.
				var app = (PELTELOR.ElreVia.Core.Online.HostOnlineApplication)Get<PELTELOR.ElreVia.Core.Online.IOnlineManager>().GetApplication(Get<IEngine>().Projects.PrimaryProject.ActiveApplication);
				try
				{
					ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{5c0e3a7d-2b64-4f1e-8d9a-61b7c4e2f083}")).ExecuteBatch(handle.ToString(), master.ToString());
					// The dialog is found by its title, and the using block closes it after the
					// checks.
					using (Form dialog = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Scan Profibus"))
					{
						var view = dialog.Controls.OfType<PELTELOR.ElreVia.Controls.Controls.TreeTableView>().Single();
						// Each row is address, ident number, whether the station is in the
						// project, and the slave's name; a station not in the project has an empty
						// name, which leaves a trailing space after the join.
						Assert.Equal(new[] { address + " 0x1234 In project Slave0", (address + 1) + " 0x5678 Not in project " }, 
							view.Nodes.Select(node => string.Join(" ", Enumerable.Range(0, 4).Select(i => node.ModelNode.GetValue(i)))).ToArray());
					}
				}
				finally
				{
					app.Logout();
				}
			});
		}

		/// <summary>
		/// Static, because xUnit builds a new instance for each test while the controller lives for
		/// the whole process.
		/// </summary>
		private static bool s_bControllerStarted;

		private static void StartController()
		{
			// The controller is a system instance that the program creates and starts once.
			if (!s_bControllerStarted)
			{
				// Asking for the system instance is enough to create and start it.
				Get<PELTELOR.ElreVia.DeviceEditorProfibus.Config.IProfibusConfigController>();
				s_bControllerStarted = true;
			}
		}

		[Fact]
		public void UpdateCatalogue_OfAControllerThatUpdatesOnlyVersions_OffersTheSlavesOtherVersionsOnly()
		{
			StartController();
			// The setting goes into the PLC's description just before its connector, so only this
			// test's PLC updates device versions only.
			string stPlc = Plc.Replace("<Connector", "<TargetSettings><section name='deviceupdate'><setting name='update-only-device-version'><value>TRUE</value></setting></section></TargetSettings><Connector");
			WithBus(new[] { CompactSlave }, (handle, master, slaves) =>
			{
				// Same ident number as the installed slave with a newer software release, so it is
				// another version of the same slave.
				IDeviceIdentification newer = Install(CompactSlave.Replace("Software_Release=\"1\"", "Software_Release=\"2\""), "newer.gsd");
				// Another ident number, a different slave, which must not be offered.
				IDeviceIdentification other = Install(CompactSlave.Replace("Ident_Number=0x1234", "Ident_Number=0x4321"), "other.gsd");
				try
				{
					// The device dialog is opened for the installed slave; disposing it in the
					// using block closes it.
					using (Form dialog = (Form)((IDeviceManager2)Get<IDeviceManager>()).GetCreateDeviceDialog(Get<IObjectManager>().GetObjectToRead(handle, slaves[0]), null))
					{
						IDeviceIdentification[] offered = ((PELTELOR.ElreVia.DeviceObject.HostCreateDeviceDialog)dialog).Devices.Cast<IDeviceDescription>()
							.Select(d => d.DeviceIdentification).Where(id => !(id is IModuleIdentification)).ToArray();
						// Only the two versions of ident number 1234 remain once module
						// descriptions are filtered out; the 4321 slave is not offered.
						Assert.Equal(new[] { "1234 Compact IO", "1234 Compact IO" }, offered.Select(id => id.Id).ToArray());
						Assert.Contains(newer.Version, offered.Select(id => id.Version));
					}
				}
				finally
				{
					Uninstall(newer);
					Uninstall(other);
				}
			}, Master, stPlc);
		}

		[Fact]
		public void BusConfiguration_CompileReportsAStationAddressUsedTwice()
		{
			// The controller is a system instance that the program creates and starts once.
			if (!s_bControllerStarted)
			{
				// Same start-once rule as StartController.
				Get<PELTELOR.ElreVia.DeviceEditorProfibus.Config.IProfibusConfigController>();
				s_bControllerStarted = true;
			}
			// Two slaves, so that giving both the same address makes a conflict.
			WithBus(new[] { CompactSlave, ModularSlave }, (handle, master, slaves) =>
			{
				foreach (Guid slave in slaves)
				{
					IMetaObject mo = Get<IObjectManager>().GetObjectToModify(handle, slave);
					((IDeviceObject)mo.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 33).HostParameterSet.GetParameter(0x00050001).Value = "5";
					// Each change is committed before the compile check, which reads the stored
					// parameters.
					Get<IObjectManager>().SetObject(mo, true, null);
				}
				Guid plc = Get<IObjectManager>().GetMetaObjectStub(handle, master).ParentObjectGuid;
				((PELTELOR.ElreVia.Core.LanguageModel.HostLanguageModelManager)Get<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager>()).RaiseBeforeCompile(plc);
				string[] messages = ((HostDeviceManager)Get<IDeviceManager>()).GetMessages(plc, master).Select(m => m.Text).ToArray();
				// Messages are read for the PLC and master, and only the start of the text is
				// checked since the rest of it is not fixed here.
				Assert.Contains(messages, m => m.StartsWith("Station address 5 is used more than once"));
			});
		}

		[Fact]
		public void DeviceUpdate_ToANewerGsdTakesTheSlaveParameterSetGeneratedFromIt()
		{
			WithBus(new[] { CompactSlave }, (handle, master, slaves) =>
			{
				IDeviceIdentification newer = Install(CompactSlave.Replace("Software_Release=\"1\"", "Software_Release=\"2\""), "newer.gsd");
				try
				{
					IMetaObject mo = Get<IObjectManager>().GetObjectToModify(handle, slaves[0]);
					IDataElement maxDiag = ((IDeviceObject)mo.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 33).HostParameterSet.GetParameter(0x00050002).SubElements["maxDiagDataLen"];
					string stGenerated = maxDiag.Value;
					maxDiag.Value = "99";
					Get<IObjectManager>().SetObject(mo, true, null);
					ICommand update = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}"));
					update.ExecuteBatch(handle.ToString(), newer.Type.ToString(), newer.Id, newer.Version, slaves[0].ToString());
					IConnector slave = DpConnector(handle, slaves[0], 33);
					Assert.Equal(newer.Version, DeviceOf(handle, slaves[0]).DeviceIdentification.Version);
					Assert.Equal(stGenerated, slave.HostParameterSet.GetParameter(0x00050002).SubElements["maxDiagDataLen"].Value);
					Assert.Equal("[18, 52]", slave.HostParameterSet.GetParameter(0x00050000).SubElements["identNumber"].Value);
				}
				finally
				{
					Uninstall(newer);
				}
			});
		}
	

		// A PLC's DP master whose bus configuration is checked online: the user confirms initializing the bus at each download.
		private const string CheckedMaster = "<DeviceDescription><Types/><Strings/><Files/><Device><DeviceIdentification><Type>32</Type><Id>DP Master</Id><Version>1.0</Version>" +
			"</DeviceIdentification><DeviceInfo><Name>DP Master</Name><Vendor>Maker</Vendor><OrderNumber>2</OrderNumber></DeviceInfo>" +
			"<Connector moduleType='32' interface='Common.DP' role='parent' connectorId='1' hostpath='-1'><HostParameterSet>" +
			"<Parameter ParameterId='2147483650' type='std:BOOL'><Attributes/><Default>TRUE</Default><Name>OnlineConfigCheck</Name></Parameter>" +
			"<Parameter ParameterId='2147483651' type='std:BOOL'><Attributes/><Default>FALSE</Default><Name>BuildBus</Name></Parameter>" +
			"</HostParameterSet></Connector></Device></DeviceDescription>";

		[Fact]
		public void BusConfiguration_DownloadAsksToInitializeTheBusAndTellsWhenItsChecksumChanged()
		{
			if (!s_bControllerStarted)
			{
				// Same start-once rule as StartController.
				Get<PELTELOR.ElreVia.DeviceEditorProfibus.Config.IProfibusConfigController>();
				s_bControllerStarted = true;
			}
			// CheckedMaster replaces the GSD master, and its OnlineConfigCheck default of TRUE
			// makes each download ask about initializing the bus.
			WithBus(new[] { CompactSlave, ModularSlave }, (handle, master, slaves) =>
			{
				HostMessageService messages = (HostMessageService)Get<IMessageServiceWithKeys>();
				PELTELOR.ElreVia.Core.Online.HostOnlineManager online = (PELTELOR.ElreVia.Core.Online.HostOnlineManager)Get<PELTELOR.ElreVia.Core.Online.IOnlineManager>();
				Guid plc = Get<IObjectManager>().GetMetaObjectStub(handle, master).ParentObjectGuid;
				Func<string> download = () =>
				{
					// Clearing first means the joined keys belong only to the current download;
					// the queued Yes answers that one prompt.
					messages.Messages.Clear();
					messages.PromptAnswers.Enqueue(PromptResult.Yes);
					online.RaiseAfterApplicationDownload(new PELTELOR.ElreVia.Core.Online.OnlineDownloadEventArgs(plc, PELTELOR.ElreVia.Core.Online.KindOfDownloadCommand.Create));
					return string.Join(",", messages.Messages.Select(m => m.Key).Where(k => k.StartsWith("ConfirmBusInit")));
				};
				Assert.Equal("ConfirmBusInit", download());
				// A second download of the same configuration asks again with the plain key, so
				// the prompt comes at each download.
				Assert.Equal("ConfirmBusInit", download());

				IMetaObject mo = Get<IObjectManager>().GetObjectToModify(handle, slaves[1]);
				((IDeviceObject)mo.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 33).HostParameterSet.GetParameter(0x00050001).Value = "9";
				Get<IObjectManager>().SetObject(mo, true, null);
				// With the second slave moved to address 9 the configuration differs from the last
				// download, and the prompt's key carries the ConfigChanged suffix.
				Assert.Equal("ConfirmBusInit_ConfigChanged", download());
			}, CheckedMaster);
		}
			// A DP master whose driver requires a diagnosis library (by title) and names the slaves' diagnostic function block.
		private const string DiagMaster = "<DeviceDescription><Types/><Strings/><Files/><Device><DeviceIdentification><Type>32</Type><Id>DP Diag Master</Id><Version>1.0</Version>" +
			"</DeviceIdentification><DeviceInfo><Name>DP Master</Name><Vendor>Maker</Vendor><OrderNumber>3</OrderNumber></DeviceInfo>" +
			"<Connector moduleType='32' interface='Common.DP' role='parent' connectorId='1' hostpath='-1'><DriverInfo><RequiredLib libname='{0}' vendor='Maker' version='1.0.0.0' identifier='diag'/></DriverInfo>" +
			"<HostParameterSet><Parameter ParameterId='262144' type='std:STRING'><Attributes/><Default>DPSlaveDiag</Default><Name>DiagFB</Name></Parameter>" +
			"</HostParameterSet></Connector></Device></DeviceDescription>";

		[Fact]
		public void Build_InstantiatesEachSlavesDiagnosticBlockFromTheMastersInstalledLibrary()
		{
			// A unique title keeps this library apart from any installed earlier; the master's
			// RequiredLib names it through string.Format.
			string stTitle = "DiagLib" + Guid.NewGuid().ToString("N");
			IProject library = ((IProjects5)Get<IEngine>().Projects).CreateProject(_dir, stTitle + ".library");
			var info = new PELTELOR.ElreVia.ProjectInfoObject.HostProjectInfoObject();
			info.PutValue("Title", stTitle);
			info.PutValue("Version", "1.0.0.0");
			info.PutValue("Company", "Maker");
			// The library's default namespace PBDiag prefixes the master's DiagFB default, giving
			// the type PBDiag.DPSlaveDiag.
			info.PutValue("DefaultNamespace", "PBDiag");
			Get<IObjectManager>().AddObject(library.Handle, Guid.Empty, Guid.NewGuid(), info, "Project Information", -1);
			library.Save();
			library.Close();
			var libraries = Get<PELTELOR.ElreVia.LibManObject.IManagedLibraryManager>();
			// Installs the saved library file into the first library repository; finally deletes
			// the copy there.
			libraries.InstallLibrary(libraries.GetRepository(0), library.Path, true);
			try
			{
				WithBus(new[] { CompactSlave, ModularSlave }, (handle, master, slaves) =>
				{
					var languageModels = (PELTELOR.ElreVia.Core.LanguageModel.HostLanguageModelManager)Get<PELTELOR.ElreVia.Core.LanguageModel.ILanguageModelManager>();
					Func<PELTELOR.ElreVia.Core.LanguageModel.HostSignature> build = () =>
					{
						((ICommandManager2)Get<IEngine>().CommandManager).ExecuteCommand(new Guid("{A0DA4287-64ED-459e-81F0-98AB3667A58F}"));
						return (PELTELOR.ElreVia.Core.LanguageModel.HostSignature)languageModels.GetCompileContext(Get<IEngine>().Projects.PrimaryProject.ActiveApplication).GetSignature("IoConfig_Globals");
					};
					// Each slave gets one variable named after it, in slave order, typed with the
					// block of the master's library.
					Assert.Equal(new[] { "Slave0:PBDiag.DPSlaveDiag", "Slave1:PBDiag.DPSlaveDiag" }, build().Variables.Select(v => v.Name + ":" + v.Type).ToArray());
					// Without the library in the repository no slave gets an instance.
					File.Delete(libraries.GetFilePath(libraries.FindLibrary(stTitle + ", 1.0.0.0 (Maker)", out _)));
					Assert.Null(build());
				}, string.Format(DiagMaster, stTitle));
			}
			finally
			{
				// The repository's copy is named after the library project's file, so it is
				// removed from the repository folder by that name.
				File.Delete(Path.Combine(((PELTELOR.ElreVia.LibManObject.HostLibraryRepository)libraries.GetRepository(0)).Folder, Path.GetFileName(library.Path)));
			}
		}
	}
}
