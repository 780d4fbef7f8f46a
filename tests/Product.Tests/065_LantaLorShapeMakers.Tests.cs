/*
 * Checks the diagram shape makers of the rack, CPU, power supply and accessory modules. Each maker
 * is fed a fake wrapper built by Module or Fake.Of from alternating member names and values. Drawn
 * then creates its shape and stores it on the maker before the assertions read its children, ports
 * and connectors. One test instead adds a rack device through the command manager and reads the
 * shape the diagram editor drew for it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevicesShapeMakers.ShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using LantaLor.ShapeMakers.ShapeMakers.Accessories;
using LantaLor.ShapeMakers.ShapeMakers.DevicesBase;
using LantaLor.ShapeMakers.ShapeMakers.Modules.CPUs;
using LantaLor.ShapeMakers.ShapeMakers.Modules.PowerSupplies;
using Nevron.Diagram;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests.LantaLorShapeMakers
{
	public class LantaLorShapeMakersTests
	{
		/// <summary>
		/// Fakes a module wrapper with a 140 by 900 background, a green border, the given connector
		/// tuples and a CanConnectTo that always returns true.
		/// </summary>
		private static IModuleBaseWrapper Module(string name, uint slots, params (string, byte, byte)[] connectors) =>
			Fake<IModuleBaseWrapper>.Of("Name", name, "DeviceBaseObject", new object(), "Slots", slots, "GetBackgroundImage", new Bitmap(140, 900),
				"GetBorderColor", Color.Green, "GetConnectors", (IEnumerable<(string, byte, byte)>)connectors, "CanConnectTo", true);

		/// <summary>
		/// Shape must be set before any connectors are read; the optional document gives the shape
		/// a parent diagram, which the rack test uses.
		/// </summary>
		private static T Drawn<T>(T maker, NDocument document = null) where T : DeviceShapeMaker
		{
			maker.Shape = maker.CreateNewShape();
			document?.AddChild(maker.Shape);
			return maker;
		}

		[Fact]
		public void HadronCpu_HasTheHadronBodyAndOneOutwardPort()
		{
			var maker = Drawn(new HadronCpuModuleShapeMaker(Module("HX3040", 2)));

			// The body rectangle is 70 units per slot plus 1, so two slots give 141.
			Assert.Equal(2 * 70 + 1f, ((NShape)((NGroup)maker.Shape).Shapes.GetChildByName("Rect")).Width);
			Assert.Equal("Port_01", maker.OutwardConnector.Port.Name);
			Assert.Equal(PortType.Outward, maker.OutwardConnector.Port.Type);
			Assert.Empty(maker.CableConnectors);
		}

		[Fact]
		public void PowerSupply_PutsOneCableConnectorPerConnectorOnItsPanel()
		{
			var maker = Drawn(new HX8300ShapeMaker(Module("HX8300", 1, ("Out", 2, 1), ("In", 1, 0))));

			var connectors = maker.CableConnectors.ToList();
			// The connectors come back as In_1 before Out_2, not in the order they were given,
			// each named after the first number of its tuple.
			Assert.Equal(new[] { "Connector:In_1", "Connector:Out_2" }, connectors.Select(c => c.Port.Name));
			// Each port sits inside a group named Connectors, two levels up.
			Assert.Equal("Connectors", connectors[0].Port.ParentNode.ParentNode.Name);
			Assert.IsType<InwardConnector>(connectors[0]);
			Assert.IsType<OutwardConnector>(connectors[1]);
			// The "In" connector sits 30 units above the others.
			Assert.Equal(30f, connectors[1].Port.Offset.Height - connectors[0].Port.Offset.Height);
			// A module with no connectors gets no Connectors group at all.
			Assert.Null(((NGroup)Drawn(new HX8300ShapeMaker(Module("HX8300", 1))).Shape).Shapes.GetChildByName("Connectors"));
		}

		[Fact]
		public void HadronRack_TakesModulesInItsInOutSlotsAndShowsItsNumber()
		{
			var slots = new List<int>();
			// CanConnectTo records the second argument of every two-argument call, so the test can
			// see which slot the rack asked about.
			var rack = Drawn(new HadronRackShapeMaker(Fake<IRackBaseWrapper>.Of("Name", "HX9003", "DeviceBaseObject", new object(), "Slots", 10u, "Number", 1,
				"GetBackgroundImage", new Bitmap(880, 100), "CanConnectTo", (Func<object[], object>)(args =>
				{
					if (args.Length == 2)
						slots.Add((int)args[1]);
					return true;
				}))), new NDocument());
			var module = Drawn(new HadronModuleShapeMaker(Module("HX1100", 1)));
			// The last inward connector of a ten-slot rack is Slot_10.
			var slot10 = rack.ShapeConnectors.OfType<InwardConnector>().Last();

			Assert.Equal("Slot_10", slot10.Port.Name);
			Assert.Equal(PortType.InwardAndOutward, slot10.Port.Type);
			Assert.True(slot10.CanConnectTo(module.OutwardConnector));
			// Asking Slot_10 passes 9 to the wrapper, the slot number less one.
			Assert.Equal(new[] { 9 }, slots);

			rack.UpdateName();
			var line = (NPolylineShape)((NGroup)rack.Shape).Shapes.GetChildByName("PolylineShape");
			// The label joins the rack name with its Number in two digits, so Number 1 shows
			// HX9003(01).
			Assert.Equal("HX9003(01)", ((NLabel)line.Labels.GetChildByName("RackNo_label")).Text);
		}

		// An HX9003 rack added to a project by the add-device command: the diagram editor draws it with its maker, one port a slot on
		// the rack's blank placeholder image.
		[Fact]
		public void DiagramEditor_DrawsAnAddedHxRackWithOnePortASlot()
		{
			var components = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton;
			// The diagram editor instance is fetched before the device is added, so one exists
			// when the command adds the rack.
			components.GetSystemInstance<Evsatro.DiagramEditor.HostDiagramEditor>();
			var repository = components.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			// A minimal description with only identification and name is imported into the first
			// source and removed again in the finally block.
			var installed = repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>8</Type><Id>074B HX9003</Id>" +
				"<Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>HX9003</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false);
			try
			{
				((PELTELOR.ElreVia.Core.ICommandManager2)components.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().CommandManager).ExecuteCommand(
					new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"), "6501", Guid.Empty.ToString(), "-1", "8", "074B HX9003", "1.0", "Rack");
				Guid rack = components.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>().GetAllObjects(6501, "Rack").Single();

				var shape = (NGroup)Evsatro.DiagramEditor.HostDiagramEditor.GetDiagram(6501).GetDescendantFromUniqueId(rack, 1);
				// The drawn group has one port per slot, Slot_01 to Slot_10, and its first child
				// is 740 wide.
				Assert.Equal(Enumerable.Range(1, 10).Select(slot => $"Slot_{slot:00}"), shape.Ports.Cast<NPort>().Select(port => port.Name));
				Assert.Equal(740f, ((NShape)shape.Shapes.GetChildAt(0)).Width);
			}
			finally
			{
				repository.RemoveDevice(installed, repository.Sources[0], false);
			}
		}

		[Fact]
		public void HX9102_HasOneOutPortButOffersNoOutwardConnector()
		{
			var maker = Drawn(new HX9102ShapeMaker(Module("HX9102", 1)));

			var port = (NPort)maker.Shape.Ports.GetChildAt(0);
			Assert.Equal(PortType.Outward, port.Type);
			// The shape has an outward port, yet the maker exposes no OutwardConnector, and its
			// only text shape shows the module name.
			Assert.Null(maker.OutwardConnector);
			Assert.Equal("HX9102", ((NGroup)maker.Shape).Shapes.OfType<NTextShape>().Single().Text);
		}
	}
}
