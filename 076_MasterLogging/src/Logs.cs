/*
 * Double-buffers incoming entries. Producers append to the active list under a lock.
 * RetrievesEntries swaps the active list and returns the previous one, so producers never wait for
 * a consumer. A returned list stays intact only until the following retrieval, which clears it and
 * reuses it.
 */
using System.Collections.Generic;
using NetExtensions;

namespace MasterLogging
{
    internal class Logs
    {
        private readonly List<LogEntry> entries0;
        private readonly List<LogEntry> entries1;
        private List<LogEntry> entries;

        private readonly object sync = new object();

        public Logs()
        {
            this.entries0 = new List<LogEntry>();
            this.entries1 = new List<LogEntry>();
            this.entries = this.entries0;
        }

        public void AddEntry(LogEntry entry)
        {
            Contracts.RequireArgNotNull(entry, nameof(entry));

            lock (sync)
            {
                this.entries.Add(entry);
            }
        }

        public void AddEntries(IEnumerable<LogEntry> entries)
        {
            Contracts.RequireArgNotNull(entries, nameof(entries));

            lock (sync)
            {
                this.entries.AddRange(entries);
            }
        }

        public List<LogEntry> RetrievesEntries()
        {
            lock (sync)
            {
                var old = this.entries;
                this.entries = ReferenceEquals(this.entries, this.entries0) ? this.entries1 : this.entries0;
                // Example: the first call returns entries0 and activates a cleared entries1. The
                // second call returns entries1 and clears entries0, which the first call had
                // returned.
                this.entries.Clear();
                return old;
            }
        }
    }
}
