using System;
using System.Linq;
using DeviceBinding;
using Iec104.Server;
using Iec104.Server.Bindings;
using Iec104.Server.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Components;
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

			Assert.Equal(1000, server.GetMatch(serverDevice));
			Assert.Equal(-1, server.GetMatch(clientModule));
			Assert.Equal(1000, client.GetMatch(clientModule));
			Assert.Equal(-1, client.GetMatch(serverDevice));
			Assert.Equal(-1, client.GetMatch(otherDevice));
		}

		[Fact]
		public void ServerBinding_ListensOnItsTcpPortOnlyInIpMode()
		{
			var binding = (Iec104ServerBinding)ComponentManager.Singleton.CreateInstance(new Guid("{ABA16C4F-DD71-4E1A-96AD-CAE55F86E204}"));
			binding.TcpPort = 2404;
			binding.ConnectionMode = Iec104ConnectionMode.IP;
			ListenDescription port = ((IListenVerifier)binding).GetListenPorts().Single();
			Assert.Equal("TCP", port.Protocol);
			Assert.Equal(2404, port.Port);

			binding.ConnectionMode = Iec104ConnectionMode.Port;
			Assert.Empty(binding.GetListenPorts());
		}

		[Fact]
		public void MappingBinding_CommandFieldsAreReadOnlyForMonitoredTypesOnly()
		{
			var mapping = (ClientConnectedMappingBinding)ComponentManager.Singleton.CreateInstance(new Guid("{17539061-B50C-4E70-A40F-963091B6A800}"));
			Func<string, IReadOnlyPropertyAttribute> readOnly = name =>
				typeof(ClientConnectedMappingBinding).GetProperty(name).GetCustomAttributes(true).OfType<ReadOnlyPropertyVerifierAttribute>().Single();

			mapping.ObjectType = Iec104.Common.Iec104Types.MeasuredValueFloat;
			Assert.True(readOnly("SelectRequired").IsReadOnly(mapping));
			Assert.True(readOnly("LongPulse").IsReadOnly(mapping));

			// A set point command may be selected first, but has no pulse.
			mapping.ObjectType = Iec104.Common.Iec104Types.SettingPointCommandFloat;
			Assert.False(readOnly("SelectRequired").IsReadOnly(mapping));
			Assert.True(readOnly("ShortPulse").IsReadOnly(mapping));

			mapping.ObjectType = Iec104.Common.Iec104Types.SingleCommand;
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
			Assert.Equal(new[] { "Iec104ServerDeviceEditor: Iec104ServerGeneralParametersPage", "ClientConnectedDeviceEditor: ClientConnectedMappingPage, ClientConnectedDataLinkLayerPage, ClientConnectedApplicationLayerPage" },
				BindingDevices.OpenEditors(new[] { "Iec104Type" }, (1027, new[] { typeof(Iec104.Server.Bindings.Iec104ServerBinding) }), (1027, new[] { typeof(Iec104.Server.Bindings.ClientConnectedBinding), typeof(Iec104.Server.Bindings.ClientConnectedSettingsBinding), typeof(Iec104.Server.Bindings.ClientConnectedMappingBinding) })));
		}
	}
}
