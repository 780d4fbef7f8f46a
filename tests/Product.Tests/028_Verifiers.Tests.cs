/*
 * Tests a DNP object verifier attribute that pairs variable types with the object groups they
 * allow. The attribute registers its type-to-group constraints in its constructor. A sample
 * binding carries the attribute on its Group property. The first test runs the verifier through a
 * device adapter loaded from a test device, where an allowed pair gives null and a refused pair
 * gives a message. The second test calls the attribute directly on hand-built bindings.
 */
using System;
using System.Linq;
using CodeObject;
using DeviceBinding;
using Dnp3.Common.Verifiers;
using PELTELOR.ElreVia.Core.Objects;
using Xunit;

namespace Product.Tests
{
	public enum DnpGroup028 { Binary = 1, Counter = 20 }

	/// <summary>
	/// A verifier of the kind the DNP3 parts put on a binding's group property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public sealed class GroupVerifier028Attribute : DnpObjectVerifierAttribute
	{
		public GroupVerifier028Attribute()
		{
			// BOOL accepts groups 10 and 1, so the loaded binding, whose Group comes from
			// parameter 100 with the value "10", passes.
			AddConstraint("BOOL", 10, 1);
			// UDINT accepts the enum member, which is compared by its value; a binding with Group
			// 20 passes.
			AddConstraint("UDINT", DnpGroup028.Counter);
		}

		public override bool Verifier(IDeviceBinding deviceBinding)
		{
			var binding = (DnpBinding028)deviceBinding;
			// The first format string becomes the full message text and the second the short
			// message, with {0} replaced by the variable type, e.g. "BOOL has no such group" and
			// "REAL?".
			return Verifier(binding.VariableType, binding.Group, "{0} has no such group", "{0}?");
		}
	}

	[DeviceBind("dev-028")]
	[ConnectorBind("Test.Bus")]
	public class DnpBinding028 : IDeviceBinding
	{
		[ParameterBind(100)]
		[GroupVerifier028]
		public int Group { get; set; }

		public string VariableType { get; set; } = "BOOL";

		public IMetaObject MetaObject { get; private set; }

		public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
	}

	public class VerifiersTests
	{
		[Fact]
		public void DnpObjectVerifier_ReportsAVariableTypeThatTheGroupDoesNotTake()
		{
			// Parameter 100 feeds Group through [ParameterBind(100)], so the loaded binding starts
			// with Group 10.
			Guid guid = new TestDevice017("dev-028", TestDevice017.Parameter(100, "10", "INT")).AddTo(2801);
			IDeviceAdapter adapter = ((IDeviceAdapterFactory)ComponentManager().GetShared(ComponentManager().FindImplementations(typeof(IDeviceAdapterFactory)).First())).Create<DnpBinding028>();
			var binding = (DnpBinding028)adapter.LoadDevices(Stubber.ToStub(2801, guid)).Single();
			Assert.Null(adapter.Verifier(binding, "Group"));

			// Group 20 is listed only for UDINT, so the default type BOOL no longer fits.
			binding.Group = 20;
			Assert.Equal("BOOL has no such group", adapter.Verifier(binding, "Group").Text);
		}

		[Fact]
		public void DnpObjectVerifier_MatchesTypesWithoutCaseAndEnumGroupsByValue()
		{
			var verifier = new GroupVerifier028Attribute();
			Assert.True(verifier.Verifier(new DnpBinding028 { VariableType = "udint", Group = 20 }));
			// A null variable type passes even with an unlisted group, so an absent type is not
			// checked.
			Assert.True(verifier.Verifier(new DnpBinding028 { VariableType = null, Group = 99 }));
			Assert.False(verifier.Verifier(new DnpBinding028 { VariableType = "REAL", Group = 1 }));
			// After the failed REAL check, the short message is formatted with REAL, the severity
			// is Error and saving is not denied.
			Assert.Equal(("REAL?", PELTELOR.ElreVia.Core.Messages.Severity.Error, false), (verifier.ShortMessage, verifier.Severity, verifier.IsDeniedSave));
		}

		private static PELTELOR.ElreVia.Core.Components.ComponentManager ComponentManager() => PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton;
	}
}
