/*
 * Checks that the shape-maker bindings a loader declares are honoured by the shape handler. The
 * test loader binds module, rack and cable types to their makers, and records what a repeated
 * binding and a non-maker binding throw. The handler is built once, lazily, by creating the
 * repository, so every test shares it and the loader's static fields are filled before they are
 * read. Each test then wraps devices built on fresh data and checks the chosen maker, the
 * protection of the device's shape, and the rack and cable rules reached through the wrappers.
 */
using System;
using System.Linq;
using DevicesShapeControllers.DevicesBase;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using Evsatro.Devices;
using Evsatro.Devices.DeviceData;
using Evsatro.Devices.DeviceData.DevicesBase;
using Evsatro.Devices.ShapeControllers.DevicesBase;
using Nevron.Diagram;
using PELTELOR.ElreVia.Core.Components;
using ShapeMakerManager;
using Xunit;

namespace Product.Tests.ShapeMakerManagerTests
{
	/// <summary>
	/// Two slots wide; the slot checks in the rack test depend on this width.
	/// </summary>
	public class TestModule : ModuleBase
	{
		public override uint Slots => 2;
	}

	/// <summary>
	/// Derives from a bound type but has no binding of its own, and wrapping it throws, so makers
	/// are looked up by exact type and not through inheritance.
	/// </summary>
	public class TestModuleKind : TestModule
	{
	}

	public class TestRack : RackBase
	{
		/// <summary>
		/// Four slots, numbered 0 to 3, so a two-slot module can start only at slot 0, 1 or 2.
		/// </summary>
		public override uint Slots => 4;
	}

	public class TestCable : CableBase
	{
	}

	// A plug-in's loader, as the host finds it by its [TypeGuid] once all system instances exist.
	[TypeGuid("{3E0C1B7A-0D55-4B51-9D1B-7A1F109A0001}")]
	public class TestShapeLoader : IShapeLoader
	{
		/// <summary>
		/// Both stay null until Load has run, so a test must read Handler.Value before asserting on
		/// them.
		/// </summary>
		public static Exception Duplicate, NotAShapeMaker;

		public void Load(IShapeBuilder builder)
		{
			builder.Bind<TestModule, ModuleShapeMaker>();
			builder.Bind<TestRack, RackShapeMaker>();
			builder.Bind<TestCable, CableShapeMaker>();
			// Record.Exception returns the thrown exception instead of letting it escape, so Load
			// carries on after the repeated binding fails.
			Duplicate = Record.Exception(() => builder.Bind<TestModule, ModuleShapeMaker>());
			NotAShapeMaker = Record.Exception(() => builder.Bind<DeviceBase, string>());
		}
	}

	public class ShapeMakerManagerTests
	{
		/// <summary>
		/// Lazy makes the repository's set-up run once for the whole test class, whichever test
		/// runs first.
		/// </summary>
		private static readonly Lazy<IShapeHandler> Handler = new Lazy<IShapeHandler>(() =>
		{
			// What the host does at start: create the repository, which finishes its set-up at once.
			ComponentManager.Singleton.GetSystemInstance<IShapeMakerRepository>();
			return DeviceBuilder.ShapeHandler;
		});

		private static T Device<T>(DeviceDataBase data) where T : DeviceBase, new() => new T { Data = data };

		[Fact]
		public void Repository_CreatesTheBoundMakerByExactTypeAndRefusesDuplicates()
		{
			var handler = Handler.Value;
			// These asserts hold only because reading Handler.Value above has already made the
			// loader run.
			Assert.IsType<ArgumentException>(TestShapeLoader.Duplicate);
			Assert.IsType<InvalidOperationException>(TestShapeLoader.NotAShapeMaker);

			var configuration = new Configuration();
			var module = handler.WrapShape(Device<TestModule>(new ModuleDataBase(Guid.NewGuid(), configuration)));
			Assert.IsAssignableFrom<IModuleShapeWrapper>(module);
			Assert.IsType<ModuleShapeMaker>(module.ShapeMakerObject);
			Assert.IsAssignableFrom<IRackShapeWrapper>(handler.WrapShape(Device<TestRack>(new RackDataBase(Guid.NewGuid(), configuration))));
			// A plain device falls back to the base maker; a module of a type with no binding of its own is refused.
			Assert.IsType<DeviceShapeMaker>(handler.WrapShape(Device<DeviceBase>(new DeviceDataBase(Guid.NewGuid(), configuration))).ShapeMakerObject);
			Assert.Throws<InvalidOperationException>(() => handler.WrapShape(Device<TestModuleKind>(new ModuleDataBase())));
		}

		[Fact]
		public void ShapeHandler_ProtectsTheDeviceShapeFromDeletion()
		{
			var handler = Handler.Value;
			Assert.Equal(32, handler.DefaultIconImageSize.Width);
			var shape = new NRectangleShape(0, 0, 47, 298);
			var device = Device<TestModule>(new ModuleDataBase(Guid.NewGuid(), new Configuration()));
			// The inner call wraps the bare drawing shape; the outer call ties the device to that
			// shape wrapper, which the next line shows still holds the same shape object.
			device.ShapeWrapper = handler.WrapShape(device, handler.WrapShape(shape));
			Assert.Same(shape, device.ShapeWrapper.ShapeWrapped.ShapeObject);

			handler.ProtectFromDelete(device);

			Assert.True((shape.Protection.Mask & AbilitiesMask.Delete) != 0);
			// Equal and not a flag test: fresh data must carry no attribute other than IsProtected
			// after protection.
			Assert.Equal(DeviceAttributes.IsProtected, device.Data.Attributes);
		}

		[Fact]
		public void Wrappers_RunTheRackAndCableRulesOfTheirDevices()
		{
			var handler = Handler.Value;
			var configuration = new Configuration();
			var rackData = new RackDataBase(Guid.NewGuid(), configuration) { Number = 1 };
			// This module is never wrapped, yet the rack lists it, so the rack finds its modules
			// through module data that name its rack.
			var held = new ModuleDataBase(Guid.NewGuid(), configuration) { Rack = rackData, RackSlot = 0 };
			// A device's wrapper is reached by casting the maker to DeviceShapeMaker and reading
			// its DeviceBaseWrapper.
			var rack = (IRackBaseWrapper)((DeviceShapeMaker)handler.WrapShape(Device<TestRack>(rackData)).ShapeMakerObject).DeviceBaseWrapper;
			var module = (IModuleBaseWrapper)((DeviceShapeMaker)handler.WrapShape(Device<TestModule>(new ModuleDataBase(Guid.NewGuid(), configuration))).ShapeMakerObject).DeviceBaseWrapper;

			Assert.Equal(new[] { held.UniqueId }, rack.GetModuleGuids());
			// The two-slot module fits in slots 2-3, not over the held slot 0 nor past the rack's end.
			Assert.True(rack.CanConnectTo(module, 2));
			Assert.False(rack.CanConnectTo(module, 0));
			// Starting at slot 3 would need slots 3 and 4, and the four-slot rack ends at 3.
			Assert.False(rack.CanConnectTo(module, 3));
			Assert.False(module.HasRack);

			var cableData = new CableDataBase(Guid.NewGuid(), configuration);
			var cable = (ICableBaseWrapper)((DeviceShapeMaker)handler.WrapShape(Device<TestCable>(cableData)).ShapeMakerObject).DeviceBaseWrapper;
			// Passing true sets the "to" end, as ToDeviceGuid and ToDevicePort show next.
			cable.Connect(true, module, 3);
			Assert.Equal((module.DeviceBaseObject as DeviceBase).Data.UniqueId, cable.ToDeviceGuid);
			Assert.Equal(3, cable.ToDevicePort);
			cable.Disconnect(true);
			// Checked on cableData and not on the wrapper: disconnecting writes through to the
			// device's data.
			Assert.Equal(Guid.Empty, cableData.ToDeviceGuid);
		}
	}
}
