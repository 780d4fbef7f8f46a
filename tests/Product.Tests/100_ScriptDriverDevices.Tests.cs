/*
 * Exercises the script engine's device functions end to end. Each test creates a script executor
 * inside ScriptHost.Run, loads the drivers, hands it file paths or objects under script names,
 * runs a Python source, and reads the results back from the executor's script scope. The device
 * repository and the object manager are process-wide instances shared with the scripts. For that
 * reason every test removes what it imported or added in a finally block, whether or not its
 * assertions pass. Together the tests cover importing, finding and removing device descriptions,
 * the device script functions over the object manager, adding a described device to a project, and
 * converting an EDS file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// Tests in the same xUnit collection run one after another, so these never touch the shared
	/// engine and repository at the same time as the other script engine tests.
	/// </summary>
	[Collection("ScriptEngine")]
	public class ScriptDriverDevicesTests
	{
		/// <summary>
		/// Writes a minimal device description through ScriptHost.WriteFile and returns the path it
		/// gives back. The file name joins name and version, for example Cpu1.0.devdesc.xml, so two
		/// versions of one device land in separate files. The values are concatenated into the XML
		/// as they are, so they must hold no markup characters.
		/// </summary>
		private static string DeviceFile(string stName, string stId, string stVersion, string stVendor) => ScriptHost.WriteFile(stName + stVersion + ".devdesc.xml",
			"<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>" + stId + "</Id><Version>" + stVersion + "</Version></DeviceIdentification>" +
			"<DeviceInfo><Name>" + stName + "</Name><Vendor>" + stVendor + "</Vendor></DeviceInfo></Device></DeviceDescription>");

		[Fact]
		public void DeviceRepository_ImportsFindsAndRemovesDevicesOfASource()
		{
			// Taken outside the script run so the finally block can clean the same repository the
			// script imports into.
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			ScriptHost.Run(() =>
			{
				try
				{
					// The cast to IScriptExecutor4 gives access to LoadDrivers,
					// ProvideObjectForScript and ScriptScope. The using block disposes the
					// executor once the assertions are done.
					using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
					{
						// Must come before ExecuteSource, because the script relies on names such
						// as device_repository and DeviceID that the loaded drivers supply.
						executor.LoadDrivers();
						// Provides three descriptions. Two share the id '1000 0001' with versions
						// 1.0 and 2.0; the third has its own id and vendor. The search by id, the
						// count of versions and the two vendors asserted below all depend on this
						// mix.
						executor.ProvideObjectForScript("files", new[] { DeviceFile("Cpu", "1000 0001", "1.0", "Maker"), DeviceFile("SoftCpu", "1000 0001", "2.0", "Maker"), DeviceFile("IO Module", "2000", "1.0", "Other") });
						// Imports all three into the first source. It then queries by the fragment
						// 'cpu', which must match both Cpu and SoftCpu, and by an identification
						// with version 9.9 that still finds the two existing versions of that id.
						// It also queries by source for the vendor list, removes the first import,
						// and finally looks up version 2.0 through the DeviceID shorthand.
						executor.ExecuteSource(
							"src = device_repository.sources[0]\n" +
							"ids = [device_repository.import_device(f, src) for f in files]\n" +
							"named = sorted(d.device_info.name for d in device_repository.get_all_devices('cpu'))\n" +
							"versions = device_repository.get_all_devices(device_repository.create_device_identification(4096, '1000 0001', '9.9')).__len__()\n" +
							"vendors = sorted(device_repository.get_all_devices(src).vendors)\n" +
							"name = device_repository.get_device(ids[1]).device_info.name\n" +
							"device_repository.remove_device(ids[0], src)\n" +
							"removed = device_repository.get_device(ids[0]) is None and device_repository.get_device(ids[1]) is not None\n" +
							"made = device_repository.get_device(DeviceID(4096, '1000 0001', '2.0')).device_info.name\n");
						IScriptScope scope = executor.ScriptScope;
						// Script lists come back as IList<object>, so the expected values are
						// object arrays; sorted() in the script fixes the order.
						Assert.Equal(new object[] { "Cpu", "SoftCpu" }, scope.GetVariable<IList<object>>("named"));
						Assert.Equal(2, scope.GetVariable<int>("versions"));
						Assert.Equal(new object[] { "Maker", "Other" }, scope.GetVariable<IList<object>>("vendors"));
						Assert.Equal("SoftCpu", scope.GetVariable<string>("name"));
						// True only if removing ids[0] left the other version of the same id in
						// place.
						Assert.True(scope.GetVariable<bool>("removed"));
						Assert.Equal("SoftCpu", scope.GetVariable<string>("made"));

						// With None as source the import is refused. ThrowsAny accepts whatever
						// exception type the script layer raises, and only the message is checked
						// for the word source.
						var error = Assert.ThrowsAny<Exception>(() => executor.ExecuteSource("device_repository.import_device(files[0], None)\n"));
						Assert.Contains("source", error.Message);
					}
				}
				finally
				{
					// Removes every description left in the repository, not only this test's
					// three, through the first source. ToList copies the list first because the
					// loop removes from the collection it reads.
					foreach (IDeviceDescription device in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
						repository.RemoveDevice(device.DeviceIdentification, repository.Sources[0], false);
				}
			});
		}

		[Fact]
		public void DeviceObjectExtender_GivesDevicesTheirScriptFunctionsThatChangeTheDeviceThroughTheObjectManager()
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			// A device with a known identification and module identification M1, which the script
			// functions below must report back.
			var device = new HostDeviceObject(new HostModuleIdentification(4096, "1000 0001", "1.0", "M1"));
			// Added under project handle 1700 with no parent; the same handle and guid later lead
			// the script object back to it.
			Guid deviceGuid = objectMgr.AddObject(1700, Guid.Empty, Guid.NewGuid(), device, "Device", -1);
			// A plain object that is not a device, used to check how the marker extensions answer
			// for other objects.
			Guid otherGuid = objectMgr.AddObject(1700, Guid.Empty, Guid.NewGuid(), HostObjectProxy<IObject>.Of(new Dictionary<string, object>()), "Other", -1);
			// Builds a script object proxy from just a handle and a guid and returns the
			// extensions the engine attaches to it. These two values are all the device extension
			// has to find its object.
			Func<Guid, object[]> extensions = guid => ScriptHost.Engine.CreateExtendedObject(
				HostObjectProxy<IScriptObject>.Of(new Dictionary<string, object> { ["handle"] = 1700, ["guid"] = guid })).Extensions.ToArray();
			try
			{
				// Single fails unless exactly one extension implements IScriptDeviceObject6 for
				// the device.
				var scriptDevice = extensions(deviceGuid).OfType<IScriptDeviceObject6>().Single();
				Assert.True(scriptDevice.is_device);
				// The identification prints type, Id and Version in this fixed form.
				Assert.Equal("DeviceID(type=4096, Id='1000 0001', Version='1.0')", scriptDevice.get_device_identification().ToString());
				Assert.Equal("M1", scriptDevice.get_module_identification());

				// Each change made through the script object must reach the HostDeviceObject
				// itself, which the assertion on device checks directly.
				scriptDevice.disable();
				scriptDevice.set_simulation_mode(true);
				var settings = (IScriptCommunicationSettings2)scriptDevice.get_device_communication_settings();
				settings.is_communication_encrypted = true;
				Assert.False(scriptDevice.is_enabled());
				Assert.True(device.Disable && device.SimulationMode && ((HostCommunicationSettings)device.CommunicationSettings).IsCommunicationEncrypted);
				// Settings that were not touched keep their defaults: a 200 ms interval and an
				// empty scanned name.
				Assert.Equal(200, settings.monitoring_interval_msec);
				Assert.Equal("", settings.scanned_device_name);

				// A gateway needs an address, and an update needs an installed device description.
				Assert.Equal("Address given with empty gateway.", Assert.Throws<ArgumentException>(() => scriptDevice.set_gateway_and_address(Guid.Empty, "0001")).Message);
				// The id 'nope' is in no repository, so the update fails with that id in its
				// message and the device keeps its old id.
				var update = Assert.Throws<InvalidOperationException>(() => scriptDevice.update(4096, "nope", "1.0", null));
				Assert.Contains("Device ID: nope", update.Message);
				Assert.Equal("1000 0001", device.DeviceIdentification.Id);

				// For an object that is not a device, both markers are present but answer false.
				object[] other = extensions(otherGuid);
				Assert.False(other.OfType<IScriptDeviceObjectMarker>().Single().is_device);
				Assert.False(other.OfType<IScriptExplicitConnectorObjectMarker>().Single().is_explicit_connector);
			}
			finally
			{
				// Removed in finally so that a failing assertion leaves no objects under handle
				// 1700 for later tests.
				objectMgr.RemoveObject(1700, deviceGuid);
				objectMgr.RemoveObject(1700, otherGuid);
			}
		}
	
		// A DNP3 client (027) as a device description file gives it: its address and its diagnostic channel, a structure with the address
		// that a mapped variable is written to.
		private const string Dnp3Client =
			"<DeviceDescription><Types namespace='local'><StructType name='Diag'><Component identifier='Address' type='std:DWORD'/>" +
			"<Component identifier='Status' type='std:BYTE'><Default>3</Default></Component></StructType><RangeType name='Addr' basetype='std:INT'><Min>0</Min><Max>65519</Max><Default>1</Default></RangeType></Types>" +
			"<Device><DeviceIdentification><Type>1026</Type><Id>1026 8002</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>DNP3 Client</Name><Vendor>Maker</Vendor></DeviceInfo>" +
			"<Connector moduleType='1026' interface='Pelrito.DNP3_CLIENT' role='parent' connectorId='1' hostpath='-1'><HostParameterSet>" +
			"<Parameter ParameterId='0' type='local:Addr'><Attributes channel='none'/><Name>AddressMaster</Name></Parameter>" +
			"<Parameter ParameterId='2147483670' type='local:Diag'><Attributes channel='input'/><Name>Diagnostics</Name><Description>Client diagnostics</Description></Parameter>" +
			"</HostParameterSet><Custom><Protocols MaxDevices='4'/></Custom></Connector></Device></DeviceDescription>";

		[Fact]
		public void ProjectAdd_MakesTheDeviceFromItsDescriptionWhoseParametersTheBindingsAndTheMappingExportUse()
		{
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// Project file under the temp folder; it is deleted next so projects.create starts
			// without an existing file.
			string stProject = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "Devices.project");
			// Created empty up front; the export writes the header and the mapping lines into it.
			string stCsv = ScriptHost.WriteFile("mappings.csv", "");
			File.Delete(stProject);
			// Kept outside the run because the assertions read the scope's variables after the
			// executor is gone.
			IScriptScope scope = null;
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					executor.ProvideObjectForScript("file", ScriptHost.WriteFile("Dnp3Client.devdesc.xml", Dnp3Client));
					// Imports the DNP3 client, creates a primary project, adds the device by its
					// identification and exports its IO mappings. It then keeps the project handle
					// and device guid for the C# side. The second add uses an id that was never
					// imported, and its error text is stored in refused.
					executor.ExecuteSource(
						"device_repository.import_device(file, device_repository.sources[0])\n" +
						"p = projects.create(r'" + stProject + "', True)\n" +
						"p.add('Client', DeviceID(1026, '1026 8002', '1.0'))\n" +
						"client = p.find('Client')[0]\n" +
						"client.export_io_mappings_as_csv(r'" + stCsv + "')\n" +
						"handle, guid = p.handle, client.guid\n" +
						"try:\n    p.add('Other', DeviceID(1026, 'none', '1.0'))\nexcept Exception as e:\n    refused = str(e)\n");
					scope = executor.ScriptScope;
				}
			});
			// Handle and guid identify the added device in the object manager for the binding,
			// update and editor checks below.
			int handle = scope.GetVariable<int>("handle");
			Guid guid = scope.GetVariable<Guid>("guid");
			try
			{
				// The refused add names the missing id in its message.
				Assert.Contains("none", scope.GetVariable<string>("refused"));
				// The channel's structure is one line and each of its components one more, at the automatic input address of its size.
				Assert.Equal(new[] { "Variable;Create Variable;Channel;Address;Type;Description", ";0;Diagnostics;%IB0;Diag;Client diagnostics", ";0;Diagnostics.Address;%ID0;DWORD;", ";0;Diagnostics.Status;%IB0;BYTE;" },
					File.ReadAllLines(stCsv));

				// 017 binds the added device: the range's default is loaded, a new value saved into the device's own parameters.
				var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				// Takes the first registered adapter factory and creates from it the adapter for
				// the DNP3 client binding type.
				var adapter = ((DeviceBinding.IDeviceAdapterFactory)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(DeviceBinding.IDeviceAdapterFactory)).First())).Create<Dnp3.Client.Bindings.Dnp3ClientBinding>();
				// Loads the bindings of the device stub; exactly one binding is expected for the
				// one client.
				var binding = (Dnp3.Client.Bindings.Dnp3ClientBinding)adapter.LoadDevices(objectMgr.GetMetaObjectStub(handle, guid)).Single();
				// 1 is the Default of the Addr range type in the description.
				Assert.Equal(1, binding.AddressMaster);
				binding.AddressMaster = 70000;
				Assert.True(adapter.Verifier(binding));
				binding.AddressMaster = 12;
				// Writes 12 back into host parameter 0 of the device object.
				adapter.SaveDevice(binding);
				// Read again from the object manager so the assertion sees the stored device
				// rather than the binding.
				var device = (IDeviceObject)objectMgr.GetObjectToRead(handle, guid).Object;
				IConnector connector = device.Connectors.Cast<IConnector>().Single();
				Assert.Equal("12", connector.HostParameterSet.GetParameter(0).Value);
				// The connector keeps the Protocols custom element from the description, written
				// back with double quotes.
				Assert.Equal("<Protocols MaxDevices=\"4\" />", connector.CustomItems.Cast<ICustomItem>().Single().Data);
				// The description keeps its own default.
				Assert.Equal("1", repository.GetDevice(device.DeviceIdentification).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(0).Value);

				// The update to a new version keeps the value of the parameter both versions have and adds the new one.
				ScriptHost.Run(() =>
				{
					using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
					{
						executor.LoadDrivers();
						// Version 1.1 of the same description with one more parameter: 5, named
						// Port, of type WORD with default 20000.
						executor.ProvideObjectForScript("file", ScriptHost.WriteFile("Dnp3Client11.devdesc.xml", Dnp3Client.Replace("<Version>1.0", "<Version>1.1")
							.Replace("</HostParameterSet>", "<Parameter ParameterId='5' type='std:WORD'><Name>Port</Name><Default>20000</Default></Parameter></HostParameterSet>")));
						// The update runs on projects.primary, which is still the project created
						// by the first script.
						executor.ExecuteSource("device_repository.import_device(file, device_repository.sources[0])\n" +
							"projects.primary.find('Client')[0].update(DeviceID(1026, '1026 8002', '1.1'), None)\n");
					}
				});
				// Read again after the update so the assertion sees the new version and
				// parameters.
				device = (IDeviceObject)objectMgr.GetObjectToRead(handle, guid).Object;
				IParameterSet updated = device.Connectors.Cast<IConnector>().Single().HostParameterSet;
				// Expects version 1.1, parameter 0 kept at the saved 12, and parameter 5 at its
				// new default 20000.
				Assert.Equal(("1.1", "12", "20000"), (device.DeviceIdentification.Version, updated.GetParameter(0).Value, updated.GetParameter(5).Value));

				// The device editor frame opens the client's editor (027) with its page.
				var view = new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(objectMgr.GetMetaObjectStub(handle, guid), Guid.Empty, null);
				Assert.Equal("Dnp3.Client.ModulePages.DnpClientDeviceEditor", Assert.Single(((IDeviceEditorFrame2)view).BaseDeviceEditors).GetType().FullName);
				Assert.Single(((IDeviceEditorFrame2)view).BaseDeviceEditors[0].Pages);
				// Reload fills the page's controls from the device, so the numeric field then
				// shows the saved address 12.
				view.Editor.Reload();
				Assert.Equal(12m, ((System.Windows.Forms.NumericUpDown)view.Control.Controls.Find("sourceAddressNud", true).Single()).Value);
			}
			finally
			{
				// Removes every description and closes only the projects with this test's handle,
				// leaving other open projects alone.
				foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
					repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				foreach (IProject project in ((HostProjects)ScriptHost.HostEngine.Projects).Projects.Where(p => p.Handle == handle).ToArray())
					project.Close();
			}
		}
	
		[Fact]
		public void ImportDevice_HandsAnEdsFileToTheEdsConverterByItsFilterOrItsGuid()
		{
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// A minimal EDS file with identity entries and an EtherNet/IP classification.
			string stEds = ScriptHost.WriteFile("adapter.eds", "[Device]\n  VendCode = 1;\n  VendName = \"Maker\";\n  ProdType = 0x0C;\n  ProdCode = 7;\n" +
				"  MajRev = 1;\n  MinRev = 2;\n  ProdName = \"Adapter\";\n[Device Classification]\n  Class1 = EtherNetIP;\n");
			ScriptHost.Run(() =>
			{
				try
				{
					using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
					{
						executor.LoadDrivers();
						executor.ProvideObjectForScript("eds", stEds);
						// The first import leaves the converter to be chosen from the file, and
						// the second passes a converter guid explicitly. Both must return the same
						// id.
						executor.ExecuteSource(
							"from System import Guid\nsrc = device_repository.sources[0]\n" +
							"by_filter = device_repository.import_device(eds, src)\n" +
							"by_guid = device_repository.import_device(eds, src, Guid('1ce4a9c1-37d3-496c-9e80-cd99ad3807ee'))\n" +
							"name = device_repository.get_device(by_filter).device_info.name\n" +
							"same = by_filter.id == by_guid.id\n");
						Assert.Equal("Adapter", executor.ScriptScope.GetVariable<string>("name"));
						Assert.True(executor.ScriptScope.GetVariable<bool>("same"));
					}
					// The two imports leave a single description, since both produce the same
					// identification.
					var device = repository.GetAllDevices().Cast<IDeviceDescription>().Single();
					// The converted description carries exactly one connector, with this
					// interface.
					Assert.Equal("Common.EthernetIPScanner", device.Connectors.Cast<IConnector>().Single().Interface);
				}
				finally
				{
					foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
						repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				}
			});
		}
	}
}
