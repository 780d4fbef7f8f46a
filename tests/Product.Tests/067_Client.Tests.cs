/*
 * Checks that the client's type list is the protocol's full list without the two bit string types,
 * and without nothing else.
 */
using Iec104.Client;
using Iec104.Common;
using Xunit;

namespace Product.Tests
{
	public class Iec104ClientCommonTests
	{
		[Fact]
		public void ClientTypes_LeaveOutOnlyTheBitStringTypes()
		{
			Assert.DoesNotContain(Iec104Types.BitStringInformation, Iec104ClientCommon.AllClientTypes);
			Assert.DoesNotContain(Iec104Types.BitStringCommand, Iec104ClientCommon.AllClientTypes);
			Assert.Equal(Iec104Types.AllTypes.Count - 2, Iec104ClientCommon.AllClientTypes.Count);
		}
	}
}
