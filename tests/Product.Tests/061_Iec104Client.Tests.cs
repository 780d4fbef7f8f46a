/*
 * Exercises the IEC 104 client components through the component manager: its editor factories, the
 * diagnostic variable of its station bindings, the sector mapping binding and the two parameter
 * pages of the sector. Components are created from their registered GUIDs and fed small fakes
 * built by LmObject.Of from name-to-value dictionaries. An entry changed in such a dictionary
 * after creation is seen by the component. The page test builds a one-connector device, adds it
 * under project handle 6101 and opens the pages on an editor frame whose read and modify calls
 * return the same object, so a save shows up on the device's parameters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CodeBaseUI.Grid;
using DeviceBinding;
using DeviceBinding.Mappings;
using Iec104.Client.Bindings;
using Iec104.Client.Bindings.Verifiers;
using Iec104.Client.ModulePages;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.Diagnostic;
using UtilityUI.Controls;
using Xunit;

namespace Product.Tests
{
	public class Iec104ClientTests
	{
		[Fact]
		public void EditorFactories_ClaimTheControlledStationAndTheSectorModulesOfTheClient()
		{
			var station = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{6c6b4a87-4711-4935-aacd-e619e073d813}"));
			var sector = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("19dcd7a0-b601-4607-b936-b4fdfdc38c88"));
			// Builds a module object for the given device id and module id; the factories are
			// asked about these, not about whole devices.
			Func<string, string, IDeviceObject> module = (device, id) => new HostDeviceObject(new HostModuleIdentification(4096, device, "1.0", id));

			// GetMatch returns 1000 for a module a factory claims and -1 otherwise: the station
			// factory takes module "0" of the client device, the sector factory module "1".
			Assert.Equal(1000, station.GetMatch(module("160E 1042", "0")));
			Assert.Equal(-1, station.GetMatch(module("160E 1042", "1")));
			Assert.Equal(1000, sector.GetMatch(module("160E 1042", "1")));
			// The same module of the IEC 104 server and the client device itself are left to others.
			Assert.Equal(-1, station.GetMatch(module("160E 1041", "0")));
			// A device identification with no module id is refused, even with the client's device
			// id.
			Assert.Equal(-1, sector.GetMatch(new HostDeviceObject(new HostDeviceIdentification(4096, "160E 1042", "1.0"))));
			// Create is given a matching module and a null second argument, and must return the
			// concrete editor type.
			Assert.IsType<ControlledStationDeviceEditor>(station.Create(module("160E 1042", "0"), null));
			Assert.IsType<SectorDeviceEditor>(sector.Create(module("160E 1042", "1"), null));
		}

		[Fact]
		public void StationBindings_KeepTheDiagnosticVariableInAMappingVariableFromTheHost()
		{
			// Both station bindings must behave alike, so one loop runs the same check over each
			// GUID.
			foreach (string guid in new[] { "{484BB894-F08F-4284-AB8C-5200331893D1}", "{ADA9C84F-B03F-409D-ACC6-E3E752339E2E}" })
			{
				var binding = (IDeviceDiagnostic)ComponentManager.Singleton.CreateInstance(new Guid(guid));
				binding.DiagnosticVariable = "Diag.Client";
				// The mapping variable is not on IDeviceDiagnostic, so dynamic reaches it; setting
				// DiagnosticVariable must put the same text into its VariableName.
				Assert.Equal("Diag.Client", (string)((dynamic)binding).DiagnosticMappingVariable.VariableName);
			}
			// The diagnostic form plugin of the client must report the Client kind.
			var diagnostics = (IDiagnosticVariableFormPluginProvider)ComponentManager.Singleton.CreateInstance(new Guid("{aecdedae-1e28-45f7-9ff7-b925c3c3f78d}"));
			Assert.Equal(DiagnosticKind.Client, diagnostics.DiagnosticKind);
		}

		[Fact]
		public void SectorMapping_SpansTheVariableSizeAndLocksTheQualityForTypesWithoutOne()
		{
			var binding = new SectorMappingBinding { ObjectAddress = 100, ObjectType = 1 };
			var variable = new Dictionary<string, object> { ["Size"] = 0 };
			// The mapping variable is put in through reflection and backed by the variable
			// dictionary, so the later change of Size reaches the binding without setting it
			// again.
			typeof(SectorMappingBinding).GetProperty(nameof(binding.MappingVariable)).SetValue(binding, LmObject.Of<IMappingVariable>(variable));
			// A size of 0 gives no range and shows "-".
			Assert.Equal("-", binding.Range);
			variable["Size"] = 4;
			// With address 100 and size 4 the range runs to 100 + 4 - 1 = 103, and GetMapRange
			// reports the same size.
			Assert.Equal("100..103", binding.Range);
			Assert.Equal(4, binding.GetMapRange().Size);

			// The verifier attribute sits on the QualityVariable property and is asked about the
			// binding's current ObjectType.
			var quality = typeof(SectorMappingBinding).GetProperty(nameof(binding.QualityVariable)).GetCustomAttribute<ReadOnlyQualityVariableVerifierAttribute>();
			// For type 1 neither check holds; after the type changes to 14 both hold, so the
			// quality field is locked for that type.
			Assert.False(quality.IsReadOnly(binding) || quality.IsObfuscated(binding));
			binding.ObjectType = 14;
			Assert.True(quality.IsReadOnly(binding) && quality.IsObfuscated(binding));
			// The Size property must carry the display name "Size".
			Assert.Equal("Size", typeof(SectorMappingBinding).GetProperty(nameof(binding.Size)).GetCustomAttribute<DisplayNameLocalizedAttribute>().DisplayName);
		}

		[Fact]
		public void SectorEditor_EditsTheDataLinkAndApplicationLayersOfTheSectorApart()
		{
			// Builds a parameter fake whose value is also its default, with a 0..65535 range and
			// no sub-elements.
			IParameter Param(long id, string value, string baseType) => LmObject.Of<IParameter>(new Dictionary<string, object>
			{
				["Id"] = id, ["Value"] = value, ["DefaultValue"] = value, ["BaseType"] = baseType, ["VisibleName"] = "P" + id, ["IsRangeType"] = true, ["MinValue"] = "0", ["MaxValue"] = "65535",
				["SubElements"] = LmObject.Of<IDataElementCollection>(new Dictionary<string, object>()),
			});
			// Parameter 10 feeds the data-link page and parameter 100 the application page, as the
			// assertions below show.
			var device = new TestDevice017("160E 1042", Param(10, "5", "INT"), Param(100, "30", "UDINT"), Param(101, "60", "UDINT"), Param(102, "10", "UDINT"), Param(103, "FALSE", "BOOL"));
			// The sector is module 1 of the client, its parameters sit on its controlled station connector.
			IConnector connector = device.Connectors.Cast<IConnector>().Single();
			// The sector connector shares the HostParameterSet of the device connector, so values
			// the pages write land in device.Parameters.
			IConnector sector = LmObject.Of<IConnector>(new Dictionary<string, object> { ["ConnectorId"] = 1, ["Interface"] = "Pelrito.IEC104_CONTROLLED_STATION", ["HostParameterSet"] = connector.HostParameterSet });
			// Writes the backing field of the named auto-property directly; this replaces the test
			// device's connectors and identification.
			Action<string, object> set = (field, value) => typeof(TestDevice017).GetField("<" + field + ">k__BackingField", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(device, value);
			set("Connectors", LmObject.Of<IConnectorCollection>(new Dictionary<string, object> { ["GetEnumerator"] = (Func<IEnumerator>)(() => new[] { sector }.GetEnumerator()) }));
			set("DeviceIdentification", new HostModuleIdentification(4096, "160E 1042", "1.0", "1"));
			// Adding the device under handle 6101 gives the GUID that the editor fake refers to.
			Guid guid = device.AddTo(6101);
			IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			Func<IMetaObject> read = () => objectMgr.GetObjectToRead(6101, guid);
			// Read and modify both hand back the same meta object, so what Save writes is what the
			// assertions read.
			IEditor editor = LmObject.Of<IEditor>(new Dictionary<string, object> { ["ProjectHandle"] = 6101, ["ObjectGuid"] = guid, ["GetObjectToRead"] = read, ["GetObjectToModify"] = read });
			IDeviceEditorFrame frame = LmObject.Of<IDeviceEditorFrame>(new Dictionary<string, object> { ["Editor"] = editor });

			var dataLink = new SectorDataLinkLayerPage(frame);
			var application = new SectorApplicationLayerPage(frame);
			// Both pages are built on the same frame but report their own names.
			Assert.Equal(("Sector Data Link Layer", "Sector Application Layer"), (dataLink.PageName, application.PageName));
			NumericUpDownExtended Numeric(Control page, string name) => (NumericUpDownExtended)page.Controls.Find(name, true).Single();
			// Controls are found by name anywhere in each page; the data-link page shows the 5 of
			// parameter 10 and the application page the 30 of parameter 100.
			Assert.Equal(5m, Numeric(dataLink.Control, "commonAddressASDUControl").Value);
			Assert.Equal(30m, Numeric(application.Control, "generalInterrogationPeriodControl").Value);

			Numeric(application.Control, "generalInterrogationPeriodControl").Value = 45;
			// Saving the application page writes 45 into parameter 100 and leaves parameter 10,
			// which belongs to the other page, at 5.
			application.Save();
			Assert.Equal("45", device.Parameters[100].Value);
			Assert.Equal("5", device.Parameters[10].Value);
		}
	}

	/// <summary>
	/// Tests in the ScriptEngine collection share one xUnit collection, so they do not run in
	/// parallel with one another.
	/// </summary>
	[Collection("ScriptEngine")]
	public class Iec104ClientEditorTests
	{
		// The device editor frame opens the editors of the controlled station and the sector (the client itself has no editor of its own), added by the program from their descriptions, with their pages.
		[Fact]
		public void DeviceEditorFrame_OpensTheEditorsWithTheirPages()
		{
			// The client binding's entry is "-" since it has no editor; the other two list each
			// editor with its pages in order.
			Assert.Equal(new[] { "-", "ControlledStationDeviceEditor: ControlledStationDataLinkLayerPage", "SectorDeviceEditor: SectorMappingPage, SectorDataLinkLayerPage, SectorApplicationLayerPage" },
				BindingDevices.OpenEditors(new[] { "Iec104Type" }, (1027, new[] { typeof(Iec104.Client.Bindings.Iec104ClientBinding) }), (1027, new[] { typeof(Iec104.Client.Bindings.ControlledStationBinding), typeof(Iec104.Client.Bindings.ControlledStationSettingsBinding) }), (1027, new[] { typeof(Iec104.Client.Bindings.SectorSettingsBinding), typeof(Iec104.Client.Bindings.SectorMappingBinding) })));
		}
	}
}
