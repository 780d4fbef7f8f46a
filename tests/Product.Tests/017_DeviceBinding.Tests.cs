/*
 * Defines a test device that the host's object manager stores, and a binding class whose
 * attributes tie its properties to the device's parameters. It then drives the adapter made for
 * that binding through load, save, reload and verify, and checks the element-counting service.
 * TestDevice017 keeps its parameters in one dictionary that the connector's parameter set reads
 * through delegates. A value the adapter writes therefore shows up in Parameters, and a value the
 * test writes there is what the adapter reads back. Each test adds its devices under its own
 * project handle (1701, 1702), so their objects don't meet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeObject;
using DeviceBinding;
using DeviceBinding.AccessProviders;
using DeviceBinding.Mappings.Services;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// A device of the host's device repository: one bus connector holding the parameters given.
	/// </summary>
	public class TestDevice017 : IDeviceObject
	{
		public TestDevice017(string deviceId, params IParameter[] parameters)
		{
			// The parameters are keyed by their Id. Two parameters with the same id make
			// ToDictionary throw, so every id given must be unique.
			Parameters = parameters.ToDictionary(p => p.Id);
			DeviceIdentification = LmObject.Of<IDeviceIdentification>(new Dictionary<string, object> { ["Id"] = deviceId, ["Version"] = "1.0" });
			// The set's members read Parameters each time they are called, not a copy made here.
			// Changing an entry of Parameters after construction is therefore what the adapter
			// sees on its next load or reload.
			IParameterSet parameterSet = LmObject.Of<IParameterSet>(new Dictionary<string, object>
			{
				["Contains"] = (Func<long, bool>)Parameters.ContainsKey,
				["GetParameter"] = (Func<long, IParameter>)(id => Parameters[id]),
				["GetEnumerator"] = (Func<IEnumerator>)(() => Parameters.Values.GetEnumerator()),
			});
			// A single connector, id 1, on interface "Test.Bus", which is the interface named by
			// the binding's ConnectorBind attribute. Its host parameter set is the live set above.
			IConnector connector = LmObject.Of<IConnector>(new Dictionary<string, object> { ["ConnectorId"] = 1, ["Interface"] = "Test.Bus", ["HostParameterSet"] = parameterSet });
			// Each enumeration hands out a fresh enumerator over the one connector, so the
			// collection can be walked any number of times.
			Connectors = LmObject.Of<IConnectorCollection>(new Dictionary<string, object> { ["GetEnumerator"] = (Func<IEnumerator>)(() => new[] { connector }.GetEnumerator()) });
		}

		public Dictionary<long, IParameter> Parameters { get; }

		/// <summary>
		/// IsRangeType depends on min alone. A parameter has a range only when min is given, and
		/// max is then taken as given, possibly null. Speed (id 100) is made with the range 0 to
		/// 100, which the verifier test relies on.
		/// </summary>
		public static IParameter Parameter(long id, string value, string baseType, string min = null, string max = null) =>
			LmObject.Of<IParameter>(new Dictionary<string, object>
			{
				["Id"] = id, ["Value"] = value, ["BaseType"] = baseType, ["IsRangeType"] = min != null, ["MinValue"] = min, ["MaxValue"] = max,
				["SubElements"] = LmObject.Of<IDataElementCollection>(new Dictionary<string, object>()),
			});

		/// <summary>
		/// Adds the device to the project as the host's device repository does, with its identification as a property.
		/// </summary>
		public Guid AddTo(int projectHandle)
		{
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			// The device goes to the project's root (parent Guid.Empty) under a fresh guid and the
			// name "Device". The guid that AddObject returns is the one handed back and used by
			// the tests.
			Guid guid = objectMgr.AddObject(projectHandle, Guid.Empty, Guid.NewGuid(), this, "Device", -1);
			((HostMetaObject)objectMgr.GetObjectToRead(projectHandle, guid)).Properties =
				new IObjectProperty[] { LmObject.Of<IDeviceProperty>(new Dictionary<string, object> { ["DeviceIdentification"] = DeviceIdentification }) };
			return guid;
		}

		public IMetaObject MetaObject { get; set; }

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public IEmbeddedObject[] EmbeddedObjects => null;
		public string GetPositionText(long nPosition) => null;
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;
		public bool CanRename => true;
		public bool AcceptsParentObject(IObject parentObject) => true;
		public bool CheckName(string stName) => true;

		public IDeviceIdentification DeviceIdentification { get; }

		public IConnectorCollection Connectors { get; }

		public ICustomItemList CustomItems => null;

		public bool AllowsDirectCommunication => false;

		public ICommunicationSettings CommunicationSettings => null;

		public System.Collections.Specialized.NameValueCollection Attributes => null;

		public bool Disable { get; set; }

		public IDeviceInfo DeviceInfo => null;
	}

	[DeviceBind("dev-017")]
	[ConnectorBind("Test.Bus")]
	public class SpeedBinding017 : IDeviceBinding
	{
		/// <summary>
		/// Speed maps to parameter 100 of the bound connector. The device stores it as "42", so a
		/// fresh load gives 42.
		/// </summary>
		[ParameterBind(100)]
		public int Speed { get; set; }

		/// <summary>
		/// The mask selects the bit of value 4 in parameter 101. The stored "5" (binary 101) has
		/// that bit set and loads as true. Writing false clears only that bit, giving 5 &amp; ~4 =
		/// 1, which is the "1" asserted after the save.
		/// </summary>
		[ParameterBind(101)]
		[MaskedAccessProvider(4)]
		public bool Enabled { get; set; }

		public IMetaObject MetaObject { get; private set; }

		/// <summary>
		/// Stores the meta object that it is handed. Nothing else in this class reads it.
		/// </summary>
		public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
	}

	public class DeviceBindingTests
	{
		/// <summary>
		/// Takes the first IDeviceAdapterFactory implementation that the component manager knows,
		/// gets its shared instance and has it create an adapter typed to SpeedBinding017.
		/// </summary>
		public static IDeviceAdapter Adapter() =>
			((IDeviceAdapterFactory)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(IDeviceAdapterFactory)).First())).Create<SpeedBinding017>();

		/// <summary>
		/// The device every test in this class binds: id "dev-017", Speed at "42" with the range 0
		/// to 100, and parameter 101 at "5", which holds the masked flag.
		/// </summary>
		public static TestDevice017 Device() =>
			new TestDevice017("dev-017", TestDevice017.Parameter(100, "42", "INT", "0", "100"), TestDevice017.Parameter(101, "5", "DWORD"));

		[Fact]
		public void Adapter_LoadsSavesAndReloadsTheBoundParametersThroughTheTypedProviders()
		{
			TestDevice017 device = Device();
			Guid guid = device.AddTo(1701);
			IMetaObjectStub stub = Stubber.ToStub(1701, guid);
			IDeviceAdapter adapter = Adapter();
			Assert.True(adapter.IsValidDevice(stub));
			// The device yields exactly one binding, because it has one connector on the bound
			// interface.
			Assert.Equal(1, adapter.CountDevices(stub));

			// The mask provider reads one bit of the stored number and keeps the others when it writes.
			SpeedBinding017 binding = (SpeedBinding017)adapter.LoadDevices(stub).Single();
			// 42 comes straight from parameter 100. true comes from bit 4 of the stored 5.
			Assert.Equal((42, true), (binding.Speed, binding.Enabled));
			binding.Speed = 7;
			binding.Enabled = false;
			adapter.SaveDevice(binding);
			// Speed is written back as the text "7". Enabled false leaves 5 & ~4 = 1 in parameter
			// 101, so the other bits of the stored number survive.
			Assert.Equal(("7", "1"), (device.Parameters[100].Value, device.Parameters[101].Value));

			// This writes past the adapter, straight into the device's dictionary. The reload must
			// read the device again rather than keep the value it saved last.
			device.Parameters[100].Value = "9";
			adapter.ReloadDevice(binding);
			Assert.Equal(9, binding.Speed);

			// A device of another id has nothing to bind.
			Assert.Empty(adapter.LoadDevices(Stubber.ToStub(1701, new TestDevice017("other", TestDevice017.Parameter(100, "1", "INT")).AddTo(1701))));
		}

		[Fact]
		public void MasterVerifier_PostsOutOfRangeValuesOfTheDescriptionAtTheDevice()
		{
			Guid guid = Device().AddTo(1702);
			IDeviceAdapter adapter = Adapter();
			SpeedBinding017 binding = (SpeedBinding017)adapter.LoadDevices(Stubber.ToStub(1702, guid)).Single();
			var posted = new List<IMessage>();
			// Only messages for this device are collected. Messages that other objects post during
			// the test don't disturb the single-message check below.
			MessageAddedEventHandler onAdded = (category, message) => posted.AddRange(message.ObjectGuid == guid ? new[] { message } : new IMessage[0]);
			IMessageStorage storage = ComponentManager.Singleton.GetSystemInstance<IMessageStorage>();
			storage.MessageAdded += onAdded;
			try
			{
				// The verifier answers whether it found faults; in range, nothing is posted.
				Assert.False(adapter.Verifier(binding));
				// Asked about a single property, the verifier answers with the message it found,
				// or null when the property is fine. Speed 42 lies inside 0 to 100.
				Assert.Null(adapter.Verifier(binding, "Speed"));
				// 150 is above the parameter's maximum of 100.
				binding.Speed = 150;
				Assert.True(adapter.Verifier(binding));
			}
			finally
			{
				// Unhooked in finally, so no later test keeps adding to this list.
				storage.MessageAdded -= onAdded;
			}
			// The verifier ran three times, and only the out-of-range run posted, so exactly one
			// message arrived.
			IMessage error = Assert.Single(posted);
			Assert.Equal((guid, Severity.Error), (error.ObjectGuid, error.Severity));
			Assert.Contains("150", error.Text);
			// The handler is gone by now. The per-property query is compared only by its text,
			// which matches the posted fault.
			Assert.Equal(error.Text, adapter.Verifier(binding, "Speed").Text);
		}

		[Fact]
		public void CountElementsOfType_MultipliesTheArrayDimensionsWithConstantBordersResolvedInTheScope()
		{
			Guid app = Guid.NewGuid(), scope = Guid.NewGuid();
			// Local helpers build expressions from text, and dimensions from a lower and an upper
			// border.
			IExpression Expr(string text) => LmObject.Of<IExpression>(new Dictionary<string, object> { ["Text"] = text });
			IArrayDimension Dim(IExpression lower, IExpression upper) => LmObject.Of<IArrayDimension>(new Dictionary<string, object> { ["LowerBorder"] = lower, ["UpperBorder"] = upper });
			// The constant MAX, whose variable starts at the expression "3". The upper border
			// "MAX" of the second dimension resolves to this value.
			IIdentifierInfo constant = LmObject.Of<IIdentifierInfo>(new Dictionary<string, object> { ["Variable"] = LmObject.Of<IVariable>(new Dictionary<string, object> { ["Initial"] = Expr("3") }) });
			var languageModel = (HostLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();
			// A precompile context is registered for the made-up application id. Its lookup
			// answers only for the name "MAX" in the given scope. Any other name or scope gets an
			// empty array, which the last assertion exploits.
			languageModel.PrecompileContexts[app] = LmObject.Of<IPreCompileContext>(new Dictionary<string, object>
			{
				["GetIdentifierInfo"] = (Func<Guid, string, IIdentifierInfo[]>)((s, name) => s == scope && name == "MAX" ? new[] { constant } : new IIdentifierInfo[0]),
			});
			try
			{
				// ARRAY[1..4, 0..MAX] with MAX = 3; a type that is no array counts once.
				IArrayType array = LmObject.Of<IArrayType>(new Dictionary<string, object>
				{
					["Dimensions"] = new[] { Dim(LmObject.Of<ILiteralExpression>(new Dictionary<string, object> { ["LongValue"] = 1L }), Expr("4")), Dim(Expr("0"), Expr("MAX")) },
				});
				// The array's first dimension has a literal lower border (1) and an expression
				// upper border ("4"), so both kinds of border are read. The counting service is
				// found like the adapter factory: the first implementation, as a shared instance.
				var count = (ICountElementsOfType)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(ICountElementsOfType)).First());
				// (4 − 1 + 1) × (3 − 0 + 1) = 4 × 4 = 16. A plain type with no dimensions counts
				// as one element.
				Assert.Equal(16, count.Execute(app, scope, array));
				Assert.Equal(1, count.Execute(app, scope, LmObject.Of<IType>(new Dictionary<string, object>())));
				// In a fresh scope, MAX resolves to nothing, and the service throws instead of
				// counting the second dimension.
				Assert.Throws<InvalidOperationException>(() => count.Execute(app, Guid.NewGuid(), array));
			}
			finally
			{
				// The context is removed again, so the shared language model manager doesn't keep
				// the made-up application.
				languageModel.PrecompileContexts.Remove(app);
			}
		}
	}
}
