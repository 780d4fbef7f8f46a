/*
 * Checks that the server offers all 15 protocol types, in the same order.
 */
using Iec104.Common;
using Iec104.Server;
using Xunit;

namespace Product.Tests
{
	public class Iec104ServerCommonTests
	{
		[Fact]
		public void ServerTypes_OfferEveryProtocolTypeInOrder()
		{
			Assert.Equal(Iec104Types.AllTypes, Iec104ServerCommon.AllServerTypes);
			Assert.Equal(15, Iec104ServerCommon.AllServerTypes.Count);
		}
	}
}
