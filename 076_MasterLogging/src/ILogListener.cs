/*
 * Contract for receiving batches of entries, with setup and teardown calls.
 */
using System;
using System.Collections.Generic;

namespace MasterLogging
{
    public interface ILogListener : IDisposable
    {
        void AddEntries(List<LogEntry> entries);

        void Init();

        void Finish();
    }
}
