/*
 * Builds log entries stamped with local time and the current session nesting level read from the
 * owning logger's Sessions. Add queues plain entries into the logger's Logs buffer.
 */
using System;
using System.Collections.Generic;
using NetExtensions;

namespace MasterLogging
{
    public class Log : ILog
    {
        private readonly Logger logger;

        internal Log(Logger logger)
        {
            Contracts.RequireArgNotNull(logger, nameof(logger));
            this.logger = logger;
        }

        public void Add(string tag, params LogProperty[] properties)
        {
            // The cast selects the sequence overload; without it, the call would bind to this
            // params overload again and recurse.
            this.Add(tag, (IEnumerable<LogProperty>)properties);
        }

        public void Add(string tag, IEnumerable<LogProperty> properties)
        {
            this.logger.Logs.AddEntry(this.CreateLogEntry(tag, properties));
        }

        internal LogEntry CreateLogEntry(string tag, IEnumerable<LogProperty> properties)
        {
            return new LogEntry(DateTime.Now,
                                this.logger.Sessions.CurrentLevel,
                                tag,
                                properties);
        }

        /// <summary>
        /// The level is whatever CurrentLevel is at call time, so Sessions controls it by when it
        /// calls this relative to changing the level.
        /// </summary>
        internal LogEntry CreateLogEntry(Session session, 
                                         LogType type,
                                         string tag,
                                         IEnumerable<LogProperty> properties)
        {
            Contracts.RequireArgNotNull(session, nameof(session));
            return new LogEntry(session,
                type,
                DateTime.Now,
                this.logger.Sessions.CurrentLevel,
                tag,
                properties);
        }
    }
}
