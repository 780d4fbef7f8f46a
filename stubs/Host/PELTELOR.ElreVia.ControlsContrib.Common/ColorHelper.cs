// Stands in for the host framework's ColorHelper: mixes two colours; the selection colour.
using System.Drawing;

namespace PELTELOR.ElreVia.ControlsContrib.Common
{
	public static class ColorHelper
	{
		/// <summary>
		/// The colour made of nPercent of the first colour and the rest of the second.
		/// </summary>
		public static Color CalculateColor(Color first, Color second, int nPercent)
		{
			return Color.FromArgb(Mix(first.R, second.R, nPercent), Mix(first.G, second.G, nPercent), Mix(first.B, second.B, nPercent));
		}

		private static int Mix(int nFirst, int nSecond, int nPercent)
		{
			return (nFirst * nPercent + nSecond * (100 - nPercent)) / 100;
		}

		/// <summary>
		/// The colour of a selection: the system's highlight colour.
		/// </summary>
		public static Color GetVSNetSelectionColor()
		{
			return SystemColors.Highlight;
		}
	}
}
