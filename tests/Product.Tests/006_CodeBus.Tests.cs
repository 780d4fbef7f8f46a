/*
 * Checks that each bus master's device look accepts only identifications with its own type and id,
 * built from dictionaries of Type, Id and Version.
 */
using System.Collections.Generic;
using CodeBus.Ethercat;
using PELTELOR.ElreVia.Core.Device;
using Xunit;

namespace Product.Tests
{
	public class CodeBusTests
	{
		private static IDeviceIdentification Identification(int nType, string stId) =>
			HostObjectProxy<IDeviceIdentification>.Of(new Dictionary<string, object> { ["Type"] = nType, ["Id"] = stId, ["Version"] = "1.0.0.0" });

		[Fact]
		public void DeviceLook_TellsTheBusMastersApartByTypeAndId()
		{
			Assert.True(EthercatMaster.DeviceLook.IsDevice(Identification(64, "0000 0001")));
			Assert.False(EthercatMasterMotion.DeviceLook.IsDevice(Identification(64, "0000 0001")));
			Assert.True(EthercatMasterMotion.DeviceLook.IsDevice(Identification(64, "0000 1002")));
			// Type alone can make the match fail: the id that passes at type 64 is refused at type
			// 16.
			Assert.False(EthercatMaster.DeviceLook.IsDevice(Identification(16, "0000 0001")));
		}
	}
}
