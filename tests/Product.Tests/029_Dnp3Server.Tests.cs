/*
 * Tests DNP3 server parts: the editor factories, and the verifier attributes on
 * ClientConnectedMappingBinding. The factory test checks which device or module each factory
 * claims, with 1000 for a claimed object and -1 otherwise. The verifier tests read each attribute
 * from its property by reflection and feed it mapping bindings built by Mapping. The group fields
 * hold the group times 100 plus the variation, so 3001 is group 30 and 1002 is group 10. The last
 * class opens the server and client editors through the device editor frame and runs in the shared
 * ScriptEngine collection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using DeviceBinding;
using DeviceBinding.Mappings;
using DeviceBinding.Verifiers;
using Dnp3.Server.Bindings;
using Dnp3.Server.Bindings.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	public class Dnp3ServerTests
	{
		/// <summary>
		/// A mapping entry as the device adapter builds it, with a value variable that answers as given.
		/// </summary>
		private static ClientConnectedMappingBinding Mapping(int staticGroup, int eventGroup, Dnp3EventClass eventClass = Dnp3EventClass.Class0, Dictionary<string, object> variable = null)
		{
			// An event group of 0 stands for a mapping without an event object, as the event class
			// test relies on.
			var binding = new ClientConnectedMappingBinding { StaticGroupDefaultVariation = staticGroup, EventGroupDefaultVariation = eventGroup, EventClass = eventClass };
			if (variable != null)
			{
				// Sets MappingVariable by reflection. LmObject.Of builds an IMappingVariable that
				// answers from the dictionary, so a test can change an answer later by editing the
				// dictionary, as the constant test does.
				typeof(ClientConnectedMappingBinding).GetProperty(nameof(binding.MappingVariable)).SetValue(binding, LmObject.Of<IMappingVariable>(variable));
			}
			return binding;
		}

		/// <summary>
		/// Returns the attribute on the named property, or null if the property has none; it throws
		/// if the property does not exist.
		/// </summary>
		private static T Verifier<T>(string property) where T : Attribute => typeof(ClientConnectedMappingBinding).GetProperty(property).GetCustomAttribute<T>();

		[Fact]
		public void EditorFactories_ClaimTheServerDeviceAndItsConnectedClientModule()
		{
			// Each factory is created from its component id.
			var server = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{a01cc449-9354-4c6c-b834-b924e478f681}"));
			var client = (IDeviceEditorFactory)ComponentManager.Singleton.CreateInstance(new Guid("{1707aee3-9bf8-486e-8d79-26af7f6b02b7}"));
			var serverDevice = new HostDeviceObject(new HostDeviceIdentification(4096, "1026 8001", "1.0"));
			Func<string, IDeviceObject> module = id => new HostDeviceObject(new HostModuleIdentification(4096, "1026 8001", "1.0", id));

			// The server factory claims only the device itself, with 1000. It refuses module "0"
			// of the same device and a device with another Id.
			Assert.Equal(1000, server.GetMatch(serverDevice));
			Assert.Equal(-1, server.GetMatch(module("0")));
			Assert.Equal(-1, server.GetMatch(new HostDeviceObject(new HostDeviceIdentification(4096, "1026 8002", "1.0"))));
			// The client factory claims only module "0" of that device; it refuses another module
			// id and the device itself.
			Assert.Equal(1000, client.GetMatch(module("0")));
			Assert.Equal(-1, client.GetMatch(module("1")));
			Assert.Equal(-1, client.GetMatch(serverDevice));
			Assert.IsType<Dnp3.Server.ModulePages.ClientConnectedDeviceEditor>(client.Create(module("0"), null));
		}

		[Fact]
		public void EventClassVerifier_AsksForAnEventObjectForClasses1To3AndClass0ForInputs()
		{
			var verifier = Verifier<EventClassVerifierAttribute>(nameof(ClientConnectedMappingBinding.EventClass));

			// An input group (3001) in class 0 needs no event object.
			Assert.True(verifier.Verifier(Mapping(3001, 0, Dnp3EventClass.Class0)));
			// Only the output groups 10 and 40 may leave class 0 without an event object.
			Assert.True(verifier.Verifier(Mapping(1002, 0, Dnp3EventClass.NoClass0)));
			Assert.False(verifier.Verifier(Mapping(3001, 0, Dnp3EventClass.NoClass0)));
			Assert.Equal(Severity.Error, verifier.Severity);
			// Classes 1 to 3 need an event object, so event group 0 fails and 3201 passes.
			// NoClass0 fails for an input group even when an event object is given.
			Assert.False(verifier.Verifier(Mapping(3001, 0, Dnp3EventClass.Class2)));
			Assert.False(string.IsNullOrEmpty(verifier.FullMessage));
			Assert.True(verifier.Verifier(Mapping(3001, 3201, Dnp3EventClass.Class2)));
			Assert.False(verifier.Verifier(Mapping(3001, 3201, Dnp3EventClass.NoClass0)));
		}

		[Fact]
		public void DeadBandTypeVerifier_AllowsADeadBandOnlyOnAnalogInputsAndNoIntegratedOneOnCounters()
		{
			var verifier = Verifier<DeadBandTypeVerifierAttribute>(nameof(ClientConnectedMappingBinding.DeadBandType));
			Func<int, Dnp3DeadBandType, bool> verify = (group, type) =>
			{
				var binding = Mapping(group, 0);
				binding.DeadBandType = type;
				return verifier.Verifier(binding);
			};

			// Group 30 accepts an integrated dead band. Group 20 accepts an absolute dead band but
			// not an integrated one. Group 1 (101) accepts only Disabled.
			Assert.True(verify(3001, Dnp3DeadBandType.Integrated));
			Assert.True(verify(2001, Dnp3DeadBandType.Absolute));
			Assert.False(verify(2001, Dnp3DeadBandType.Integrated));
			Assert.False(verify(101, Dnp3DeadBandType.Absolute));
			Assert.False(string.IsNullOrEmpty(verifier.ShortMessage));
			Assert.True(verify(101, Dnp3DeadBandType.Disabled));
			// The default variation is not checked.
			Assert.True(verify(0, Dnp3DeadBandType.Integrated));
		}

		[Fact]
		public void ConstantVerifierAndRange_FollowTheValueVariable()
		{
			var verifier = Verifier<Dnp3.Server.Bindings.Verifiers.ConstantVerifierAttribute>(nameof(ClientConnectedMappingBinding.ValueVariable));
			// Answers IsConstant true only for VarConstant.Value. The variable covers Size points,
			// starting at 0.
			var variable = new Dictionary<string, object> { ["IsConstant"] = (Func<VarConstant, bool>)(c => c == VarConstant.Value), ["VariableName"] = "5", ["Size"] = 0 };
			var binding = Mapping(3001, 0, variable: variable);

			// A constant may stand only for analog inputs, binary inputs and counters.
			Assert.True(verifier.Verifier(binding));
			binding.StaticGroupDefaultVariation = 1002;
			// Group 10 (1002) is an output group, so a constant is refused.
			Assert.False(verifier.Verifier(binding));
			Assert.Equal(Severity.Error, verifier.Severity);
			variable["IsConstant"] = (Func<VarConstant, bool>)(c => false);
			// Once the variable is no longer a constant, the check passes whatever the group.
			Assert.True(verifier.Verifier(binding));

			// The range shown in the grid spans the points the variable covers.
			binding.StaticGroupDefaultVariation = 1002;
			binding.DnpIndex = 10;
			// A size of 0 shows "-". With Size 4 and DnpIndex 10, the range runs from index to
			// index + size - 1, giving "10..13".
			Assert.Equal("-", binding.Range);
			variable["Size"] = 4;
			Assert.Equal("10..13", binding.Range);
			// Overlaps are checked per object group.
			var range = binding.GetMapRange();
			// The range carries the object group 1002 / 100 = 10, the DnpIndex and the size.
			Assert.Equal((10, 10, 4), (range.Group, range.Index, range.Size));
		}
	}

	[Collection("ScriptEngine")]
	public class Dnp3ServerEditorTests
	{
		// The device editor frame opens the editors of the server and its connected client, added by the program from their descriptions, with their pages.
		[Fact]
		public void DeviceEditorFrame_OpensTheEditorsWithTheirPages()
		{
			// OpenEditors returns one string per opened editor, in order, as "Editor: page, page,
			// ...".
			Assert.Equal(new[] { "DnpServerDeviceEditor: DnpServerGeneralParametersPage", "ClientConnectedDeviceEditor: ClientConnectedMappingPage, ClientConnectedDataLinkLayerPage, ClientConnectedApplicationLayerPage, ClientConnectedUnsolicitedMessagesPage" },
				BindingDevices.OpenEditors(new string[0], (1026, new[] { typeof(Dnp3.Server.Bindings.Dnp3ServerBinding) }), (1026, new[] { typeof(Dnp3.Server.Bindings.ClientConnectedBinding), typeof(Dnp3.Server.Bindings.ClientConnectedSettingsBinding), typeof(Dnp3.Server.Bindings.ClientConnectedMappingBinding) })));
		}
	}
}
