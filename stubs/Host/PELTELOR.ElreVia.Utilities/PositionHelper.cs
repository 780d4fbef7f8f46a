// Stands in for the host framework's PositionHelper: a message position holds the text position in its low 48 bits and an offset in its high 16 bits.

namespace PELTELOR.ElreVia.Utilities
{
	public static class PositionHelper
	{
		public static void SplitPosition(long lCombined, out long lPosition, out short sOffset)
		{
			if (lCombined < 0)
			{
				lPosition = lCombined;
				sOffset = 0;
				return;
			}
			lPosition = lCombined & 0xFFFFFFFFFFFFL;
			sOffset = (short)(lCombined >> 48);
		}

		public static long CombinePosition(long lPosition, short sOffset)
		{
			if (lPosition < 0)
				return lPosition;
			return (lPosition & 0xFFFFFFFFFFFFL) | ((long)sOffset << 48);
		}
	}
}
