/*
 * Tests the DNP3 client plug-in. It covers the editor factories that choose by device id and
 * module id, the client's general parameters page, the update-parameter provider, and the
 * outstation request and mapping bindings with their verifiers. Device builds a fake device object
 * whose identification becomes a module identification once a module id is given. The editor-frame
 * test sits in the ScriptEngine collection, so xUnit never runs it in parallel with other tests in
 * that collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DeviceBinding;
using Dnp3.Client.Bindings;
using Dnp3.Client.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.UpdateParameters;
using Xunit;

namespace Product.Tests
{
	public class Dnp3ClientTests
	{
		private static IDeviceObject Device(string id, string moduleId)
		{
			var values = new Dictionary<string, object> { ["Id"] = id, ["ModuleId"] = moduleId };
			// A null module id gives a plain device identification. Any other value gives a module
			// identification that carries ModuleId.
			IDeviceIdentification identification = moduleId == null ? LmObject.Of<IDeviceIdentification>(values) : LmObject.Of<IModuleIdentification>(values);
			return LmObject.Of<IDeviceObject>(new Dictionary<string, object> { ["DeviceIdentification"] = identification });
		}

		[Fact]
		public void EditorFactories_TakeTheClientItsOutstationsAndItsTerminalEachByModule()
		{
			var factories = new[] { "{e9b020f8-5bb4-4c90-85f4-2c925fd05c8c}", "{03e670e3-0d13-427b-ac6c-401dc0e25725}", "{530984a0-b986-4223-850b-465f12841821}" }
				.Select(guid => ComponentManager.Singleton.CreateInstance<IDeviceEditorFactory>(new Guid(guid))).ToArray();
			// GetMatch returns 1000 for a device the factory takes and -1 for one it does not.
			int[] Matches(IDeviceObject device) => factories.Select(f => f.GetMatch(device)).ToArray();

			Assert.Equal(new[] { 1000, -1, -1 }, Matches(Device("1026 8002", null)));
			Assert.Equal(new[] { -1, 1000, -1 }, Matches(Device("1026 8002", "0")));
			Assert.Equal(new[] { -1, -1, 1000 }, Matches(Device("1026 8002", "1")));
			// Any other device id matches none of the factories, whatever its module id.
			Assert.Equal(new[] { -1, -1, -1 }, Matches(Device("1026 8001", "0")));
			Assert.Equal("Dnp3.Client.ModulePages.TerminalDeviceEditor", factories[2].Create(Device("1026 8002", "1"), null).GetType().FullName);
		}

		// The client's editor page, laid out from its resources, shows the client's address under the parameter's name.
		[Fact]
		public void ClientEditor_ShowsTheSourceAddressUnderItsLabel()
		{
			// The address parameter holds "3" in a range of 0 to 65535 and is shown under the name
			// P0.
			IParameter address = LmObject.Of<IParameter>(new Dictionary<string, object>
			{
				["Id"] = 0L, ["Value"] = "3", ["DefaultValue"] = "3", ["BaseType"] = "DINT", ["VisibleName"] = "P0", ["IsRangeType"] = true, ["MinValue"] = "0", ["MaxValue"] = "65535",
				["SubElements"] = LmObject.Of<IDataElementCollection>(new Dictionary<string, object>()),
			});
			var device = new TestDevice017("1026 8002", address);
			IConnector connector = device.Connectors.Cast<IConnector>().Single();
			IConnector client = LmObject.Of<IConnector>(new Dictionary<string, object> { ["ConnectorId"] = 1, ["Interface"] = "Pelrito.DNP3_CLIENT", ["HostParameterSet"] = connector.HostParameterSet });
			// The property's backing field is set by reflection, so the device lists only the
			// client connector. That connector carries the DNP3 client interface and reuses the
			// first connector's parameter set.
			typeof(TestDevice017).GetField("<Connectors>k__BackingField", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
				.SetValue(device, LmObject.Of<IConnectorCollection>(new Dictionary<string, object> { ["GetEnumerator"] = (Func<System.Collections.IEnumerator>)(() => new[] { client }.GetEnumerator()) }));
			Guid guid = device.AddTo(2701);
			var objects = ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.Core.Objects.IObjectManager>();
			Func<PELTELOR.ElreVia.Core.Objects.IMetaObject> read = () => objects.GetObjectToRead(2701, guid);
			// The fake editor reads and modifies through the same delegate, so the page sees the
			// device just added to project 2701.
			var editor = LmObject.Of<PELTELOR.ElreVia.Core.Objects.IEditor>(new Dictionary<string, object> { ["ProjectHandle"] = 2701, ["ObjectGuid"] = guid, ["GetObjectToRead"] = read, ["GetObjectToModify"] = read });
			var page = new Dnp3.Client.ModulePages.DnpClientGeneralParametersPage(LmObject.Of<IDeviceEditorFrame>(new Dictionary<string, object> { ["Editor"] = editor }));

			Assert.Equal("Address", page.Control.Controls.Find("addressGroup", true).Single().Text);
			Assert.Equal("P0", page.Control.Controls.Find("sourceAddressLabel", true).Single().Text);
			// The numeric box shows the parameter's value 3 as a decimal.
			Assert.Equal(3m, ((UtilityUI.Controls.NumericUpDownExtended)page.Control.Controls.Find("sourceAddressNud", true).Single()).Value);
		}

		[Fact]
		public void UpdateParameterProvider_OffersOnlyTheOutstationMappings()
		{
			var provider = ComponentManager.Singleton.CreateInstance<IBindingTypeProvider>(new Guid("{4b384ea8-f86e-40ae-b49b-902a8a25e6c4}"));
			Assert.Equal(new[] { typeof(OutstationMappingBinding) }, provider.GetBindingsForUpdate());
		}

		[Fact]
		public void CustomRequest_QualifierPicksItsByteWidthAndDecidesWhichBoundsAreEditable()
		{
			// A range from 10 to 200 fits in 8 bits. Raising Stop to 300 goes past 255 and
			// switches the width to 16 bits.
			var request = new OutstationCustomRequestBinding { Qualifier = Dnp3Qualifier.Range, Start = 10, Stop = 200 };
			Assert.Equal(Dnp3QualifierDD.Range8Bits, request.QualifierDD);
			request.Stop = 300;
			Assert.Equal(Dnp3QualifierDD.Range16Bits, request.QualifierDD);
			// After Count16Bits is chosen, a count of 255 fits in 8 bits. The request narrows to
			// Count8Bits and its Qualifier follows to Count.
			request.QualifierDD = Dnp3QualifierDD.Count16Bits;
			request.Count = 255;
			Assert.Equal((Dnp3Qualifier.Count, Dnp3QualifierDD.Count8Bits), (request.Qualifier, request.QualifierDD));

			// Count leaves only the count editable and shown; All leaves none.
			bool[] ReadOnly() => new[] { 3, 4, 5 }.Select(i => new ReadOnlyPropertyVerifierAttribute(i).IsReadOnly(request)).ToArray();
			bool[] Hidden() => new[] { 3, 4, 5 }.Select(i => new ObfuscatedPropertyVerifierAttribute(i).IsObfuscated(request)).ToArray();
			Assert.Equal(new[] { true, true, false }, ReadOnly());
			Assert.Equal(new[] { true, true, false }, Hidden());
			request.Qualifier = Dnp3Qualifier.All;
			Assert.Equal(new[] { true, true, true }, ReadOnly());
			// Under All, property 6 is read-only but still shown.
			Assert.True(new ReadOnlyPropertyVerifierAttribute(6).IsReadOnly(request));
			Assert.False(new ObfuscatedPropertyVerifierAttribute(6).IsObfuscated(request));
		}

		[Fact]
		public void CustomRequestVerifiers_RejectAQualifierTheGroupLacksAndARangeThatEndsBeforeItStarts()
		{
			// For this object variation All is accepted and Range is refused. The refusal message
			// names 60.
			var request = new OutstationCustomRequestBinding { ObjectVariation = 6001, Qualifier = Dnp3Qualifier.All };
			var qualifier = new QualifierVerifierAttribute();
			Assert.True(qualifier.Verifier(request));
			request.Qualifier = Dnp3Qualifier.Range;
			Assert.False(qualifier.Verifier(request));
			Assert.Contains("60", qualifier.FullMessage);

			var stop = new RangeStopVerifierAttribute();
			request.Start = 5;
			request.Stop = 5;
			// A range where stop equals start passes. Only a stop below the start fails.
			Assert.True(stop.Verifier(request));
			request.Stop = 4;
			Assert.False(stop.Verifier(request));
			// A range that ends before it starts counts as an error, yet it does not block saving.
			Assert.Equal((Severity.Error, false), (stop.Severity, stop.IsDeniedSave));
			request.Qualifier = Dnp3Qualifier.Count;
			// Under the Count qualifier the stop check is skipped, so Start 5 with Stop 4 passes.
			Assert.True(stop.Verifier(new OutstationCustomRequestBinding { Qualifier = Dnp3Qualifier.Count, Start = 5, Stop = 4 }));
		}

		[Fact]
		public void Mapping_ShowsNoIndexRangeWithoutAVariableUnderTheLocalizedHeader()
		{
			var mapping = new OutstationMappingBinding { DnpIndex = 10 };
			// Without a variable, the mapping shows "-" as its range even though a DNP index is
			// set.
			Assert.Equal("-", mapping.Range);
			Assert.Equal("Start address", ((DisplayNameAttribute)typeof(OutstationMappingBinding).GetProperty("Range").GetCustomAttributes(typeof(DisplayNameAttribute), true).Single()).DisplayName);
		}

		[Fact]
		public void Outstation_VerifiesConfirmationTimeoutAndRetriesOnlyWhileConfirmationsAreSent()
		{
			// With confirmations never sent, parameters 7 and 8 are skipped during verification
			// while others such as 5 are still checked. Switching to Always brings 7 back.
			var outstation = new OutstationBinding { SendsConfirmedUserDataFrames = Dnp3ConfirmationMode.Never };
			IPropertyDescription Parameter(long id) => LmObject.Of<IPropertyDescription>(new Dictionary<string, object> { ["ParameterId"] = (long?)id });
			Assert.False(outstation.AllowVerify(Parameter(7)));
			Assert.False(outstation.AllowVerify(Parameter(8)));
			Assert.True(outstation.AllowVerify(Parameter(5)));
			outstation.SendsConfirmedUserDataFrames = Dnp3ConfirmationMode.Always;
			Assert.True(outstation.AllowVerify(Parameter(7)));
		}
	}

	[Collection("ScriptEngine")]
	public class Dnp3ClientEditorTests
	{
		// The device editor frame opens the editors of the client and its outstation, added by the program from their descriptions, with
		// their pages laid out from their resources.
		[Fact]
		public void DeviceEditorFrame_OpensTheClientAndOutstationEditorsWithTheirPages()
		{
			// Each expected line names an editor and, in order, the pages it opened for the device
			// of type 1026 built from those binding types.
			Assert.Equal(new[] { "DnpClientDeviceEditor: DnpClientGeneralParametersPage", "OutstationDeviceEditor: OutstationApplicationLayerPage, OutstationDataLinkLayerPage, OutstationMappingPage, OutstationCustomRequestPage" },
				BindingDevices.OpenEditors(new string[0], (1026, new[] { typeof(Dnp3ClientBinding) }), (1026, new[] { typeof(OutstationBinding), typeof(OutstationMappingBinding), typeof(OutstationCustomRequestBinding) })));
		}
	}
}
