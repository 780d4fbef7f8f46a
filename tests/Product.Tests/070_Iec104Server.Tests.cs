/*
 * Tests the IEC 104 server components. It checks which editor factory claims the server device and
 * which claims its connected client module, the listen port the server binding declares, the
 * read-only rules of the mapping fields, and the editors and pages opened for the server. The last
 * test builds a project by script: it imports generated device descriptions and adds a PLC, the
 * server and a client module under it. It then opens the client's editor and checks that a value
 * typed into the data-link page lands in the parameter set of the client connector.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DeviceBinding;
using Iec104.Server;
using Iec104.Server.Bindings;
using Iec104.Server.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.Verifiers;
using Xunit;

namespace Product.Tests
{
	public class Iec104ServerTests
	{
		[Fact]
		public void EditorFactories_SplitTheServerDeviceFromItsConnectedClientModules()
		{
			var server = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{FF9078E9-6A7F-4EF0-B80E-3FB9E96BD55A}"));
			var client = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{5C0D12A4-E097-437F-82E5-3D5075F0824A}"));
			var serverDevice = new HostDeviceObject(new HostDeviceIdentification(4096, Iec104ServerCommon.DeviceId, "1.0"));
			var clientModule = new HostDeviceObject(new HostModuleIdentification(4096, Iec104ServerCommon.DeviceId, "1.0", Iec104ServerCommon.ConnectedClientModuleId));
			var otherDevice = new HostDeviceObject(new HostDeviceIdentification(4096, "160E 1042", "1.0"));

			// The server factory claims only the server device, and the client factory only the
			// connected client module of that device; another device id is refused by both.
			Assert.Equal(1000, server.GetMatch(serverDevice));
			Assert.Equal(-1, server.GetMatch(clientModule));
			Assert.Equal(1000, client.GetMatch(clientModule));
			Assert.Equal(-1, client.GetMatch(serverDevice));
			Assert.Equal(-1, client.GetMatch(otherDevice));
		}

		[Fact]
		public void ServerBinding_ListensOnItsTcpPortOnlyInIpMode()
		{
			// The binding is created from its component GUID and given port 2404 in IP mode.
			var binding = (Iec104ServerBinding)ComponentManager.Singleton.CreateInstance(new Guid("{ABA16C4F-DD71-4E1A-96AD-CAE55F86E204}"));
			binding.TcpPort = 2404;
			binding.ConnectionMode = Iec104ConnectionMode.IP;
			// In IP mode the binding reports one TCP listen port with the configured number.
			ListenDescription port = ((IListenVerifier)binding).GetListenPorts().Single();
			Assert.Equal("TCP", port.Protocol);
			Assert.Equal(2404, port.Port);

			binding.ConnectionMode = Iec104ConnectionMode.Port;
			// In Port mode it declares no listen port.
			Assert.Empty(binding.GetListenPorts());
		}

		[Fact]
		public void MappingBinding_CommandFieldsAreReadOnlyForMonitoredTypesOnly()
		{
			var mapping = (ClientConnectedMappingBinding)ComponentManager.Singleton.CreateInstance(new Guid("{17539061-B50C-4E70-A40F-963091B6A800}"));
			// Reads the single read-only verifier attribute of a property, which is then asked
			// about the mapping's current type.
			Func<string, IReadOnlyPropertyAttribute> readOnly = name =>
				typeof(ClientConnectedMappingBinding).GetProperty(name).GetCustomAttributes(true).OfType<ReadOnlyPropertyVerifierAttribute>().Single();

			mapping.ObjectType = Iec104.Common.Iec104Types.MeasuredValueFloat;
			// For a monitored float value both command fields are read-only.
			Assert.True(readOnly("SelectRequired").IsReadOnly(mapping));
			Assert.True(readOnly("LongPulse").IsReadOnly(mapping));

			// A set point command may be selected first, but has no pulse.
			mapping.ObjectType = Iec104.Common.Iec104Types.SettingPointCommandFloat;
			Assert.False(readOnly("SelectRequired").IsReadOnly(mapping));
			Assert.True(readOnly("ShortPulse").IsReadOnly(mapping));

			mapping.ObjectType = Iec104.Common.Iec104Types.SingleCommand;
			// A single command has pulse settings, so ShortPulse becomes editable.
			Assert.False(readOnly("ShortPulse").IsReadOnly(mapping));
		}
	}

	[Collection("ScriptEngine")]
	public class Iec104ServerEditorTests
	{
		// The device editor frame opens the editors of the server and its connected client, added by the program from their descriptions, with their pages.
		[Fact]
		public void DeviceEditorFrame_OpensTheEditorsWithTheirPages()
		{
			// Only the server's general page and the client's three pages are expected; the client
			// editor lists mapping, data link and application layer in that order.
			Assert.Equal(new[] { "Iec104ServerDeviceEditor: Iec104ServerGeneralParametersPage", "ClientConnectedDeviceEditor: ClientConnectedMappingPage, ClientConnectedDataLinkLayerPage, ClientConnectedApplicationLayerPage" },
				BindingDevices.OpenEditors(new[] { "Iec104Type" }, (1027, new[] { typeof(Iec104.Server.Bindings.Iec104ServerBinding) }), (1027, new[] { typeof(Iec104.Server.Bindings.ClientConnectedBinding), typeof(Iec104.Server.Bindings.ClientConnectedSettingsBinding), typeof(Iec104.Server.Bindings.ClientConnectedMappingBinding) })));
		}

		// A connected client, added by the program under its server, opens with its data-link page: a common address entered there is saved.
		[Fact]
		public void DataLinkLayerPage_SavesTheCommonAddressEnteredIntoTheClient()
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			// The project file lives under the temp folder and is deleted first, so
			// projects.create starts from nothing.
			string stProject = Path.Combine(Path.GetTempPath(), "ScriptEngineTests", "DataLink070.project");
			File.Delete(stProject);
			IScriptScope scope = null;
			// The script runs inside ScriptHost.Run, and its scope is kept so handle and guid can
			// be read once the run returns.
			ScriptHost.Run(() =>
			{
				using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
				{
					executor.LoadDrivers();
					// Writes the generated server description and a minimal PLC description, and
					// hands what WriteFile returns to the script as files, which it imports one by
					// one.
					executor.ProvideObjectForScript("files", new[] {
						ScriptHost.WriteFile("Iec104Server.devdesc.xml", BindingDevices.Description(1027, new[] { typeof(Iec104ServerBinding), typeof(ClientConnectedBinding), typeof(ClientConnectedSettingsBinding), typeof(ClientConnectedMappingBinding) }, new[] { "Iec104Type" })),
						ScriptHost.WriteFile("Plc.devdesc.xml", "<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>1000 0001</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>Plc</Name></DeviceInfo></Device></DeviceDescription>") });
					// The script creates the project, adds the PLC, then the server under it with
					// no module id and the client as module '0' of the same device id. It then
					// stores the project handle and the client's GUID.
					executor.ExecuteSource(
						"for f in files: device_repository.import_device(f, device_repository.sources[0])\n" +
						"p = projects.create(r'" + stProject + "', True)\n" +
						"p.add('Plc', DeviceID(4096, '1000 0001', '1.0'))\n" +
						"p.find('Plc')[0].add('Server', DeviceID(1027, '160E 1041', '1.0'), None)\n" +
						"p.find('Server', True)[0].add('Client', DeviceID(1027, '160E 1041', '1.0'), '0')\n" +
						"handle, guid = p.handle, p.find('Client', True)[0].guid\n");
					scope = executor.ScriptScope;
				}
			});
			int handle = scope.GetVariable<int>("handle");
			Guid guid = scope.GetVariable<Guid>("guid");
			try
			{
				// Opens the editor view on the client's stub and reloads it before the pages are
				// read.
				var view = new PELTELOR.ElreVia.Core.Views.HostFrame().OpenEditorView(objectMgr.GetMetaObjectStub(handle, guid), Guid.Empty, null);
				view.Editor.Reload();
				// The client has a single device editor, and its data-link page is picked by type
				// name.
				var page = ((IDeviceEditorFrame2)view).BaseDeviceEditors.Single().Pages.Single(p => p.GetType().Name == "ClientConnectedDataLinkLayerPage");
				((NumericUpDown)page.Control.Controls.Find("commonAddressASDUControl", true).Single()).Value = 7;
				// No save is called: the value set in the control is read straight from the
				// object, at the common address parameter of the client's only connector.
				Assert.Equal("7", ((IDeviceObject)objectMgr.GetObjectToRead(handle, guid).Object).Connectors.Cast<IConnector>().Single().HostParameterSet
					.GetParameter(Iec104ServerCommon.ConnectedClientCommonAddressAsduParameterId).Value);
			}
			finally
			{
				// Every description in the repository is removed, not only the two this test
				// imported.
				foreach (IDeviceDescription description in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
					repository.RemoveDevice(description.DeviceIdentification, repository.Sources[0], false);
				// Closes each project with the test's handle, from a list copied with ToArray
				// before any project is closed.
				foreach (PELTELOR.ElreVia.Core.IProject project in ((PELTELOR.ElreVia.Core.HostProjects)ScriptHost.HostEngine.Projects).Projects.Where(p => p.Handle == handle).ToArray())
					project.Close();
			}
		}
	}
}
