/*
 * Tests the device, library and object constraints that a controller plug-in declares. The checks
 * go through the device catalogue, the library filter, the object relationship check and the
 * constraints service. DeviceServiceTestConstraints supplies the rules: the component manager
 * finds it by its type guid, and it builds the rules with factories fetched through Component.
 * Each test uses its own project handle. It adds a controller and its children with Add or
 * AddDevice, then asks a service whether a candidate device, library or object type is hidden or
 * accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CdsObjectsHelper.Devices;
using DeviceService;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// The rules a controller's plug-in declares: under PLC-025 only IO-A devices, one SLOT-B a
	/// connector of module type 77, no Acme library but Acme Base, no device objects. PLC-DUP has
	/// two rule sets.
	/// </summary>
	[TypeGuid("{2F0B6C1E-7A3D-4E59-9C84-0D25A6B1E025}")]
	public class DeviceServiceTestConstraints : IDeviceConstraintsProvider
	{
		/// <summary>
		/// The rules are built anew on each enumeration, using factories shared through the
		/// component manager.
		/// </summary>
		public IEnumerable<IDeviceConstraints> GetDevicesConstraints()
		{
			var devices = DeviceServiceTests.Component<IDeviceConstraintsFactory>();
			var match = DeviceServiceTests.Component<IMatchDeviceFactory>();
			var libraries = DeviceServiceTests.Component<ILibraryConstraintsFactory>();
			var objects = DeviceServiceTests.Component<IObjectConstraintsFactory>();
			var plc = match.Create(4096, "PLC-025");
			// The first set only allows IO-A (type 200) under PLC-025. It lets a type-77 connector
			// take at most one SLOT-B, excludes one vendor's libraries except a named one, and
			// filters the host device object type.
			yield return devices.CreateConstraints(plc,
				new[] { devices.CreateRelationship(plc, devices.CreateFilter(new[] { devices.CreateInclude(null, match.Create(200, "IO-A")) })) },
				connectorRelationships: new[] { devices.CreateConnectorRelationship(DeviceServiceTests.Component<IMatchConnectorFactory>().Create(77),
					devices.CreateFilter(new[] { devices.CreateInclude(null, match.Create(300, "SLOT-B"), 1) })) },
				libraryRelationship: libraries.CreateRelationship(libraries.CreateFilter(new[] {
					libraries.CreateExclude(DeviceServiceTests.Component<IMatchLibraryFactory>().Create("Acme"), new[] { "Acme Base" }) })),
				objectRelationship: objects.CreateRelationship(objects.CreateFilter(new[] {
					LmObject.Of<IObjectFactory>(new Dictionary<string, object> { ["ObjectType"] = typeof(HostDeviceObject) }) })));
			// The same controller is declared twice on purpose, so the service has two rule sets
			// for one controller.
			yield return devices.CreateConstraints(match.Create(4096, "PLC-DUP"), null, connectorRelationships: null);
			yield return devices.CreateConstraints(match.Create(4096, "PLC-DUP"), null, connectorRelationships: null);
		}
	}

	public class DeviceServiceTests
	{
		/// <summary>
		/// Takes the first implementation the component manager finds for T and returns its shared
		/// instance. This fails if there is none.
		/// </summary>
		internal static T Component<T>() => (T)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(T)).First());

		private static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		private static IDeviceIdentification Ident(int type, string id) =>
			LmObject.Of<IDeviceIdentification>(new Dictionary<string, object> { ["Type"] = type, ["Id"] = id, ["Version"] = "1.0" });

		/// <summary>
		/// Every object gets a new guid. If an identification is given, it is attached as a device
		/// property so the constraint checks can recognize the object as that device.
		/// </summary>
		private static Guid Add(int handle, Guid parent, IObject obj, IDeviceIdentification ident = null)
		{
			Guid guid = ObjectMgr.AddObject(handle, parent, Guid.NewGuid(), obj, "Object", -1);
			if (ident != null)
				((HostMetaObject)ObjectMgr.GetObjectToRead(handle, guid)).Properties =
					new IObjectProperty[] { LmObject.Of<IDeviceProperty>(new Dictionary<string, object> { ["DeviceIdentification"] = ident }) };
			return guid;
		}

		private static Guid AddDevice(int handle, Guid parent, IDeviceIdentification ident) => Add(handle, parent, new HostDeviceObject(ident), ident);

		private static IMetaObjectStub Stub(int handle, Guid guid) => ObjectMgr.GetMetaObjectStub(handle, guid);

		/// <summary>
		/// Match both reports whether it decided and returns hide through an out parameter. Each
		/// call here expects it to decide exactly when it hides.
		/// </summary>
		private static bool Hidden(IMetaObjectStub parent, IDeviceIdentification child, AddDeviceContext context = AddDeviceContext.CheckNotAddingPlc)
		{
			var catalogue = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory2>(new Guid("{9d4e8c61-45ca-4f80-a704-e7d4aaa4a77e}"));
			bool decided = catalogue.Match(parent, new HostDeviceDescription(child, null), null, out bool hide, context);
			Assert.Equal(decided, hide);
			return hide;
		}

		[Fact]
		public void DeviceCatalogue_HidesTheDevicesTheControllersRulesReject()
		{
			Guid plc = AddDevice(2501, Guid.Empty, Ident(4096, "PLC-025"));
			var connectorValues = new Dictionary<string, object> { ["ModuleType"] = 77 };
			// The connector needs its own meta object, which exists only after it has been added.
			// So the value is put into the dictionary after Add.
			Guid connector = Add(2501, plc, LmObject.Of<IExplicitConnector>(connectorValues));
			connectorValues["MetaObject"] = ObjectMgr.GetObjectToRead(2501, connector);
			Assert.False(Hidden(Stub(2501, plc), Ident(200, "IO-A")));
			// IO-Z is not in the controller's include list, so it is hidden.
			Assert.True(Hidden(Stub(2501, plc), Ident(201, "IO-Z")));
			// The connector takes one SLOT-B: the second is hidden; a device without a rule is shown.
			Assert.False(Hidden(Stub(2501, connector), Ident(300, "SLOT-B")));
			AddDevice(2501, connector, Ident(300, "SLOT-B"));
			// With one SLOT-B already under the connector, its limit of one is reached.
			Assert.True(Hidden(Stub(2501, connector), Ident(300, "SLOT-B")));
			// IO-A has no rule set of its own, so nothing under it is hidden.
			Assert.False(Hidden(Stub(2501, AddDevice(2501, plc, Ident(200, "IO-A"))), Ident(201, "IO-Z")));
			// An auto device is shown only on a device of its own kind.
			Assert.True(Hidden(Stub(2501, plc), Ident(200, "IO-A"), AddDeviceContext.CheckIsAutoDevice));
			// An auto device is hidden under a controller unless it is that same kind of
			// controller.
			Assert.False(Hidden(Stub(2501, plc), Ident(4096, "PLC-025"), AddDeviceContext.CheckIsAutoDevice));
		}

		[Fact]
		public void LibraryFilter_HidesTheExcludedVendorsLibrariesButItsExcepts()
		{
			Guid plc = AddDevice(2502, Guid.Empty, Ident(4096, "PLC-025"));
			// A plain folder under the controller serves as the parent that the library filter is
			// asked about.
			Guid libMan = Add(2502, plc, new HostFolderObject());
			var filter = ComponentManager.Singleton.CreateInstance<ILibraryFilterProvider>(new Guid("{bd7d72c9-05ec-49ed-affb-31746c476776}"));
			// The vendor in parentheses is written in lower case and is still excluded. The
			// excepted library stays visible, and other vendors are untouched.
			Assert.False(filter.DisplayLibrary(2502, libMan, "Acme IO, 1.0.0.0 (acme)", false));
			Assert.True(filter.DisplayLibrary(2502, libMan, "Acme Base, 1.0.0.0 (Acme)", false));
			Assert.True(filter.DisplayLibrary(2502, libMan, "Util, 1.0.0.0 (Other)", false));
		}

		[Fact]
		public void ObjectRelationshipCheck_RejectsTheExcludedObjectTypesUnderTheController()
		{
			Guid plc = AddDevice(2503, Guid.Empty, Ident(4096, "PLC-025"));
			IObject parent = ObjectMgr.GetObjectToRead(2503, plc).Object;
			var check = ComponentManager.Singleton.CreateInstance<IObjectRelationshipCheckProvider>(new Guid("{4974ff74-85e8-43ca-b7e2-c67eb503a30c}"));
			// The object filter lists the device object type, so the check handles it and refuses
			// it. A connector type is not covered, so it is left unhandled.
			check.CheckParentObjectAcceptance(2503, typeof(IDeviceObject), null, parent, -1, out bool handled, out bool acceptable);
			Assert.True(handled && !acceptable);
			check.CheckParentObjectAcceptance(2503, typeof(IExplicitConnector), null, parent, -1, out handled, out acceptable);
			Assert.False(handled);
		}

		[Fact]
		public void DeviceConstraintsService_TwoRuleSetsForOneController_Throw()
		{
			var service = Component<IDeviceConstraintsService>();
			// Two rule sets for one controller throw. A controller with no rules at all accepts
			// any library.
			Assert.Throws<NotExpectedMoreThatOneException>(() => service.VerifyLibraryIsAvailableToPlc(Ident(4096, "PLC-DUP"), "Util, 1.0.0.0 (Other)"));
			Assert.True(service.VerifyLibraryIsAvailableToPlc(Ident(4096, "PLC-NONE"), "Acme IO, 1.0.0.0 (Acme)"));
		}

		[Fact]
		public void CreateMatchDeviceCriteria_MatchesTheDeviceTheElementNames()
		{
			var create = Component<DeviceService.Services.ICreateMatchDeviceCriteria>();
			// Without a Version element, the criteria match any version of the same type and id.
			// With one, they reject the version 1.0 that Ident builds.
			MatchDeviceCriteria anyVersion = create.Execute(System.Xml.Linq.XElement.Parse("<Device><Type>4096</Type><Id>PLC-025</Id></Device>"));
			MatchDeviceCriteria oneVersion = create.Execute(System.Xml.Linq.XElement.Parse("<Device><Type>4096</Type><Id>PLC-025</Id><Version>2.0.0.0</Version></Device>"));
			Assert.True(anyVersion(Ident(4096, "PLC-025")));
			Assert.False(anyVersion(Ident(4096, "PLC-DUP")));
			Assert.False(oneVersion(Ident(4096, "PLC-025")));
		}
	}
}
