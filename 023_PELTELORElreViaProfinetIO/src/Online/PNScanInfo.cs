using System.Text;

namespace PELTELOR.ElreVia.ProfinetIO.Online
{
	/// <summary>
	/// Names found on a PROFINET network (station, device and module names) made fit for IEC.
	/// </summary>
	internal static class PNScanInfo
	{
		/// <summary>
		/// Every character that may not stand in an IEC identifier becomes "_", and a leading
		/// digit gets a "_" before it, e.g. "Slot 1" gives "Slot_1" and "1 A" gives "_1_A".
		/// </summary>
		internal static string BuildIecIdentifier(string name)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in name ?? string.Empty)
			{
				sb.Append((c < 128 && char.IsLetterOrDigit(c)) ? c : '_');
			}
			if (sb.Length == 0 || char.IsDigit(sb[0]))
			{
				sb.Insert(0, '_');
			}
			return sb.ToString();
		}
	}
}
