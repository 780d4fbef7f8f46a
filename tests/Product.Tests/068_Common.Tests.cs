/*
 * Tests the shared IEC 104 verifiers through the device adapter. Mapping068 is a test binding
 * whose ParameterBind ids 10, 1, 2 and 3 match the parameters of the fake dev-068 device that Load
 * adds under the given project handle. Load then binds a fresh Mapping068 to that device and
 * copies the parsed values into it, so the verifiers see the same values as the device. The type
 * constraints class is tested on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.Mappings;
using PELTELOR.ElreVia.Core;
using DeviceBinding;
using Iec104.Common;
using Iec104.Common.Verifiers;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace Product.Tests
{
	/// <summary>
	/// This device id must match the id that Load gives the test device.
	/// </summary>
	[DeviceBind("dev-068")]
	[ConnectorBind("Test.Bus")]
	public class Mapping068 : IIec104MappingBinding, IIec104DataLinkBinding
	{
		[ParameterBind(10), PositionId(10), Iec104TypeVerifier]
		public int ObjectType { get; set; }

		/// <summary>
		/// The verifier on T1 takes 1 and the one on T3 takes 3, the parameter ids of their own
		/// fields; T2 has no verifier.
		/// </summary>
		[ParameterBind(1), PositionId(1), LinkLayerTimeOutsVerifier(1)]
		public int TimeOutT1 { get; set; }

		[ParameterBind(2), PositionId(2)]
		public int TimeOutT2 { get; set; }

		[ParameterBind(3), PositionId(3), LinkLayerTimeOutsVerifier(3)]
		public int TimeOutT3 { get; set; }

		public string MappingVariableType { get; set; }
		public string AccessName { get; set; }
		public int ObjectAddress => 0;
		public int Size => 0;
		public string Range => null;
		public int Index { get; set; }
		public MapRange GetMapRange() => null;
		public IMetaObject MetaObject { get; private set; }
		public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;
	}

	public class Iec104CommonTests
	{
		private static IParameter Named(long id, string value, string name, IEnumerationValue[] values = null)
		{
			var p = new Dictionary<string, object>
			{
				["Id"] = id, ["Value"] = value, ["BaseType"] = "INT", ["VisibleName"] = name, ["IsEnumeration"] = values != null, ["EnumerationValues"] = values,
				["SubElements"] = LmObject.Of<IDataElementCollection>(new Dictionary<string, object>()),
			};
			// The fake also implements IEnumerationDataElement, so the object type parameter can
			// carry its enumeration values.
			return LmObject.Of<IParameter>(p, typeof(IEnumerationDataElement));
		}

		private static (IDeviceAdapter, Mapping068) Load(int project, string type, string t1, string t2, string t3)
		{
			// Each protocol type gets the enumeration text "Type" plus the type, which is why the
			// message below names Type5.
			IEnumerationValue[] types = Iec104Types.AllTypes.Select(t => LmObject.Of<IEnumerationValue>(new Dictionary<string, object> { ["Text"] = "Type" + t })).ToArray();
			Guid guid = new TestDevice017("dev-068", Named(10, type, "Object type", types), Named(1, t1, "T1"), Named(2, t2, "T2"), Named(3, t3, "T3")).AddTo(project);
			// Adapters come from the first registered adapter factory, created for Mapping068.
			IDeviceAdapter adapter = ((IDeviceAdapterFactory)ComponentManager.Singleton.GetShared(ComponentManager.Singleton.FindImplementations(typeof(IDeviceAdapterFactory)).First())).Create<Mapping068>();
			// The mapping is one slot of a list; it is bound to its device as the editor binds a new slot.
			var binding = new Mapping068();
			binding.SetDeviceBinding(ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(project, guid));
			binding.ObjectType = int.Parse(type);
			(binding.TimeOutT1, binding.TimeOutT2, binding.TimeOutT3) = (int.Parse(t1), int.Parse(t2), int.Parse(t3));
			return (adapter, binding);
		}

		[Fact]
		public void TypeVerifier_NamesTheProtocolTypeAndTheVariableTypeThatDoNotMatch()
		{
			(IDeviceAdapter adapter, Mapping068 binding) = Load(6801, "5", "15", "10", "20");
			binding.MappingVariableType = "real";
			// For type 5 a real variable is accepted, and a BOOL one is refused with a message
			// that names both.
			Assert.Null(adapter.Verifier(binding, nameof(Mapping068.ObjectType)));
			binding.MappingVariableType = "BOOL";
			var message = adapter.Verifier(binding, nameof(Mapping068.ObjectType));
			Assert.Contains("Type5", message.Text);
			Assert.Contains("BOOL", message.Text);
			// An unbound mapping has no variable type and passes.
			binding.MappingVariableType = null;
			Assert.Null(adapter.Verifier(binding, nameof(Mapping068.ObjectType)));
		}

		[Fact]
		public void TimeOutsVerifier_ReportsEachBrokenOrderAtItsOwnParameter()
		{
			(IDeviceAdapter adapter, Mapping068 binding) = Load(6802, "0", "15", "10", "20");
			// With T1 = 15, T2 = 10 and T3 = 20 both orders hold, so neither verifier reports.
			Assert.Null(adapter.Verifier(binding, nameof(Mapping068.TimeOutT1)));
			Assert.Null(adapter.Verifier(binding, nameof(Mapping068.TimeOutT3)));
			// t1 <= t2 is reported by t1 alone; t3 <= t1 by t3 alone.
			binding.TimeOutT2 = 15;
			// Raising T2 to 15 leaves T1 no greater than T2.
			Assert.Equal("T1 must be greater than T2.", adapter.Verifier(binding, nameof(Mapping068.TimeOutT1)).Text);
			Assert.Null(adapter.Verifier(binding, nameof(Mapping068.TimeOutT3)));
			binding.TimeOutT2 = 10;
			binding.TimeOutT3 = 15;
			Assert.Null(adapter.Verifier(binding, nameof(Mapping068.TimeOutT1)));
			// T3 = 15 equals T1 = 15, which fails at T3 only.
			Assert.Equal("T3 must be greater than T1.", adapter.Verifier(binding, nameof(Mapping068.TimeOutT3)).Text);
		}

		[Fact]
		public void TypeConstraints_MatchTheVariableTypeIgnoringCaseAndRefuseUnknownTypes()
		{
			var constraints = new Iec104TypeConstraints();
			constraints.AddConstraint("DWORD", Iec104Types.BitStringCommand, Iec104Types.BitStringInformation);
			// The variable type is matched ignoring case; a protocol type outside the constraint,
			// an unknown variable type and null all fail.
			Assert.True(constraints.Valid("dword", Iec104Types.BitStringInformation));
			Assert.False(constraints.Valid("DWORD", Iec104Types.SingleCommand));
			Assert.False(constraints.Valid("LREAL", Iec104Types.BitStringInformation));
			Assert.False(constraints.Valid(null, Iec104Types.BitStringInformation));
		}
	}
}
