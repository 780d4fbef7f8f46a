/*
 * Checks that the component manager maps a fixed type GUID to the OperationMode enum, and that a
 * member name parses back to that member.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.NWLObject;
using Xunit;

namespace Product.Tests
{
	public class NWLObjectTests
	{
		[Fact]
		public void OperationMode_IsFoundByItsTypeGuid()
		{
			Type type = ComponentManager.Singleton.GetTypeFromGuid(new Guid("{3B9474D0-C98B-4935-8CE5-65F06808350D}"));
			Assert.Equal(typeof(OperationMode), type);
			Assert.Equal(OperationMode.BoxShortCircuit, Enum.Parse(type, "BoxShortCircuit"));
		}
	}
}
