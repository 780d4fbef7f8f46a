/*
 * Holds the state of one timed session: a stopwatch supplied by its creator, links to its begin
 * and end entries once they exist, and a one-way canceled flag. Writers read the stopwatch and
 * end-entry properties when formatting. IndentedTextWritter drops a canceled session's entries.
 */
using System.Diagnostics;
using NetExtensions;

namespace MasterLogging
{
    public class Session
    {
        public Session(Stopwatch stopwatch)
        {
            Contracts.RequireArgNotNull(stopwatch, nameof(stopwatch));
            this.Stopwatch = stopwatch;
        }

        public bool IsCanceled { get; private set; }

        public LogEntry BeginEntry { get; private set; }

        public LogEntry EndEntry { get; private set; }

        public Stopwatch Stopwatch { get; }

        public void Cancel()
        {
            this.IsCanceled = true;
        }

        public void UpdateBeginEntry(LogEntry beginEntry)
        {
            Contracts.RequireArgNotNull(beginEntry, nameof(beginEntry));
            this.BeginEntry = beginEntry;
        }

        public void UpdateEndEntry(LogEntry endEntry)
        {
            Contracts.RequireArgNotNull(endEntry, nameof(endEntry));
            this.EndEntry = endEntry;
        }
    }
}
