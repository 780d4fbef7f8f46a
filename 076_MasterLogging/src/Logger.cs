/*
 * Takes batches from Logs and delivers them to listeners from a background thread. AddListener,
 * Start and Stop serialize on sync. Start runs only once, and it calls Init on the listeners
 * registered so far before the thread starts, so no batch reaches them before Init. Log and
 * Sessions receive this logger at construction.
 */
using System.Collections.Generic;
using System.Threading;
using NetExtensions;

namespace MasterLogging
{
    /// <summary>
    /// The started logger: a background thread hands the collected entries to the listeners in
    /// batches until Stop, which delivers the last batch, finishes and disposes the listeners.
    /// </summary>
    internal sealed class Logger : ILogger
    {
        private const int FlushIntervalMilliseconds = 500;

        private readonly List<ILogListener> listeners = new List<ILogListener>();
        private readonly ManualResetEvent stopRequested = new ManualResetEvent(false);
        private readonly object sync = new object();
        private Thread thread;

        internal Logger()
        {
            this.Logs = new Logs();
            this.Log = new Log(this);
            this.Sessions = new Sessions(this);
        }

        internal Logs Logs { get; }

        internal Log Log { get; }

        internal Sessions Sessions { get; }

        public void AddListener(ILogListener listener)
        {
            Contracts.RequireArgNotNull(listener, nameof(listener));

            lock (this.sync)
            {
                this.listeners.Add(listener);
            }
        }

        public void Start()
        {
            lock (this.sync)
            {
                // A second Start returns here, even after Stop, because the thread field is never
                // cleared.
                if (this.thread != null)
                {
                    return;
                }

                foreach (var listener in this.listeners)
                {
                    listener.Init();
                }

                this.thread = new Thread(this.Run) { IsBackground = true, Name = nameof(MasterLogger) };
                this.thread.Start();
            }
        }

        /// <summary>
        /// Calls after the first one do nothing.
        /// </summary>
        public void Stop()
        {
            lock (this.sync)
            {
                // WaitOne(0) tests the event without blocking; a set event means Stop already ran.
                if (this.thread == null || this.stopRequested.WaitOne(0))
                {
                    return;
                }

                this.stopRequested.Set();
                // Joining before the final Flush ensures the thread has stopped flushing, so only
                // this caller retrieves the last batch.
                this.thread.Join();
                this.Flush();
                foreach (var listener in this.listeners)
                {
                    listener.Finish();
                    listener.Dispose();
                }
            }
        }

        private void Run()
        {
            // WaitOne returns false after each 500 ms timeout, which triggers a flush, and true
            // once Stop sets the event, which ends the loop.
            while (!this.stopRequested.WaitOne(FlushIntervalMilliseconds))
            {
                this.Flush();
            }
        }

        private void Flush()
        {
            var entries = this.Logs.RetrievesEntries();
            // An empty batch is not handed to the listeners.
            if (entries.Count == 0)
            {
                return;
            }

            foreach (var listener in this.listeners)
            {
                // All listeners receive the same list instance.
                listener.AddEntries(entries);
            }
        }
    }
}
