/*
 * Writes log entries to a text file with a LogEntryFormatter, holding back session entries until
 * nesting returns to level zero. Write splits each batch into runs. Top-level entries that do not
 * open a session are appended at once, after any held-back entries. Session begins and deeper
 * entries are buffered in indentedEntries. Flushing the buffer drops canceled sessions' entries
 * and writes each begin entry with the session's duration and end properties merged in; end
 * entries produce no line. One lock guards the buffer and the file appends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NetExtensions;

namespace MasterLogging
{
    public sealed class IndentedTextWritter : IFileWriter
    {
        private readonly string filePath;
        private readonly IEntryFormatter formatter;
        private readonly object sync = new object();
        /// <summary>
        /// Holds begin entries and nested entries until a later level-zero non-begin entry, or
        /// Finish, writes them.
        /// </summary>
        private readonly List<LogEntry> indentedEntries = new List<LogEntry>();

        public IndentedTextWritter(string filePath)
        {
            Contracts.RequireArgNotNull(filePath, nameof(filePath));
            this.filePath = filePath;
            this.formatter = new LogEntryFormatter();
        }

        /// <summary>
        ///     See <see cref="IFileWriter.Init" />.
        /// </summary>
        public void Init()
        {
            // Any existing file at the path is deleted so later appends start from an empty file.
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
            lock (sync)
            {
                // Without this, entries still buffered when logging stops would never reach the
                // file.
                this.WriteIndentedEntries();
            }
        }

        public void Write(IList<LogEntry> entries)
        {
            // A null or empty batch writes nothing and leaves the buffer untouched.
            if (entries is null || entries.Count == 0)
            {
                return;
            }

            lock (this.sync)
            {
                // The two helpers alternate, and each pass consumes at least one entry. Example:
                // [A lvl0, B begin lvl0, C lvl1, B end lvl0, E lvl0]. The first WriteLevelZero
                // writes A and stops at B. AddIndentedEntries buffers B and C. The next
                // WriteLevelZero flushes B and C, then writes B's end (no line) and E.
                var i = 0;
                var j = entries.Count - 1;
                while (i < entries.Count)
                {
                    i = this.WriteLevelZero(entries, i, j);
                    i = this.AddIndentedEntries(entries, i, j);
                }
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Takes the run of level-zero entries that are not session begins and returns the index
        /// after it. A non-empty run first flushes the buffer, so earlier session lines stay ahead
        /// of it in the file.
        /// </summary>
        private int WriteLevelZero(IList<LogEntry> entries, int start, int end)
        {
            var i = start;
            while (i <= end && i < entries.Count)
            {
                var entry = entries[i];
                if (entry.Level > 0 || entry.Type == LogType.BeginSession)
                {
                    break;
                }

                i++;
            }

            var count = i - start;
            if (count == 0)
            {
                return i;
            }

            this.WriteIndentedEntries();
            this.WriteSlice(entries, start, count);
            return i;
        }

        /// <summary>
        /// Buffers begin entries and any entry above level zero. Returns the index of the first
        /// level-zero non-begin entry, or the end of the list.
        /// </summary>
        private int AddIndentedEntries(IList<LogEntry> entries, int start, int end)
        {
            int i;
            for (i = start; i <= end && i < entries.Count; i++)
            {
                var entry = entries[i];
                if (entry.Level == 0 && entry.Type != LogType.BeginSession)
                {
                    break;
                }

                this.indentedEntries.Add(entry);
            }

            return i;
        }

        private void WriteSlice(IList<LogEntry> entries, int start, int count)
        {
            File.AppendAllLines(this.filePath, FormatSlice(entries, start, count));
        }

        /// <summary>
        /// Lazily yields one line per entry for count entries from start. A negative start or
        /// count, or a start past the end, yields nothing.
        /// </summary>
        private IEnumerable<string> FormatSlice(IList<LogEntry> entries, int start, int count)
        {
            if (start < 0 || count < 0 || start >= entries.Count)
            {
                yield break;
            }

            var i = start;
            var j = 0;
            while (i < entries.Count && j < count)
            {
                var entry = entries[i];
                switch (entry.Type)
                {
                    case LogType.BeginSession:
                        var endEntry = entry.Session.EndEntry;
                        var duration = endEntry.Session.Stopwatch.ElapsedMilliseconds;
                        // The begin line carries duration_ms from the session's stopwatch, which
                        // was stopped when the session ended, followed by the end entry's
                        // properties.
                        yield return this.formatter.FormatEntry(entry.Level, entry.TimeStamp, entry.Tag, entry.Properties.Append(("duration_ms", duration)).Concat(endEntry.Properties));
                        break;
                    case LogType.EndSession:
                        // End entries produce no line because their data already appears on the
                        // matching begin line.
                        break;
                    default:
                        yield return this.formatter.FormatEntry(entry.Level, entry.TimeStamp, entry.Tag, entry.Properties);
                        break;
                }

                ++i;
                ++j;
            }
        }

        /// <summary>
        /// Writes the buffer in slices separated at canceled sessions, then clears it. Example: [B
        /// begin, X, C begin (canceled), Z, C end, Y] writes B and X. It then skips from C's begin
        /// up to and including C's end, dropping Z, and writes Y in the next pass. For a top-level
        /// canceled session, the end entry is never buffered, so everything after its begin is
        /// dropped.
        /// </summary>
        private void WriteIndentedEntries()
        {
            if (this.indentedEntries.Count == 0)
            {
                return;
            }

            // Writes the entries up to a canceled session.
            // Skips the canceled session's entries.
            // Writes the rest.
            //
            var i = 0;
            while (i < this.indentedEntries.Count)
            {
                var start = i;
                Session canceledSession = null;

                while (i < this.indentedEntries.Count)
                {
                    var session = this.indentedEntries[i].Session;
                    if (session?.IsCanceled == true)
                    {
                        canceledSession = session;
                        break;
                    }

                    i++;
                }

                var count = i - start;
                this.WriteSlice(this.indentedEntries, start, count);

                // Steps past the canceled session's begin entry, then skips forward to and past
                // the next entry of that session, which is expected to be its end entry.
                i++;
                while (i < this.indentedEntries.Count)
                {
                    if (ReferenceEquals(this.indentedEntries[i].Session, canceledSession))
                    {
                        i++;
                        break;
                    }

                    i++;
                }
            }

            // Clearing keeps the next flush from writing these entries a second time.
            this.indentedEntries.Clear();
        }
    }
}
