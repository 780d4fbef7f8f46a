/*
 * Forwards the logger's listener calls to an IFileWriter one for one. Batches go to Write, and
 * Init, Finish and Dispose pass straight through, so the listener owns the writer and disposes it.
 */
using System.Collections.Generic;
using NetExtensions;

namespace MasterLogging
{
    /// <summary>
    /// Hands the logger's batches to a file writer.
    /// </summary>
    public sealed class FileListener : ILogListener
    {
        private readonly IFileWriter writer;

        public FileListener(IFileWriter writer)
        {
            // The writer is checked by Contracts.RequireArgNotNull before it is stored; every
            // later call then uses it without a check.
            Contracts.RequireArgNotNull(writer, nameof(writer));
            this.writer = writer;
        }

        public void AddEntries(List<LogEntry> entries)
        {
            this.writer.Write(entries);
        }

        public void Init()
        {
            this.writer.Init();
        }

        public void Finish()
        {
            this.writer.Finish();
        }

        public void Dispose()
        {
            this.writer.Dispose();
        }
    }
}
