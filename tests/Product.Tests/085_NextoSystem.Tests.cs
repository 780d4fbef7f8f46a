using System;
using System.Collections.Generic;
using System.Linq;
using NextoSystem.CpuConnectors.Services;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// The controller is one of the Vickie family that 086's tests declare.
	/// </summary>
	public class NextoSystemTests
	{
		[Fact]
		public void CpuComConnectors_OfTheSystemFinder_AreTheCpusConnectorsOfTheComType()
		{
			Guid plc = NextoVickieTests.AddDevice(8603, Guid.Empty, 4096, "PLC-086");
			Guid cpu = NextoVickieTests.AddDevice(8603, NextoVickieTests.AddDevice(8603, plc, 40064, "BUS-086"), 40065, "CPU-086");
			IExplicitConnector Connector(int moduleType) => LmObject.Of<IExplicitConnector>(new Dictionary<string, object> { ["ModuleType"] = moduleType });
			IExplicitConnector com = Connector(60002);
			var objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			objectMgr.AddObject(8603, cpu, Guid.NewGuid(), com, "COM", -1);
			objectMgr.AddObject(8603, cpu, Guid.NewGuid(), Connector(60003), "ETH", -1);

			var connectors = NextoVickieTests.InScope(8603, plc, services => services.GetService<IGetNextoCpuComConnectors>().Execute());
			Assert.Same(com, connectors.Single());
		}
	}
}
