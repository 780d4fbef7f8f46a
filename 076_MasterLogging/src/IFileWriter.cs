/*
 * Contract for writers that turn batches of log entries into file output.
 */
using System;
using System.Collections.Generic;

namespace MasterLogging
{
    public interface IFileWriter : IDisposable
    {
        void Init();

        void Finish();

        void Write(IList<LogEntry> entries);
    }
}
