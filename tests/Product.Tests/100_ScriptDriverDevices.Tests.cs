using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using Xunit;

namespace Product.Tests
{
	[Collection("ScriptEngine")]
	public class ScriptDriverDevicesTests
	{
		private static string DeviceFile(string stName, string stId, string stVersion, string stVendor) => ScriptHost.WriteFile(stName + stVersion + ".devdesc.xml",
			"<DeviceDescription><Device><DeviceIdentification><Type>4096</Type><Id>" + stId + "</Id><Version>" + stVersion + "</Version></DeviceIdentification>" +
			"<DeviceInfo><Name>" + stName + "</Name><Vendor>" + stVendor + "</Vendor></DeviceInfo></Device></DeviceDescription>");

		[Fact]
		public void DeviceRepository_ImportsFindsAndRemovesDevicesOfASource()
		{
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			ScriptHost.Run(() =>
			{
				try
				{
					using (var executor = (IScriptExecutor4)ScriptHost.Engine.CreateScriptExecutor(null))
					{
						executor.LoadDrivers();
						executor.ProvideObjectForScript("files", new[] { DeviceFile("Cpu", "1000 0001", "1.0", "Maker"), DeviceFile("SoftCpu", "1000 0001", "2.0", "Maker"), DeviceFile("IO Module", "2000", "1.0", "Other") });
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
						Assert.Equal(new object[] { "Cpu", "SoftCpu" }, scope.GetVariable<IList<object>>("named"));
						Assert.Equal(2, scope.GetVariable<int>("versions"));
						Assert.Equal(new object[] { "Maker", "Other" }, scope.GetVariable<IList<object>>("vendors"));
						Assert.Equal("SoftCpu", scope.GetVariable<string>("name"));
						Assert.True(scope.GetVariable<bool>("removed"));
						Assert.Equal("SoftCpu", scope.GetVariable<string>("made"));

						var error = Assert.ThrowsAny<Exception>(() => executor.ExecuteSource("device_repository.import_device(files[0], None)\n"));
						Assert.Contains("source", error.Message);
					}
				}
				finally
				{
					foreach (IDeviceDescription device in repository.GetAllDevices().Cast<IDeviceDescription>().ToList())
						repository.RemoveDevice(device.DeviceIdentification, repository.Sources[0], false);
				}
			});
		}

		[Fact]
		public void DeviceObjectExtender_GivesDevicesTheirScriptFunctionsThatChangeTheDeviceThroughTheObjectManager()
		{
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			var device = new HostDeviceObject(new HostModuleIdentification(4096, "1000 0001", "1.0", "M1"));
			Guid deviceGuid = objectMgr.AddObject(1700, Guid.Empty, Guid.NewGuid(), device, "Device", -1);
			Guid otherGuid = objectMgr.AddObject(1700, Guid.Empty, Guid.NewGuid(), HostObjectProxy<IObject>.Of(new Dictionary<string, object>()), "Other", -1);
			Func<Guid, object[]> extensions = guid => ScriptHost.Engine.CreateExtendedObject(
				HostObjectProxy<IScriptObject>.Of(new Dictionary<string, object> { ["handle"] = 1700, ["guid"] = guid })).Extensions.ToArray();
			try
			{
				var scriptDevice = extensions(deviceGuid).OfType<IScriptDeviceObject6>().Single();
				Assert.True(scriptDevice.is_device);
				Assert.Equal("DeviceID(type=4096, Id='1000 0001', Version='1.0')", scriptDevice.get_device_identification().ToString());
				Assert.Equal("M1", scriptDevice.get_module_identification());

				scriptDevice.disable();
				scriptDevice.set_simulation_mode(true);
				var settings = (IScriptCommunicationSettings2)scriptDevice.get_device_communication_settings();
				settings.is_communication_encrypted = true;
				Assert.False(scriptDevice.is_enabled());
				Assert.True(device.Disable && device.SimulationMode && ((HostCommunicationSettings)device.CommunicationSettings).IsCommunicationEncrypted);
				Assert.Equal(200, settings.monitoring_interval_msec);
				Assert.Equal("", settings.scanned_device_name);

				// A gateway needs an address, and an update needs an installed device description.
				Assert.Equal("Address given with empty gateway.", Assert.Throws<ArgumentException>(() => scriptDevice.set_gateway_and_address(Guid.Empty, "0001")).Message);
				var update = Assert.Throws<InvalidOperationException>(() => scriptDevice.update(4096, "nope", "1.0", null));
				Assert.Contains("Device ID: nope", update.Message);
				Assert.Equal("1000 0001", device.DeviceIdentification.Id);

				object[] other = extensions(otherGuid);
				Assert.False(other.OfType<IScriptDeviceObjectMarker>().Single().is_device);
				Assert.False(other.OfType<IScriptExplicitConnectorObjectMarker>().Single().is_explicit_connector);
			}
			finally
			{
				objectMgr.RemoveObject(1700, deviceGuid);
				objectMgr.RemoveObject(1700, otherGuid);
			}
		}
	}
}
