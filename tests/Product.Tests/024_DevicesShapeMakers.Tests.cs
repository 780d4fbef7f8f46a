/*
 * Tests the shape makers that draw modules, racks, cables and special modules as Nevron diagram
 * shapes. Module and Rack build fake device wrappers from alternating member-name and value pairs.
 * Drawn asks a maker for its shape and can add that shape to a document, and every test calls it
 * before reading any ports or connectors. The tests check the shape layout, how ports are named
 * and ordered, connection rules that the makers hand to the wrappers, links restored by unique id,
 * labels and the disconnected signal. The last tests use the running program's component manager:
 * they add real devices to a project and read which maker draws each one.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.Accessories;
using DevicesShapeMakers.ShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.ShapeMakers.Modules;
using DevicesShapeMakers.Workaround;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using Product.Tests.Redundancy;
using Xunit;

namespace Product.Tests.DevicesShapeMakers
{
	public class DevicesShapeMakersTests
	{
		/// <summary>
		/// Every fake module uses this one bitmap as both its device bitmap and its background
		/// image.
		/// </summary>
		internal static readonly Bitmap Image = new Bitmap(294, 200);

		/// <summary>
		/// Each connector tuple is (name, number, type). The makers build port names from the type
		/// and the number, not from the name, so ("In", 1, 0) becomes "Connector:In_1".
		/// </summary>
		internal static IModuleBaseWrapper Module(string name, uint slots, params (string, byte, byte)[] connectors) => Module(name, slots, null, connectors);

		/// <summary>
		/// The pairs alternate between member name and value. Pairs passed in more are appended
		/// after the defaults, which lets tests add members such as HasRack or RackSlot.
		/// CanConnectTo is fixed to true, so the module side never refuses a connection. The maker
		/// factory lets a wrapper hand back the maker that drew it.
		/// </summary>
		internal static IModuleBaseWrapper Module(string name, uint slots, Func<DeviceShapeMaker> maker, (string, byte, byte)[] connectors, params object[] more) =>
			Fake<IModuleBaseWrapper>.Of(new object[]
			{
				"Name", name, "DeviceBaseObject", new object(), "Slots", slots, "DeviceBitmap", Image, "GetBackgroundImage", Image, "GetBorderColor", Color.Green,
				"GetConnectors", (IEnumerable<(string, byte, byte)>)connectors, "DeviceShapeMaker", maker, "CanConnectTo", true
			}.Concat(more).ToArray());

		/// <summary>
		/// canConnectTo receives the raw call arguments as an object array, so a test can record
		/// what the rack maker passes to the wrapper.
		/// </summary>
		internal static IRackBaseWrapper Rack(uint slots, Func<object[], object> canConnectTo) =>
			Fake<IRackBaseWrapper>.Of("Name", "R", "DeviceBaseObject", new object(), "Slots", slots, "Number", 2, "DeviceBitmap", new Bitmap(500, 100), "GetBackgroundImage", new Bitmap(880, 100), "CanConnectTo", canConnectTo);

		/// <summary>
		/// Shape is set before the shape joins the document, so every later call sees the drawn
		/// shape. Without a document the shape stays unattached, which is enough for tests that
		/// only check layout or ports.
		/// </summary>
		internal static T Drawn<T>(T maker, NDocument document = null) where T : DeviceShapeMaker
		{
			maker.Shape = maker.CreateNewShape();
			document?.AddChild(maker.Shape);
			return maker;
		}

		[Fact]
		public void Module_IsDrawnAsAGroupWithItsPortAndOneConnectorPortPerConnector()
		{
			var maker = Drawn(new ModuleShapeMaker(Module("NX1001", 2, ("Out", 2, 1), ("In", 1, 0))));
			var group = (NGroup)maker.Shape;

			Assert.Equal(new[] { "Shadow", "Rect", "Stripe", "RectangleShape", "DeviceTypeNameWithSlot", "ObjectName", "RectangleShape", "TextShape", "TextShape" },
				group.Shapes.Cast<NShape>().Select(shape => shape.Name));
			// The body width grows with the slot count: two slots give 2 * 47 + 1 = 95.
			Assert.Equal(2 * 47 + 1f, ((NShape)group.Shapes.GetChildByName("Rect")).Width);
			// Connectors are sorted by their order, and only they count as cable connectors.
			Assert.Equal(new[] { "Connector:In_1", "Connector:Out_2" }, maker.CableConnectors.Select(c => c.Port.Name));
			// The tuple ("In", 1, 0) carries type byte 0, and this is what makes its port Inward.
			Assert.Equal(PortType.Inward, maker.CableConnectors.First().Port.Type);
			// The module's own port into a rack slot is kept apart from its cable connectors.
			Assert.Equal("Port_01", maker.OutwardConnector.Port.Name);
		}

		[Fact]
		public void NX4000_PutsItsConnectorPortsOnTheConnectorsPanel()
		{
			var maker = Drawn(new NX4000ShapeMaker(Module("NX4000", 2, ("In", 1, 0), ("Out", 2, 1))));

			var connectors = maker.CableConnectors.ToList();
			Assert.Equal(new[] { "Connector:In_1", "Connector:Out_2" }, connectors.Select(c => c.Port.Name));
			// Two levels up, each port sits under the shape named "Connectors" instead of the
			// module body.
			Assert.Equal("Connectors", connectors[0].Port.ParentNode.ParentNode.Name);
			// The "In" connector sits 30 units above the others.
			Assert.Equal(30f, connectors[1].Port.Offset.Height - connectors[0].Port.Offset.Height);
		}

		[Fact]
		public void Rack_LetsTheWrapperDecideBySlotIndexAndRefusesAnOccupiedSlot()
		{
			var slots = new List<int>();
			// The callback records the second argument whenever the wrapper is called with two
			// arguments. Asking about Slot_02 records 1, so slot names count from one while the
			// indexes passed to the wrapper count from zero.
			var rack = Drawn(new RackShapeMaker(Rack(3, args =>
			{
				if (args.Length == 2)
					slots.Add((int)args[1]);
				return true;
			})));
			var module = Drawn(new ModuleShapeMaker(Module("NX1001", 1)));
			var second = Drawn(new ModuleShapeMaker(Module("NX1002", 1)));
			var slot2 = rack.ShapeConnectors.OfType<InwardConnector>().Single(c => c.Port.Name == "Slot_02");

			Assert.True(slot2.CanConnectTo(module.OutwardConnector));
			Assert.Equal(new[] { 1 }, slots);
			Assert.True(module.OutwardConnector.Port.Connect(slot2.Port));
			// The wrapper would still answer true, so it is the rack maker that refuses a second
			// module once Slot_02 is taken.
			Assert.False(slot2.CanConnectTo(second.OutwardConnector));
			// No shape connects to itself.
			var slot1 = rack.ShapeConnectors.OfType<InwardConnector>().First();
			Assert.False(rack.CanConnect(slot1, new OutwardConnector(rack, slot1.Port)));
		}

		[Fact]
		public void ModuleAndRack_RestoreTheirLinkAndNameTheirLabels()
		{
			var document = new NDocument();
			RackShapeMaker rack = null;
			ModuleShapeMaker module = null;
			// GetModuleGuids returns Guid.Empty, and the find delegate below maps that id to the
			// module. This lets the rack find its module when restoring links from its own side.
			rack = Drawn(new RackShapeMaker(Fake<IRackBaseWrapper>.Of("Name", "R", "DeviceBaseObject", new object(), "Slots", 4u, "Number", 2, "DeviceBitmap", Image,
				"GetModuleGuids", new[] { Guid.Empty }, "GetDeviceByShape", (Func<object[], object>)(args => module.DeviceBaseWrapper))), document);
			// The module stores its rack's unique id and RackSlot 2. Restoring the link plugs it
			// into the zero-based slot 2, which is named Slot_03.
			module = Drawn(new ModuleShapeMaker(Module("NX1001", 1, () => module, new (string, byte, byte)[0],
				"HasRack", true, "RackUniqueId", rack.Shape.UniqueId, "RackNumber", 3, "RackSlot", 2, "OrderNumber", "")), document);
			// Guid.Empty stands for the module. Any other id is looked up among the document's
			// descendants.
			FindShapeByUniqueId find = id => id == Guid.Empty ? module.Shape : (NShape)document.GetDescendantFromUniqueId(id, -1);

			module.RestoreConnections(find);
			Assert.Equal("Slot_03", module.OutwardConnector.Port.InwardPort.Name);
			module.OutwardConnector.Port.Disconnect();
			// The link is restored from the rack's side after the module was disconnected, and it
			// must land on the same slot as before.
			rack.RestoreConnections(find);
			Assert.Equal("Slot_03", module.OutwardConnector.Port.InwardPort.Name);

			module.UpdateName();
			rack.UpdateName();
			Assert.Equal("NX1001(0302)", ((NTextShape)((NGroup)module.Shape).Shapes.GetChildByName("DeviceTypeNameWithSlot")).Text);
			var rackLine = (NPolylineShape)((NGroup)rack.Shape).Shapes.GetChildByName("PolylineShape");
			// The rack label joins the rack's name with its Number written as two digits: "R" and
			// 2 give "R(02)".
			Assert.Equal("R(02)", ((NLabel)rackLine.Labels.GetChildByName("RackNo_label")).Text);
			// Updating the names must leave the document's history running, not paused.
			Assert.False(document.HistoryService.IsPaused);
		}

		[Fact]
		public void Module_ShowsAndRemovesTheDisconnectedSignal()
		{
			var module = Drawn(new ModuleShapeMaker(Module("NX1001", 1)), new NDocument());
			var shadow = (NShape)((NGroup)module.Shape).Shapes.GetChildByName("Shadow");

			// The disconnected signal paints the shadow red. Removing it paints the shadow
			// transparent instead of restoring an earlier fill.
			module.DrawDisconnectedSignal();
			Assert.Equal(Color.Red, ((NColorFillStyle)shadow.Style.FillStyle).Color);
			module.RemoveDisconnectedSignal();
			Assert.Equal(Color.Transparent, ((NColorFillStyle)shadow.Style.FillStyle).Color);
		}

		[Fact]
		public void Cable_PlugsItsEndsIntoTheNumberedPortsAndTellsTheWrapperWhichEnd()
		{
			ModuleShapeMaker from = null, to = null;
			// Each maker factory returns the maker itself, so a wrapper found through
			// GetDeviceByShape leads back to its drawn shape. Both connectors have type 2, which
			// names their ports "InOut".
			from = Drawn(new ModuleShapeMaker(Module("A", 1, () => from, new (string, byte, byte)[] { ("X", 1, 2), ("Y", 2, 2) })));
			to = Drawn(new ModuleShapeMaker(Module("B", 1, () => to, new (string, byte, byte)[] { ("X", 1, 2), ("Y", 2, 2) })));
			var calls = new List<string>();
			// The cable runs from port 2 of A to port 1 of B. The Connect callback logs which end
			// it is told about, the device name and the port number.
			var cable = Drawn(new CableShapeMaker(Fake<ICableBaseWrapper>.Of("Name", "Cable",
				"FromDeviceGuid", from.Shape.UniqueId, "ToDeviceGuid", to.Shape.UniqueId, "FromDevicePort", (byte)2, "ToDevicePort", (byte)1,
				"GetDeviceByShape", (Func<object[], object>)(args => args[0] == from.Shape ? from.DeviceBaseWrapper : to.DeviceBaseWrapper),
				"Connect", (Action<bool, IDeviceBaseWrapper, byte>)((isTo, device, port) => calls.Add($"{isTo} {device.Name} {port}")))));
			var shapes = new[] { from.Shape, to.Shape };

			cable.RestoreConnections(id => shapes.FirstOrDefault(shape => shape.UniqueId == id));

			// The start end is reported first with false, then the end with true.
			Assert.Equal(new[] { "False A 2", "True B 1" }, calls);
			Assert.Equal("Connector:InOut_2", cable.Shape.StartPlug.InwardPort.Name);
			Assert.Equal("Connector:InOut_1", cable.Shape.EndPlug.InwardPort.Name);
			Assert.Equal(new[] { "Cable", "Cable" }, cable.Shape.Labels.Cast<NLabel>().Select(label => label.Text));
		}

		[Fact]
		public void Cable_TakesOnlyFreeConnectorPortsAndDoesNotLoopBackOntoItsOtherEnd()
		{
			var module = Drawn(new ModuleShapeMaker(Module("A", 1, ("X", 1, 2))));
			var cable = Drawn(new CableShapeMaker(Fake<ICableBaseWrapper>.Of("Name", "Cable", "DeviceBaseObject", new object())));
			var other = Drawn(new CableShapeMaker(Fake<ICableBaseWrapper>.Of("Name", "Other", "DeviceBaseObject", new object())));
			var port = module.CableConnectors.OfType<InwardConnector>().Single();
			var endPlug = new OutwardConnector(cable, cable.Shape.EndPlug);

			Assert.True(cable.CanConnect(port, endPlug));
			// The module's rack port is not one of its cable connectors, so the cable refuses it
			// even when it is wrapped as an inward connector.
			Assert.False(cable.CanConnect(new InwardConnector(module, module.OutwardConnector.Port), endPlug));
			Assert.True(cable.Shape.StartPlug.Connect(port.Port));
			// Once the start plug holds the port, the end plug may not take it too. Setting
			// IgnorePlug lets the same pairing pass.
			Assert.False(cable.CanConnect(port, endPlug));
			Assert.True(cable.CanConnect(port, new OutwardConnector(cable, cable.Shape.EndPlug) { IgnorePlug = true }));
			// The port is already taken by the first cable, so a second cable is refused as well.
			Assert.False(other.CanConnect(port, other.OutwardConnector));
			// GetPortNumber reads the number after the underscore in a connector port name.
			Assert.Equal(3, CableShapeMaker.GetPortNumber("Connector:In_3"));
			// A connector type outside the known ones throws only when its PortType is read, not
			// when the connector is created.
			Assert.Throws<InvalidOperationException>(() => new Connector("X", 1, (ConnectorType)7).PortType);
		}

		[Fact]
		public void WorkaroundPort_KeepsItsLinkWhileItIsOutwardForAWhile()
		{
			var document = new NDocument();
			var group = new NGroup();
			// The group needs its ports collection created before any ports can be added.
			group.CreateShapeElements(ShapeElementsMask.Ports);
			document.AddChild(group);
			// The port and the plug share one offset, so the connection below succeeds.
			var port = new WorkaroundPointPort { Type = PortType.Inward, Offset = new NSizeF(10, 20) };
			var plug = new NPointPort { Type = PortType.Outward, Offset = new NSizeF(10, 20) };
			group.Ports.AddChild(port);
			group.Ports.AddChild(plug);
			Assert.True(plug.Connect(port));

			// Turning the port outward drops the plug's link but keeps the plug's unique id in
			// Tag. Turning it back inward reconnects the plug and clears Tag.
			port.Type = PortType.Outward;
			Assert.Null(plug.InwardPort);
			Assert.Equal(plug.UniqueId, port.Tag);
			port.Type = PortType.Inward;
			Assert.Same(port, plug.InwardPort);
			Assert.Null(port.Tag);
			Assert.False(document.HistoryService.IsPaused);
		}

		// Nexto devices added to a project by the add-device command: the diagram editor asks their shapes from the makers the Nexto
		// shape loader binds them to.
		[Fact]
		public void DiagramEditor_DrawsAddedNextoDevicesWithTheMakersTheLoaderBinds()
		{
			// The diagram editor's system instance is requested before any device is added; its
			// return value is not used.
			var components = PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton;
			components.GetSystemInstance<Evsatro.DiagramEditor.HostDiagramEditor>();
			var repository = components.GetSystemInstance<PELTELOR.ElreVia.DeviceObject.IDeviceRepository5>();
			var objects = components.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
			string[] ids = { "NX4000", "NX9102", "PX2612", "AL2317", "NX9500" };
			// A minimal description of type 8 and version 1.0 is imported for each id into the
			// first repository source. The results are kept so the finally block can remove them.
			var installed = ids.Select(id => repository.ImportDevice(new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<DeviceDescription><Device><DeviceIdentification><Type>8</Type><Id>" + id +
				"</Id><Version>1.0</Version></DeviceIdentification><DeviceInfo><Name>" + id + "</Name></DeviceInfo></Device></DeviceDescription>")), repository.Sources[0], "", false)).ToArray();
			try
			{
				// Select is lazy, so the commands below run only when ToArray enumerates makers
				// inside the assertion.
				var makers = ids.Select(id =>
				{
					((PELTELOR.ElreVia.Core.ICommandManager2)components.GetSystemInstance<PELTELOR.ElreVia.Core.IEngine>().CommandManager).ExecuteCommand(
						new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"), "2401", Guid.Empty.ToString(), "-1", "8", id, "1.0", id);
					// After the command there must be exactly one object with that id in project
					// 2401.
					Guid device = objects.GetAllObjects(2401, id).Single();
					Assert.NotNull(Evsatro.DiagramEditor.HostDiagramEditor.GetDiagram(2401).GetDescendantFromUniqueId(device, 1));
					var data = Evsatro.Devices.DeviceData.Configuration.GetConfiguration(2401).GetDevice(device);
					return Evsatro.Devices.DeviceBuilder.ShapeHandler.WrapShape(Evsatro.Devices.DeviceBuilder.CreateDeviceFromData(data)).ShapeMakerObject.GetType().Name;
				});
				// The last device is drawn by a cable maker, not a module maker.
				Assert.Equal(new[] { "NX4000ShapeMaker", "NX9102ShapeMaker", "PX2612ShapeMaker", "AL2317ShapeMaker", "BusExpansionCableShapeMaker" }, makers.ToArray());
			}
			finally
			{
				foreach (var id in installed)
					repository.RemoveDevice(id, repository.Sources[0], false);
			}
		}

		[Fact]
		public void PX2612_ShowsTheOtherHalfClusterNoteAndOneInwardPort()
		{
			// The module is given no connectors, yet its maker still adds one inward cable port
			// and no rack port.
			var maker = Drawn(new PX2612ShapeMaker(Module("PX2612", 1)));

			var texts = ((NGroup)maker.Shape).Shapes.OfType<NTextShape>().Select(shape => shape.Text);
			Assert.Contains("Connection to other half cluster.", texts);
			Assert.Equal("Connector:In_1", maker.CableConnectors.Single().Port.Name);
			Assert.Null(maker.OutwardConnector);
		}
	}
}
