/*
 * Appends each batch to a text file, one line per entry, always at level 0 with no indent. Begin
 * and plain entries are written as they arrive. An end entry becomes a "_end" line that repeats
 * the begin entry's properties, adds start_at and duration_ms, then adds its own properties. Init
 * deletes any existing file; Finish and Dispose do nothing. A lock serializes appends.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetExtensions;

namespace MasterLogging
{
    public sealed class PlainTextWriter : IFileWriter
    {
        private readonly string filePath;
        private readonly IEntryFormatter formatter;
        private readonly object sync = new object();

        public PlainTextWriter(string filePath) : this(filePath, new LogEntryFormatter())
        {
        }

        /// <summary>
        /// Lets a different formatter be supplied instead of a new LogEntryFormatter.
        /// </summary>
        internal PlainTextWriter(string filePath, IEntryFormatter formatter)
        {
            Contracts.RequireArgNotNull(filePath, nameof(filePath));
            Contracts.RequireArgNotNull(formatter, nameof(formatter));
            this.filePath = filePath;
            this.formatter = formatter;
        }

        public void Dispose()
        {
        }

        /// <summary>
        ///     See <see cref="IFileWriter.Init" />.
        /// </summary>
        public void Init()
        {
            if (!File.Exists(this.filePath))
            {
                return;
            }

            File.Delete(this.filePath);
        }

        /// <summary>
        ///     See <see cref="IFileWriter.Finish" />.
        /// </summary>
        public void Finish()
        {
        }

        public void Write(IList<LogEntry> entries)
        {
            if (entries is null || entries.Count == 0)
            {
                return;
            }

            lock (this.sync)
            {
                // Select is lazy, so each entry is formatted while AppendAllLines writes, still
                // inside the lock.
                File.AppendAllLines(this.filePath, entries.Select(this.FormatEntry));
            }
        }

        private string FormatEntry(LogEntry entry)
        {
            // Example: begin "load" with file: "a" and end with rows: 3 give "load_end" with file,
            // start_at, duration_ms, rows. The duration comes from the stopwatch stopped at End.
            if (entry.Type == LogType.EndSession)
            {
                var beginEntry = entry.Session.BeginEntry;
                var startAt = beginEntry.TimeStamp;
                var duration = beginEntry.Session.Stopwatch.ElapsedMilliseconds;
                var properties = beginEntry.Properties
                    .Append<LogProperty>(("start_at", (object)startAt))
                    .Append<LogProperty>(("duration_ms", (object)duration))
                    .Concat(entry.Properties);
                return this.formatter.FormatEntry(0, entry.TimeStamp, entry.Tag + "_end", properties);
            }

            // The level is forced to 0, so this writer never indents.
            return this.formatter.FormatEntry(0, entry.TimeStamp, entry.Tag, entry.Properties);
        }
    }
}
