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

		// The wizard's select-target page lists the installed controllers that a set of the controller system takes as its target (here
		// the HX3040 of 064's HX set), with the name and family of their descriptions; another controller is not listed.
		[Fact]
		public void TargetWizardEntries_ListTheInstalledTargetsOfTheControllerSystem()
		{
			var repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository5>();
			var imported = new[] { "074B HX3040", "PLC-085" }.Select(id => repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification>" +
				$"<Type>4096</Type><Id>{id}</Id><Version>1.0.85</Version></DeviceIdentification><DeviceInfo><Name>{id.Substring(5)}</Name><Family>HX Series</Family></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false)).ToArray();
			try
			{
				var entries = ComponentManager.Singleton.CreateInstance<TargetWizard.TargetPages.SelectTargetPage.Factories.ITargetWizardEntriesFactory>(new Guid("{B578692A-DCFA-4A97-B84D-60B64EF2BC39}"))
					.Create().Where(entry => entry.Model.DeviceIdentification.Version == "1.0.85");
				Assert.Equal(new[] { ("HX3040", "HX Series", "074B HX3040") }, entries.Select(entry => (entry.Name, entry.Model.Category, entry.Model.DeviceIdentification.Id)));
			}
			finally
			{
				foreach (var device in imported)
					repository.RemoveDevice(device, repository.Sources[0], false);
			}
		}
	}
}
