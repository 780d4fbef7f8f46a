/*
 * Exercises the PROFINET support of the host program from the outside. Each test writes device
 * descriptions into a private temporary directory and imports them into the shared device
 * repository. WithMaster then builds a project of a PLC, a master and devices through the host's
 * own add-device command, and hands it to a test that drives the build, validation events, editor,
 * TCI export, update and import paths. Most tests call Controller first so the config controller
 * exists before devices are added or a build raises its event. Private state of the controller and
 * editors is read by reflection through Member. The two tests marked "from the program's start"
 * instead write a script, run the program as a separate process and read its results from files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// xUnit creates one instance per test and disposes it afterwards, so every test gets its own
	/// directory for descriptions, projects, scripts and results.
	/// </summary>
	public class ProfinetIOTests : IDisposable
	{
		/// <summary>
		/// A fresh GUID in "N" format (32 hex digits, no dashes) keeps repeated or parallel runs
		/// from sharing a directory.
		/// </summary>
		private readonly string _dir = Path.Combine(Path.GetTempPath(), "pn023_" + Guid.NewGuid().ToString("N"));

		public ProfinetIOTests()
		{
			Directory.CreateDirectory(_dir);
		}

		public void Dispose()
		{
			// The recursive delete removes everything a test wrote; it runs after WithMaster has
			// already closed the project.
			Directory.Delete(_dir, true);
		}

		/// <summary>
		/// A format string whose {0} takes the station name inside single quotes, because a STRING
		/// default is a quoted literal; that is why tests compare values such as "'io'" with the
		/// quotes.
		/// </summary>
		private const string StationName = "<Parameter ParameterId='1879052289' type='std:STRING'><Attributes/><Default>'{0}'</Default><Name>StationName</Name></Parameter>";

		/// <summary>
		/// Slave leaves this parameter out when bPnio2 is false, which gives the update test a
		/// description without it to start from.
		/// </summary>
		private const string ConfigVersion = "<Parameter ParameterId='1879052288' type='std:UDINT'><Attributes/><Default>16#03050900</Default><Name>ConfigVersion</Name></Parameter>";

		/// <summary>
		/// The type and id written here are what Add later passes to the add-device command, so
		/// they must match the installed description exactly; the device's name is taken from the
		/// id.
		/// </summary>
		private static string Device(int nType, string stId, string stConnectors, string stVersion = "1.0") =>
			"<DeviceDescription><Types/><Strings/><Files/><Device><DeviceIdentification><Type>" + nType + "</Type><Id>" + stId + "</Id><Version>" + stVersion + "</Version>" +
			"</DeviceIdentification><DeviceInfo><Name>" + stId + "</Name><Vendor>Maker</Vendor><OrderNumber>1</OrderNumber></DeviceInfo>" + stConnectors + "</Device></DeviceDescription>";

		/// <summary>
		/// Added at the top of the project with an empty parent; it has one parent connector of
		/// module type 4096 and no parameters.
		/// </summary>
		private static readonly string Plc = Device(4096, "PN PLC", "<Connector moduleType='4096' interface='Common.PCI' role='parent' connectorId='0' hostpath='-1'></Connector>");

		// A PNIO2 master (parent connector of module type 80) whose station name is "controller".
		private static readonly string Master = Device(80, "PN Master", "<Connector moduleType='80' interface='Common.PNIO' role='parent' connectorId='1' hostpath='-1'><HostParameterSet>" +
			ConfigVersion + string.Format(StationName, "controller") + "</HostParameterSet></Connector>");

		// A device (child connector of module type 81) with the given station name; a PNIO2 one carries the config version.
		private static string Slave(string stId, string stStation, bool bPnio2 = true, string stVersion = "1.0", string stPorts = "") => Device(81, stId, "<Connector moduleType='81' interface='Common.PNIO' role='child' connectorId='0' hostpath='-1'><HostParameterSet>" +
			(bPnio2 ? ConfigVersion : "") + string.Format(StationName, stStation) + stPorts + "</HostParameterSet></Connector>", stVersion);

		// The peer station and port of port n, and whether the port is switched off.
		private static string Port(int n, string stPeer, int nPeerPort, bool bDisabled = false) =>
			"<Parameter ParameterId='" + (1879052320 + n) + "' type='std:STRING'><Attributes/><Default>'" + stPeer + "'</Default></Parameter>" +
			"<Parameter ParameterId='" + (1879052336 + n) + "' type='std:UINT'><Attributes/><Default>" + nPeerPort + "</Default></Parameter>" +
			"<Parameter ParameterId='" + (1879052352 + n) + "' type='std:BOOL'><Attributes/><Default>" + (bDisabled ? "TRUE" : "FALSE") + "</Default></Parameter>";

		// A device's RT class 3 (IRT) and its reduction ratio.
		private static string Irt(int nRatio) =>
			"<Parameter ParameterId='1879052305' type='std:UINT'><Attributes/><Default>3</Default></Parameter><Parameter ParameterId='1879052303' type='std:UINT'><Attributes/><Default>" + nRatio + "</Default></Parameter>";

		/// <summary>
		/// Goes through a read-only view of the object, so it sees only values stored by SetObject
		/// or by the host itself; Single throws if the device has no child connector of module type
		/// 81, or more than one.
		/// </summary>
		private static IParameter SlaveStationName(int handle, Guid slave) =>
			((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, slave).Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 81).HostParameterSet.GetParameter(1879052289);

		/// <summary>
		/// Every service comes from the component manager's singleton system instances, so all
		/// tests share one repository, object manager, message storage and config controller.
		/// </summary>
		private static T Get<T>() where T : class => ComponentManager.Singleton.GetSystemInstance<T>();

		// The config controller is a system instance the program creates at start (by its system interface) and initializes once.
		private static object Controller() => Get<PELTELOR.ElreVia.ProfinetIO.Config.IConfigController>();

		/// <summary>
		/// Writes the XML under the given file name and imports it into the first repository
		/// source; the returned identification is what Add, CreateModuleIdentification and
		/// RemoveDevice need later.
		/// </summary>
		private IDeviceIdentification Install(string stXml, string stFile)
		{
			string path = Path.Combine(_dir, stFile);
			File.WriteAllText(path, stXml);
			IDeviceRepository5 repository = (IDeviceRepository5)Get<IDeviceRepository>();
			return repository.ImportDevice(path, repository.Sources[0], false);
		}

		// Adds a PLC with a PROFINET master and one device for each description to a new primary project through the host's
		// add-device command, and hands the project, the PLC, the master and the devices to the test.
		private void WithMaster(string[] slaves, Action<int, Guid, Guid, Guid[]> test)
		{
			// The PLC and the master are always ids[0] and ids[1]; the device descriptions follow
			// in the order given, which is also the order of the Guids handed to the test.
			List<IDeviceIdentification> ids = new List<IDeviceIdentification> { Install(Plc, "plc.devdesc.xml"), Install(Master, "master.devdesc.xml") };
			// Each description gets a file name indexed by its position, for example
			// "slave1.devdesc.xml" for the second device, so descriptions of one test never
			// overwrite each other; text starting with "<ISO15745Profile" gets a GSDML-style name
			// instead.
			ids.AddRange(slaves.Select((xml, i) => Install(xml, xml.StartsWith("<ISO15745Profile") ? "GSDML-V2.35-Maker-IO-" + i + ".xml" : "slave" + i + ".devdesc.xml")));
			// Created as the primary project under a random name; the TCI command test later
			// reaches it through Projects.PrimaryProject.
			IProject project = ((IProjects5)Get<IEngine>().Projects).CreateProject(_dir, Path.GetRandomFileName(), ProjectAttributes.Primary);
			try
			{
				// Guid.Empty as the parent places the PLC at the top of the project.
				Guid plc = Add(project.Handle, Guid.Empty, ids[0], "PLC");
				Guid master = Add(project.Handle, plc, ids[1], "PN_Master");
				// Devices are named "Device0", "Device1" and so on; Add finds each one by that
				// name, so the names must be unique in the project.
				Guid[] slaveGuids = ids.Skip(2).Select((id, i) => Add(project.Handle, master, id, "Device" + i)).ToArray();
				// The test runs inside try so the project is closed and the descriptions removed
				// even when an assertion fails.
				test(project.Handle, plc, master, slaveGuids);
			}
			finally
			{
				// The project is closed before the descriptions its devices use are removed from
				// the repository.
				project.Close();
				IDeviceRepository5 repository = (IDeviceRepository5)Get<IDeviceRepository>();
				// Removes every description this helper imported, including the PLC and master, so
				// each test imports them afresh.
				ids.ForEach(id => repository.RemoveDevice(id, repository.Sources[0], false));
			}
		}

		// Adds a device below the parent through the host's add-device command.
		private static Guid Add(int handle, Guid parent, IDeviceIdentification id, string name)
		{
			// The add-device command is created by its class GUID and run in batch form, every
			// argument a string: project handle, parent Guid, "-1", then the device's type, id and
			// version, and the new object's name.
			ICommand add = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"));
			add.ExecuteBatch(handle.ToString(), parent.ToString(), "-1", id.Type.ToString(), id.Id, id.Version, name);
			// The new object is found by its name; Single throws if the command added nothing or
			// the name already existed.
			return Get<IObjectManager>().GetAllObjects(handle, name).Single();
		}

		/// <summary>
		/// Tries an instance field first and then a property, public or not, so names such as
		/// "PNConfigs" or "slaveDevices" may be either; a field holding null also falls through to
		/// the property lookup, and a name that is neither makes GetValue be called on null and
		/// throw.
		/// </summary>
		private static object Member(object owner, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			Type type = owner.GetType();
			return type.GetField(name, flags)?.GetValue(owner) ?? type.GetProperty(name, flags).GetValue(owner);
		}

		// Builds the PLC as the build does: the config controller checks the masters before the compile.
		private static string[] Build(Guid plc, Guid master)
		{
			((HostLanguageModelManager)Get<ILanguageModelManager>()).RaiseBeforeCompile(plc);
			// Reads the messages of the PLC and master pair after RaiseBeforeCompile has let the
			// controller check the masters, so an empty array means the check found nothing.
			return ((HostDeviceManager)Get<IDeviceManager>()).GetMessages(plc, master).Select(m => m.Text).ToArray();
		}

		/// <summary>
		/// After a build the controller holds one configuration per master, keyed by the master's
		/// Guid, with the master's station name, the PNIO2 flag and the devices in the order they
		/// were added.
		/// </summary>
		[Fact]
		public void ConfigController_BuildLoadsTheMasterWithItsTwoDevices()
		{
			// Obtained before the project exists so the controller is present when the devices are
			// added and when the build raises its event.
			object controller = Controller();
			WithMaster(new[] { Slave("PN IO A", "io-a"), Slave("PN IO B", "io-b") }, (handle, plc, master, slaves) =>
			{
				Assert.Empty(Build(plc, master));
				object config = ((IDictionary)Member(controller, "PNConfigs"))[master];
				Assert.Equal("controller", Member(config, "StationName"));
				Assert.True((bool)Member(config, "isPNIO2"));
				IList devices = (IList)Member(config, "slaveDevices");
				// The sequence comparison checks order as well as content, so a device list that
				// came out reordered would fail here.
				Assert.Equal(new[] { "io-a", "io-b" }, devices.Cast<object>().Select(d => (string)Member(d, "StationName")));
				Assert.Equal(slaves, devices.Cast<object>().Select(d => (Guid)Member(d, "guid")));
			});
		}

		[Fact]
		public void ConfigController_NamesAddedDevicesUniquelyAndBuildReportsAStationNameGivenTwice()
		{
			Controller();
			WithMaster(new[] { Slave("PN IO A", "io"), Slave("PN IO B", "io") }, (handle, plc, master, slaves) =>
			{
				// Both descriptions default to "io"; adding the second makes the host rename it to
				// "io-1", so the first build finds no duplicate.
				Assert.Equal(new[] { "'io'", "'io-1'" }, slaves.Select(slave => SlaveStationName(handle, slave).Value));
				Assert.Empty(Build(plc, master));
				// GetObjectToModify hands out an editable object; the new value takes effect only
				// after SetObject, and the read-back confirms the host stored "'io'" as given.
				IMetaObject mo = Get<IObjectManager>().GetObjectToModify(handle, slaves[1]);
				((IDeviceObject)mo.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 81).HostParameterSet.GetParameter(1879052289).Value = "'io'";
				Get<IObjectManager>().SetObject(mo, true, null);
				Assert.Equal("'io'", SlaveStationName(handle, slaves[1]).Value);
				// With both devices now named "io", the build reports exactly one error for the
				// pair.
				Assert.Equal(new[] { "Error duplicate station name" }, Build(plc, master));
			});
		}

		// The host tells the config controller when a new project has finished loading and when a task configuration changes:
		// each time it validates the masters into the PROFINET messages.
		[Fact]
		public void ConfigController_ValidatesWhenTheProjectHasLoadedAndWhenItsTaskConfigurationChanges()
		{
			Controller();
			WithMaster(new[] { Slave("PN IO A", "io-a"), Slave("PN IO B", "io-b") }, (handle, plc, master, slaves) =>
			{
				// The duplicate is created without a build, so any message seen below can only
				// come from the load and task configuration events.
				IMetaObject mo = Get<IObjectManager>().GetObjectToModify(handle, slaves[1]);
				((IDeviceObject)mo.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 81).HostParameterSet.GetParameter(1879052289).Value = "'io-a'";
				Get<IObjectManager>().SetObject(mo, true, null);
				IMessageStorage storage = Get<IMessageStorage>();
				// The category is the private static Instance field of an internal type looked up
				// by name in the assembly of HostDeviceManager; if either name changes, this
				// lookup fails at run time.
				IMessageCategory category = (IMessageCategory)typeof(HostDeviceManager).Assembly.GetType("PELTELOR.ElreVia.ProfinetIO.Config.ProfinetMessageCategory")
					.GetField("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
				try
				{
					// Cleared first so messages left in the shared storage by earlier tests are
					// not counted.
					storage.ClearMessages(category);
					((IObjectManager6)Get<IObjectManager>()).FinishLoadProject(handle);
					Assert.Equal(new[] { "Error duplicate station name" }, storage.GetMessages(category).Select(m => m.Text));
					storage.ClearMessages(category);
					// Adding an application alone must not validate, so the storage stays empty at
					// this point.
					Guid application = Get<IObjectManager>().AddObject(handle, plc, Guid.NewGuid(), new PELTELOR.ElreVia.ApplicationObject.HostApplicationObject(), "Application", -1);
					Assert.Empty(storage.GetMessages(category));
					// Adding the task configuration under the application is the change that makes
					// the controller validate again and report the duplicate.
					Get<IObjectManager>().AddObject(handle, application, Guid.NewGuid(), new PELTELOR.ElreVia.TaskConfig.HostTaskConfigObject(), "Task Configuration", -1);
					Assert.Equal(new[] { "Error duplicate station name" }, storage.GetMessages(category).Select(m => m.Text));
				}
				finally
				{
					// Cleared afterwards too, since later tests share the same storage.
					storage.ClearMessages(category);
				}
			});
		}

		[Fact]
		public void TciExport_WritesTheToolParameterFileOfTheSelectedDevice()
		{
			Controller();
			WithMaster(new[] { Slave("PN IO A", "io-a"), Slave("PN IO B", "io-b") }, (handle, plc, master, slaves) =>
			{
				// The build comes first so the controller holds the master's configuration when
				// the export runs.
				Build(plc, master);
				string tpf = Path.Combine(_dir, "TPF.xml");
				// The export is a non-public static method reached by reflection; it takes the
				// project handle, the device's Guid, the target path, the string "1" and a new
				// program interface, and the test expects it to return true.
				MethodInfo createTpf = typeof(HostDeviceManager).Assembly.GetType("PELTELOR.ElreVia.ProfinetIO.TCI.TciTPfExport").GetMethod("CreateTpf", BindingFlags.Static | BindingFlags.NonPublic);
				Assert.True((bool)createTpf.Invoke(null, new object[] { handle, slaves[1], tpf, "1", new PELTELOR.ElreVia.ProfinetIO.Tci.Pid.ProgramInterface() }));
				string text = File.ReadAllText(tpf);
				// The file must describe only the selected device: its station name "io-b" and its
				// Guid appear, while the other device's "io-a" does not.
				Assert.Contains("io-b", text);
				Assert.DoesNotContain("io-a", text);
				Assert.Contains(slaves[1].ToString(), text);
			});
		}

		[Fact]
		public void ConfigController_UpdateToAPnio2DescriptionKeepsTheDevicesStationName()
		{
			Controller();
			// With bPnio2 false the device's description has no config version, so the update
			// below takes it from non-PNIO2 to PNIO2.
			WithMaster(new[] { Slave("PN IO", "io-default", false) }, (handle, plc, master, slaves) =>
			{
				// The PNIO2 description plugs with a new child connector, so the host keeps none of the old connector's values.
				IDeviceIdentification pnio2 = Install(Slave("PN IO", "io-default", true, "2.0").Replace("connectorId='0'", "connectorId='1'"), "pnio2.devdesc.xml");
				try
				{
					// The name is changed away from the default "'io-default'" first, so finding
					// "'io-mine'" afterwards shows the value was carried over and not taken from
					// the new description.
					IMetaObject mo = Get<IObjectManager>().GetObjectToModify(handle, slaves[0]);
					((IDeviceObject)mo.Object).Connectors.Cast<IConnector>().Single(c => c.ModuleType == 81).HostParameterSet.GetParameter(1879052289).Value = "'io-mine'";
					Get<IObjectManager>().SetObject(mo, true, null);
					// The update command takes the project handle, the new description's type, id
					// and version, and the Guid of the device to update.
					ICommand update = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}"));
					update.ExecuteBatch(handle.ToString(), pnio2.Type.ToString(), pnio2.Id, pnio2.Version, slaves[0].ToString());
					// The version check confirms the update actually switched the device to the
					// 2.0 description.
					Assert.Equal("2.0", ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, slaves[0]).Object).DeviceIdentification.Version);
					Assert.Equal("'io-mine'", SlaveStationName(handle, slaves[0]).Value);
				}
				finally
				{
					// The PNIO2 description was imported outside WithMaster's list, so it is
					// removed here, while the project is still open.
					IDeviceRepository5 repository = (IDeviceRepository5)Get<IDeviceRepository>();
					repository.RemoveDevice(pnio2, repository.Sources[0], false);
				}
			});
		}

		[Fact]
		public void Validation_BuildWarnsOfAPeerThatPointsElsewhereAndReportsADeviceWithAllPortsOff()
		{
			Controller();
			// Port(n, ...) writes three parameters whose IDs are three bases plus n, so port 2
			// uses 1879052322, 1879052338 and 1879052354; io-a's port 1 names io-b's port 2, but
			// io-b's port 2 names io-a's port 2 and not port 1.
			string a = Slave("PN IO A", "io-a", stPorts: Port(1, "io-b", 2) + Port(2, "io-c", 1));
			// io-b's port 1 has an empty peer and port 0 and draws no message of its own.
			string b = Slave("PN IO B", "io-b", stPorts: Port(1, "", 0) + Port(2, "io-a", 2));
			string c = Slave("PN IO C", "io-c", stPorts: Port(1, "io-a", 2, true));
			// The messages are sorted with the default comparer, so the order in which the
			// controller reports them does not matter.
			WithMaster(new[] { a, b, c }, (handle, plc, master, slaves) =>
			{
				// io-a port 1 and io-b port 2 name each other's wrong port; io-a port 2 and io-c port 1 agree, but io-c's only port is off.
				Assert.Equal(new[] { "All ports are deactivated ! At least one port must remain active!", "Peer-Config of port-001 inconsistent: 'io-b.port-002' references different peer",
					"Peer-Config of port-002 inconsistent: 'io-a.port-002' references different peer" },
					Build(plc, master).OrderBy(m => m));
			});
		}

		[Fact]
		public void ConfigController_GivesPluggedModulesTheSlotOfTheirPosition()
		{
			Controller();
			// The slot parameter defaults to 0 in the description; the test expects the host to
			// overwrite it on adding.
			const string SlotNumber = "<Parameter ParameterId='1879052291' type='std:UINT'><Attributes/><Default>0</Default><Name>Slot</Name></Parameter>";
			// The extra parent connector of module type 82 has hostpath 0, which ties it to the
			// device's own child connector with connectorId 0; that is where modules of type 82
			// plug.
			string device = Slave("PN IO M", "io-m").Replace("</Connector>", "</Connector><Connector moduleType='82' interface='Common.PNIOModule' role='parent' connectorId='2' hostpath='0'></Connector>");
			string module = Device(82, "PN Module", "<Connector moduleType='82' interface='Common.PNIOModule' role='child' connectorId='0' hostpath='-1'><HostParameterSet>" + SlotNumber + "</HostParameterSet></Connector>");
			WithMaster(new[] { device }, (handle, plc, master, slaves) =>
			{
				// The module description is imported inside the test, while the project is open,
				// and removed in the finally below.
				IDeviceIdentification moduleId = Install(module, "module.devdesc.xml");
				try
				{
					Guid[] modules = { Add(handle, slaves[0], moduleId, "Module0"), Add(handle, slaves[0], moduleId, "Module1") };
					// Two modules added one after the other get slots 1 and 2, their positions
					// below the device, in place of the default 0.
					Assert.Equal(new[] { "1", "2" }, modules.Select(m => ((IDeviceObject)Get<IObjectManager>().GetObjectToRead(handle, m).Object).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(1879052291).Value));
				}
				finally
				{
					IDeviceRepository5 repository = (IDeviceRepository5)Get<IDeviceRepository>();
					repository.RemoveDevice(moduleId, repository.Sources[0], false);
				}
			});
		}

		[Fact]
		public void TopologyPage_ShowsEachStationWithThePeersOfItsPorts()
		{
			Controller();
			// io-a's port 1 names io-b's port 2; io-b's port 1 is left empty and its port 2 names
			// io-a's port 1.
			WithMaster(new[] { Slave("PN IO A", "io-a", stPorts: Port(1, "io-b", 2)), Slave("PN IO B", "io-b", stPorts: Port(1, "", 0) + Port(2, "io-a", 1)) }, (handle, plc, master, slaves) =>
			{
				// The master's editor, opened in the frame window as a double click in the project does.
				HostEngine engine = (HostEngine)Get<IEngine>();
				// OpenEditorView needs a frame, so one is set here and reset to null in the
				// finally so later tests do not see it.
				engine.Frame = new PELTELOR.ElreVia.Core.Views.HostFrame();
				IEditorPage page = null;
				try
				{
					// Opens the master's editor from its meta object stub, and the result is cast
					// to the host's device editor frame, which lists the pages.
					HostDeviceEditorFrame frame = (HostDeviceEditorFrame)engine.Frame.OpenEditorView(Get<IObjectManager>().GetMetaObjectStub(handle, master), Guid.Empty, null);
					page = frame.Pages.Single(p => p.PageName == "Topology");
					// The page control's non-public "Model" member is the tree model; its sentinel
					// is the hidden root whose children are the station rows.
					ITreeTableNode sentinel = ((DefaultTreeTableModel)Member(page.Control, "Model")).Sentinel;
					// Three rows: the master followed by the two devices, in that order.
					Assert.Equal(3, sentinel.ChildCount);
					// For row i, joins columns 1 and 2 of each port child with a dot, so an empty
					// peer with no port reads ".", as io-b's first port shows.
					Func<int, string[]> ports = i => Enumerable.Range(0, sentinel.GetChild(i).ChildCount).Select(j => sentinel.GetChild(i).GetChild(j).GetValue(1) + "." + sentinel.GetChild(i).GetChild(j).GetValue(2)).ToArray();
					// The master's row has no ports, io-a's row has its one port, and io-b's row
					// shows both, the empty first and then the port pointing back at io-a.
					Assert.Equal(new[] { new string[0], new[] { "io-b.port-002" }, new[] { ".", "io-a.port-001" } }, new[] { ports(0), ports(1), ports(2) });
				}
				finally
				{
					// Closing the editor disposes its page.
					page?.Control.Dispose();
					engine.Frame = null;
				}
			});
		}

		[Fact]
		public void TciCommand_OffersToRegisterItsComServerAndReportsThatRegAsmIsMissing()
		{
			Controller();
			WithMaster(new[] { Slave("PN IO A", "io-a") }, (handle, plc, master, slaves) =>
			{
				// The message service records each message shown and answers prompts from a queue;
				// the queued Yes accepts the offer to register.
				HostMessageService messages = (HostMessageService)Get<IMessageServiceWithKeys>();
				messages.Messages.Clear();
				messages.PromptAnswers.Enqueue(PromptResult.Yes);
				ICommand command = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{A72F722E-5B29-4449-A6EA-D6280C2A2ED4}"));
				command.ExecuteBatch(handle.ToString(), slaves[0].ToString());
				string nl = Environment.NewLine;
				// The first message joins the not-registered text and the prompt with a blank
				// line; the second reports the failed registration with its reason on the next
				// line.
				Assert.Equal(new[] { "Tci not registered" + nl + nl + "Tci register now prompt", "Tci registering failed" + nl + "Tci registering failed regasm not found" },
					messages.Messages.Select(m => m.Value));
			});
		}

		// With the COM server registered but no device tool registered for the selected device, the command offers no arguments
		// and runs without asking or reporting anything.
		[Fact]
		public void TciCommand_WithNoDeviceToolRegisteredDoesNothing()
		{
			Controller();
			WithMaster(new[] { Slave("PN IO A", "io-a") }, (handle, plc, master, slaves) =>
			{
				HostMessageService messages = (HostMessageService)Get<IMessageServiceWithKeys>();
				messages.Messages.Clear();
				((HostProject)Get<IEngine>().Projects.PrimaryProject).SelectedSVNodes = new ISVNode[] { new HostSVNode((HostObjectManager)Get<IObjectManager>(), handle, slaves[0]) };
				// The default value of this class key is what marks the COM server as registered
				// for the command.
				using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("ELREVIA.ComTciSupport"))
					key.SetValue(string.Empty, "TCISupportCOMServer.ComServer");
				try
				{
					ICommand command = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{A72F722E-5B29-4449-A6EA-D6280C2A2ED4}"));
					// With no device tool registered for the selected device, the command offers
					// no batch arguments.
					Assert.Empty(((IStandardCommand)command).CreateBatchArguments());
					command.ExecuteBatch(handle.ToString(), slaves[0].ToString());
					Assert.Empty(messages.Messages);
				}
				finally
				{
					// Removing the key keeps the later prompt test seeing an unregistered server.
					Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("ELREVIA.ComTciSupport");
				}
			});
		}

		[Fact]
		public void IrtValidation_BuildReportsAnIrtDeviceLinkedToNoMasterAndItsReductionRatio()
		{
			Controller();
			// Irt writes the RT class 3 and a reduction ratio; 32 is above the limit of 16 the
			// first message names.
			WithMaster(new[] { Slave("PN IO A", "io-a", stPorts: Irt(32)) }, (handle, plc, master, slaves) =>
			{
				// With no root linked to the master, the master and the device are both reported as outside the IRT domain.
				Assert.Equal(new[] { "IRT-Config: Reduction Ratio > 16 not allowed", "IRT-Planning: IRT planning is not available", "IRT-Topology: No IRT-device linked to master !",
					"IRT-Topology: device not linked to IRT domain", "IRT-Topology: device not linked to IRT domain" },
					Build(plc, master).OrderBy(m => m, StringComparer.Ordinal));
			});
		}

		[Fact]
		public void IrtValidation_BuildChecksTheDevicesLinkedBehindTheRootDevice()
		{
			Controller();
			// io-a's port 1 names "controller", the master's station name, which makes io-a the
			// root; its port 2 and io-b's port 1 name each other.
			string a = Slave("PN IO A", "io-a", stPorts: Irt(1) + Port(1, "controller", 1) + Port(2, "io-b", 1));
			string b = Slave("PN IO B", "io-b", stPorts: Irt(32) + Port(1, "io-a", 2));
			WithMaster(new[] { a, b }, (handle, plc, master, slaves) =>
			{
				// io-a is the root (its port 1 leads to the master) and io-b is linked behind it: io-b's ports and reduction ratio are checked too.
				Assert.Equal(new[] { "IRT-Config: Reduction Ratio > 16 not allowed", "IRT-Config: no Cable Delay defined for port-001", "IRT-Config: no Cable Delay defined for port-001",
					"IRT-Config: no Cable Delay defined for port-002", "IRT-Planning: IRT planning is not available" }, Build(plc, master).OrderBy(m => m, StringComparer.Ordinal));
			});
		}

		// A GSDML file: a device access point (slot 0) taking module M1, which holds an 8-bit input submodule; the module list holds stModule.
		private static string Gsdml(string stModule) =>
			"<ISO15745Profile xmlns='http://www.profibus.com/GSDML/2003/11/DeviceProfile'><ProfileBody><DeviceIdentity VendorID='0x002A' DeviceID='0x0101'>" +
			"<VendorName Value='Maker'/></DeviceIdentity><DeviceFunction><Family MainFamily='I/O' ProductFamily='Compact IO'/></DeviceFunction><ApplicationProcess>" +
			"<DeviceAccessPointList><DeviceAccessPointItem ID='DAP1' PhysicalSlots='0..1' ModuleIdentNumber='0x00000001' FixedInSlots='0' PhysicalSubslots='1'>" +
			"<ModuleInfo><Name TextId='T_DAP'/><InfoText TextId='T_DAP'/></ModuleInfo><UseableModules><ModuleItemRef ModuleItemTarget='M1' AllowedInSlots='1'/></UseableModules>" +
			"</DeviceAccessPointItem></DeviceAccessPointList><ModuleList><ModuleItem ID='" + stModule + "' ModuleIdentNumber='0x00000010'><ModuleInfo><Name TextId='T_M1'/>" +
			"<InfoText TextId='T_M1'/><OrderNumber Value='DI-8'/></ModuleInfo><VirtualSubmoduleList><VirtualSubmoduleItem ID='S1' SubmoduleIdentNumber='0x0001'>" +
			"<IOData><Input><DataItem DataType='Unsigned8' TextId='T_IN'/></Input></IOData><ModuleInfo><Name TextId='T_M1'/></ModuleInfo></VirtualSubmoduleItem>" +
			"</VirtualSubmoduleList></ModuleItem></ModuleList><ExternalTextList><PrimaryLanguage><Text TextId='T_DAP' Value='Compact IO'/><Text TextId='T_M1' Value='8 DI'/>" +
			"<Text TextId='T_IN' Value='Inputs'/></PrimaryLanguage></ExternalTextList></ApplicationProcess></ProfileBody></ISO15745Profile>";

		// The repository hands a GSDML file to 023's converter: the device access point and its module are installed, the module with
		// its submodule's input; a file whose access point takes a module the module list lacks is refused.
		[Fact]
		public void GsdmlImport_InstallsTheDeviceAccessPointWithItsModuleAndRefusesAMissingModule()
		{
			IDeviceRepository5 repository = (IDeviceRepository5)Get<IDeviceRepository>();
			// The GSDML-style file name routes the file to the GSDML import.
			IDeviceIdentification dap = Install(Gsdml("M1"), "GSDML-V2.35-Maker-IO-20240101.xml");
			// The module's identification is built from the access point's type, id and version
			// plus the module's ID "M1".
			IModuleIdentification moduleId = repository.CreateModuleIdentification(dap.Type, dap.Id, dap.Version, "M1");
			try
			{
				IConnector[] connectors = repository.GetDevice(dap).Connectors.Cast<IConnector>().ToArray();
				// The child connector of module type 81 is what lets the imported access point
				// plug below a master.
				Assert.Contains(connectors, c => c.ModuleType == 81 && c.ConnectorRole == ConnectorRole.Child);
				// The additional interface joins the vendor and device IDs with the module ID, so
				// VendorID 0x002A, DeviceID 0x0101 and M1 give "Profinet.002A_0101.M1".
				Assert.Contains(connectors, c => c.ModuleType == 82 && ((IConnector7)c).AdditionalInterfaces.Contains("Profinet.002A_0101.M1"));
				IDeviceDescription module = repository.GetDevice(moduleId);
				Assert.Equal("8 DI", module.DeviceInfo.Name);
				IConnector moduleConnector = module.Connectors.Cast<IConnector>().Single(c => c.ModuleType == 82);
				Assert.Equal("Profinet.002A_0101.M1", moduleConnector.Interface);
				// The module's connector must carry the parameter with ID 0x4000 + 0x1000, that is
				// 0x5000, the ID the test checks for the submodule's input.
				Assert.NotNull(moduleConnector.HostParameterSet.GetParameter(0x4000 + 0x1000));
			}
			finally
			{
				// The module is removed before the access point it was derived from.
				repository.RemoveDevice(moduleId, repository.Sources[0], false);
				repository.RemoveDevice(dap, repository.Sources[0], false);
			}
			// The access point still refers to M1 while the module list holds only M2, so the
			// import throws and the message names the missing module.
			Exception refused = Assert.Throws<InvalidOperationException>(() => Install(Gsdml("M2"), "GSDML-V2.35-Maker-Bad-20240101.xml"));
			Assert.Contains("The module M1 is not in the module list.", refused.Message);
		}

		// From the program's start: the modules of a device imported from a GSDML file, one added below the device's explicit "Modules"
		// connector and one below the device, get the slots of their positions after the connector (the access point's own slot 0 is none);
		// the submodules below the explicit "Submodules" connectors of the access point and of a module get the subslots of their positions
		// among the submodules (physical subslots 1.., raised by one as the import writes them), whatever connectors and modules precede them.
		[Fact]
		public void ConfigController_FromTheProgramsStart_GivesGsdmlModulesTheSlotsOfTheirPositions()
		{
			string result = Path.Combine(_dir, "slots.txt"), script = Path.Combine(_dir, "slots.py");
			File.WriteAllText(Path.Combine(_dir, "plc.devdesc.xml"), Plc);
			File.WriteAllText(Path.Combine(_dir, "master.devdesc.xml"), Master);
			// The edits widen the file: physical slots 0..2 with M1 allowed in 1..2, access point
			// subslots 1..3 and module subslots 1..2, and submodule SM1 allowed in subslots 1..3
			// of the access point and 1..2 of the module.
			File.WriteAllText(Path.Combine(_dir, "GSDML-V2.35-Maker-IO-20240101.xml"), Gsdml("M1").Replace("'0..1'", "'0..2'").Replace("AllowedInSlots='1'", "AllowedInSlots='1..2'").Replace("PhysicalSubslots='1'", "PhysicalSubslots='1..3'")
				.Replace("ModuleIdentNumber='0x00000010'", "ModuleIdentNumber='0x00000010' PhysicalSubslots='1..2'")
				.Replace("<VirtualSubmoduleList>", "<UseableSubmodules><SubmoduleItemRef SubmoduleItemTarget='SM1' AllowedInSubslots='1..2'/></UseableSubmodules><VirtualSubmoduleList>")
				.Replace("</UseableModules>", "</UseableModules><UseableSubmodules><SubmoduleItemRef SubmoduleItemTarget='SM1' AllowedInSubslots='1..3'/></UseableSubmodules>")
				.Replace("</ModuleList>", "</ModuleList><SubmoduleList><SubmoduleItem ID='SM1' SubmoduleIdentNumber='0x0002'><IOData><Input><DataItem DataType='Unsigned8' TextId='T_IN'/></Input></IOData><ModuleInfo><Name TextId='T_M1'/></ModuleInfo></SubmoduleItem></SubmoduleList>"));
			// The script imports the files, builds the project, adds DI8a below the explicit
			// "Modules" connector, S1 and S2 below the access point's "Submodules", S3 below
			// DI8a's, and DI8b below the device; for names starting with "S" the read ID is one
			// higher, since the boolean adds 1.
			File.WriteAllText(script,
				"for f in ('plc.devdesc.xml', 'master.devdesc.xml'): device_repository.import_device(r'" + _dir + "/' + f, device_repository.sources[0])\n" +
				"dap = device_repository.import_device(r'" + _dir + "/GSDML-V2.35-Maker-IO-20240101.xml', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(_dir, "Slots.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, 'PN PLC', '1.0'))\n" +
				"p.find('PLC')[0].add('PN_Master', DeviceID(80, 'PN Master', '1.0'), None)\n" +
				"p.find('PN_Master', True)[0].add('IO', DeviceID(dap.type, dap.id, dap.version), None)\n" +
				"p.find('Modules', True)[0].add('DI8a', DeviceID(dap.type, dap.id, dap.version), 'M1')\n" +
				"for s in ('S1', 'S2'): p.find('IO', True)[0].find('Submodules')[0].add(s, DeviceID(dap.type, dap.id, dap.version), 'SM1')\n" +
				"p.find('DI8a', True)[0].find('Submodules')[0].add('S3', DeviceID(dap.type, dap.id, dap.version), 'SM1')\n" +
				"p.find('IO', True)[0].add('DI8b', DeviceID(dap.type, dap.id, dap.version), 'M1')\n" +
				"with open(r'" + result + "', 'w') as f: f.write(' '.join(str(p.find(m, True)[0].connectors[0].host_parameters.by_id(1879052291 + (m[0] == 'S')).value) for m in ('DI8a', 'DI8b', 'S1', 'S2', 'S3')))\n");
			// Runs the program without its UI and with the script; its output and error are used
			// only as the assertion message.
			var run = MT9000Process.Run("--noui --runscript \"" + script + "\"");
			Assert.True(File.Exists(result), run.output + run.error);
			// The trace gives DI8a slot 1 and DI8b slot 2; S1 and S2, first and second on the
			// access point, get subslots 2 and 3; S3, first on DI8a, gets 2.
			Assert.Equal("1 2 2 3 2", File.ReadAllText(result));
		}

		// From the program's start: a device imported from a GSDML file, with module M1 added below it; the TCI command finds the device tool
		// registered for the file's vendor and device ID and starts it with the tool parameter file, which carries both IDs and the module
		// (plugged by an additional interface of the device's module connector) in its slot. (Mono's registry gives key names in lower case, so the IDs
		// hold no hex letters.)
		[Fact]
		public void TciCommand_FromTheProgramsStart_StartsTheToolRegisteredForTheGsdmlDeviceWithItsParameterFile()
		{
			// A 64-bit process uses the WOW6432Node path, so the keys land where the command reads
			// them.
			string tci = (Environment.Is64BitProcess ? @"SOFTWARE\WOW6432Node\" : @"SOFTWARE\") + "PROFIBUS International";
			string tool = Path.Combine(_dir, "tool.sh"), pid = Path.Combine(_dir, "tool.pid"), seen = Path.Combine(_dir, "seen.xml"), script = Path.Combine(_dir, "tci.py");
			// The tool only copies its first argument, the parameter file, to seen.xml, which lets
			// the test inspect what the command passed.
			File.WriteAllText(tool, "#!/bin/sh\ncp \"$1\" '" + seen + "'\n");
			// The script must be executable for the command to start it.
			System.Diagnostics.Process.Start("chmod", "+x " + tool).WaitForExit();
			File.WriteAllText(pid, "<ProgramInterface xmlns='http://www.profibus.com/TCI/2006/03/PID'/>");
			// Registers a device tool for vendor 0x0042 and device 0x0101 under version V1.
			Microsoft.Win32.Registry.LocalMachine.CreateSubKey(tci + @"\TCI\PN-Devices\0x0042-0x0101\V1").Close();
			// The tool's entry gives the program to start and the program interface file.
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(tci + @"\TCI\Tools\V1"))
			{
				key.SetValue("AppPath", tool);
				key.SetValue("PID-File", pid);
			}
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey("ELREVIA.ComTciSupport"))
				key.SetValue(string.Empty, "TCISupportCOMServer.ComServer");
			File.WriteAllText(Path.Combine(_dir, "plc.devdesc.xml"), Plc);
			File.WriteAllText(Path.Combine(_dir, "master.devdesc.xml"), Master);
			// The vendor ID is changed so it matches the key registered above.
			File.WriteAllText(Path.Combine(_dir, "GSDML-V2.35-Maker-IO-20240101.xml"), Gsdml("M1").Replace("0x002A", "0x0042"));
			// The script builds the project before running the TCI command on the IO device.
			File.WriteAllText(script,
				"for f in ('plc.devdesc.xml', 'master.devdesc.xml'): device_repository.import_device(r'" + _dir + "/' + f, device_repository.sources[0])\n" +
				"dap = device_repository.import_device(r'" + _dir + "/GSDML-V2.35-Maker-IO-20240101.xml', device_repository.sources[0])\n" +
				"p = projects.create(r'" + Path.Combine(_dir, "Tci.project") + "', True)\n" +
				"p.add('PLC', DeviceID(4096, 'PN PLC', '1.0'))\n" +
				"p.find('PLC')[0].add('PN_Master', DeviceID(80, 'PN Master', '1.0'), None)\n" +
				"p.find('PN_Master', True)[0].add('IO', DeviceID(dap.type, dap.id, dap.version), None)\n" +
				"p.find('IO', True)[0].add('DI8', DeviceID(dap.type, dap.id, dap.version), 'M1')\n" +
				"system.commands['build'].execute()\n" +
				"system.commands['TCIEntryPoint0', 'command'].execute(str(p.handle), str(p.find('IO', True)[0].guid))\n");
			try
			{
				var run = MT9000Process.Run("--noui --runscript \"" + script + "\"");
				Assert.True(File.Exists(seen), run.output + run.error);
				string text = File.ReadAllText(seen);
				Assert.Contains("Name=\"VendorID\" Value=\"0x0042\"", text);
				Assert.Contains("Name=\"IdentNumber\" Value=\"0x0101\"", text);
				Assert.Contains("Name=\"DI8\"", text);
				// The parameter file must carry both IDs and the module DI8 in slot 1, its
				// position after the access point.
				Assert.Contains("Name=\"Slot\" Value=\"1\"", text);
			}
			finally
			{
				// Deletes the whole tree created above, including the device and tool keys, so no
				// registration is left behind for other tests.
				Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(tci);
				Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree("ELREVIA.ComTciSupport");
			}
		}
	}
}
