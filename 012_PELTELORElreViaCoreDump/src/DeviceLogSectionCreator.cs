/*
 * Serializes the device log of one application into a core dump section. It loads all log entries
 * and looks up the component names for the component IDs that appear. It then writes an entry
 * count and one record per entry: translated severity, component ID, length-prefixed ASCII
 * component name, a timestamp type byte with its value, and the length-prefixed ASCII info text.
 * The name lookup has to run before writing, because each record embeds its name.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.CoreDump
{
	internal class DeviceLogSectionCreator : CoreDumpSectionCreator
    {
		/// <summary>
		/// Loader bound to the application GUID; it supplies both the entries and the component
		/// name map.
		/// </summary>
		private readonly DeviceLogDataLoader _dataLoader;

        public DeviceLogSectionCreator(TOC_TAGS tag, Guid appGuid) : base(tag)
        {
            _dataLoader = new DeviceLogDataLoader(appGuid);
        }

        protected override bool CreateSection(BinaryWriter binWriter)
        {
            bool retVal = true;

            var logEntries = _dataLoader.LoadLogEntries();

			// strip of info about compile errors
			ArrayList cmpids = new ArrayList();
			// Collects each component ID once. Entries whose severity casts to -1 add no ID, so
			// their records get an empty name unless another entry shares the ID.
			foreach (var entry in logEntries)
			{
				if ((int)entry.GetSeverity() != -1 && !cmpids.Contains(entry.CmpID))
				{
					cmpids.Add(entry.CmpID);
				}
			}
			// Map from component ID to name; any ID without a name in it is written with a
			// zero-length name.
			var cmpNameMap = _dataLoader.LoadComponentNames(cmpids);

			// An empty log writes nothing and returns false, so no section is produced.
			if (logEntries.Length != 0)
            {
                binWriter.Write(logEntries.Length);

                foreach (var entry in logEntries)
                {
                    uint severity = TranslateSeverityToPLCValue(entry.GetSeverity());
                    binWriter.Write(severity);

                    binWriter.Write(entry.CmpID);

					var cmpNameByteArray = new byte[0];
					if (cmpNameMap.ContainsKey(entry.CmpID))
					{
						string cmpNameString = (string)cmpNameMap[entry.CmpID];
						cmpNameByteArray = Encoding.ASCII.GetBytes(cmpNameString);
					}
					// Write(byte[]) writes raw bytes with no length, so the int count written
					// first lets a reader find where the name ends. Encoding.ASCII turns non-ASCII
					// characters into '?'.
					binWriter.Write(cmpNameByteArray.Length);
					binWriter.Write(cmpNameByteArray);

                    // A time format not listed here writes neither a type byte nor a timestamp for
                    // the entry.
                    switch (entry.TimeFormat)
                    {
                        case TimeFormat.TF_TIME:
                            binWriter.Write((byte)LOG_ELEMENT_TIMESTAMP_TYPE.ELEM_TIMESTAMP_RELATIVE);
                            binWriter.Write(entry.TimestampTick);
                            break;
                        case TimeFormat.TF_DATETIME_ELAPSED:
                            binWriter.Write((byte)LOG_ELEMENT_TIMESTAMP_TYPE.ELEM_TIMESTAMP_ABSOLUTE_1970);
                            // Only this format converts the DateTime to milliseconds since 1970;
                            // the other formats pass the raw tick value through.
                            ulong millisecTS = MilliTimeStamp(entry.TimeStamp);
                            binWriter.Write(millisecTS);
                            break;
                        case TimeFormat.TF_UTC:
                            binWriter.Write((byte)LOG_ELEMENT_TIMESTAMP_TYPE.ELEM_TIMESTAMP_UTC);
                            binWriter.Write(entry.TimestampTick);
                            break;
                        case TimeFormat.TF_LOCALTIME:
                            binWriter.Write((byte)LOG_ELEMENT_TIMESTAMP_TYPE.ELEM_TIMESTAMP_LOCAL);
                            binWriter.Write(entry.TimestampTick);
                            break;
                        case TimeFormat.TF_TICKS:
                            binWriter.Write((byte)LOG_ELEMENT_TIMESTAMP_TYPE.ELEM_TIMESTAMP_TICK);
                            binWriter.Write(entry.TimestampTick);
                            break;
                    }

                    byte[] arr_str = Encoding.ASCII.GetBytes(entry.Info);
                    binWriter.Write(arr_str.Length);
                    binWriter.Write(arr_str);
                }
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }
        /// <summary>
        /// Maps the IDE log severity to the runtime's numeric severity; a severity not listed
        /// yields 0.
        /// </summary>
        private uint TranslateSeverityToPLCValue(LogSeverity logSeverity)
        {
            RuntimeLogSeverity severity = (RuntimeLogSeverity)0;
            switch (logSeverity)
            {
                case LogSeverity.LOGSV_ERROR:
                    severity = RuntimeLogSeverity.SEVERITY_LOGGING_ERROR;
                    break;
                case LogSeverity.LOGSV_WARNING:
                    severity = RuntimeLogSeverity.SEVERITY_WARNING;
                    break;
                case LogSeverity.LOGSV_INFO:
                    severity = RuntimeLogSeverity.SEVERITY_INFO;
                    break;
                case LogSeverity.LOGSV_COMPILE_ERROR:
                    severity = RuntimeLogSeverity.SEVERITY_ERROR;
                    break;
                case LogSeverity.LOGSV_EXCEPTION:
                    severity = RuntimeLogSeverity.SEVERITY_EXCEPTION;
                    break;
                case LogSeverity.LOGSV_DEBUG:
                    severity = RuntimeLogSeverity.SEVERITY_DEBUG;
                    break;
            }
            return (uint)severity;
        }

        /// <summary>
        /// Subtracts the ticks of 1970-01-01 without looking at DateTime.Kind and rounds the
        /// milliseconds to the nearest whole number, so 1970-01-01 00:00:02.5 gives 2500. A date
        /// before 1970 gives a negative value, which Convert.ToUInt64 rejects with an
        /// OverflowException.
        /// </summary>
        private ulong MilliTimeStamp(DateTime dt)
        {
            var from0 = new DateTime(1970, 1, 1);
            var dif = new TimeSpan(dt.Ticks - from0.Ticks);
            return Convert.ToUInt64(dif.TotalMilliseconds);
        }
	}
}
