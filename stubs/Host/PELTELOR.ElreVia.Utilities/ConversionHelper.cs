// Stands in for the host framework's ConversionHelper: the text of IEC date and time values (without their type prefix) from their raw
// values: DATE and DATE_AND_TIME count seconds since 1970-01-01, TIME_OF_DAY counts milliseconds since midnight.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.Utilities
{
	public static class ConversionHelper
	{
		private static readonly DateTime s_epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		public static string DTToString(ulong ulSeconds)
		{
			return s_epoch.AddSeconds(ulSeconds).ToString("yyyy-MM-dd-HH:mm:ss", CultureInfo.InvariantCulture);
		}

		public static string DateToString(ulong ulSeconds)
		{
			return s_epoch.AddSeconds(ulSeconds).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		public static string TODToString(ulong ulMilliseconds)
		{
			DateTime time = s_epoch.AddMilliseconds(ulMilliseconds % (24UL * 60 * 60 * 1000));
			return time.ToString(time.Millisecond != 0 ? "HH:mm:ss.fff" : "HH:mm:ss", CultureInfo.InvariantCulture);
		}
	}
}
