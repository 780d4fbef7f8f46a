/*
 * Static entry point holding the process-wide logger, log and sessions. Until Start runs, these
 * are no-op proxies, so logging calls are silently discarded. Start swaps in the parts of a new
 * Logger, registers each listener, then starts it. A second Start throws.
 */
using System;
using System.Collections.Generic;
using MasterLogging.Proxies;

namespace MasterLogging
{
    public static class MasterLogger
    {
        public static ILogger Logger { get; private set; } = new EmptyLogger();

        public static ILog Log { get; private set; } = new EmptyLog();

        public static ISessions Sessions { get; private set; } = new EmptySessions();

        /// <summary>
        /// Started means Logger holds the real Logger type instead of the empty proxy.
        /// </summary>
        public static bool IsStarted => Logger is MasterLogging.Logger;

        public static void Start(IEnumerable<ILogListener> listeners)
        {
            if (IsStarted) throw new InvalidOperationException($"'{nameof(MasterLogger)}' already was started.");
            var logger = new Logger();
            MasterLogger.Logger = logger;
            MasterLogger.Log = logger.Log;
            MasterLogger.Sessions = logger.Sessions;

            // Listeners are registered before logger.Start, so they are in place when it runs.
            foreach (var listener in listeners)
            {
                logger.AddListener(listener);
            }

            logger.Start();
        }
    }
}
