using System;

namespace PELTELOR.ElreVia.Ethercat.EL6224
{
	/// <summary>
	/// The IO-Link cycle time as the terminal codes it in one byte: the top two bits choose the
	/// time base (0.1, 0.4, 1.6 or 6.4 ms steps, starting at 0, 6.4, 32.0 and 134.4 ms), the low
	/// six bits the multiplier.
	/// </summary>
	internal static class EL6224Helper
	{
		private static readonly decimal[] s_offsets = { 0m, 6.4m, 32.0m, 134.4m };

		private static readonly decimal[] s_steps = { 0.1m, 0.4m, 1.6m, 6.4m };

		/// <summary>
		/// The code of the nearest cycle time the terminal can run.
		/// </summary>
		internal static byte ConvertCycleTimeToByte(decimal cycleTime)
		{
			int nBase = s_offsets.Length - 1;
			while (nBase > 0 && cycleTime < s_offsets[nBase])
				nBase--;
			decimal multiplier = Math.Round((cycleTime - s_offsets[nBase]) / s_steps[nBase], MidpointRounding.AwayFromZero);
			multiplier = Math.Max(0, Math.Min(63, multiplier));
			return (byte)((nBase << 6) | (int)multiplier);
		}

		internal static decimal ConvertByteToCycleTime(byte byCode)
		{
			int nBase = byCode >> 6;
			return s_offsets[nBase] + s_steps[nBase] * (byCode & 0x3F);
		}
	}
}
