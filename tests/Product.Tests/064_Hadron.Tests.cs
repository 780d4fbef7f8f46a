using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	public class HadronTests
	{
		[Fact]
		public void CpuEditorFactory_ClaimsTheHx3040DeviceButNotItsModuleEntry()
		{
			var factory = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{62733089-C792-47a8-B836-0FBFE825AD21}"));
			Assert.Equal(1000, factory.GetMatch(new HostDeviceObject(new HostDeviceIdentification(40065, "074B HX3040", "1.0"))));
			Assert.Equal(-1, factory.GetMatch(new HostDeviceObject(new HostModuleIdentification(40065, "074B HX3040", "1.0", "1"))));
			Assert.Equal(-1, factory.GetMatch(new HostDeviceObject(new HostDeviceIdentification(40065, "074B HX3041", "1.0"))));
		}
	}
}
