/*
 * Holds one log record: time, nesting level, tag, type, an optional owning session and its
 * properties. Plain entries have no session, while session entries require one. ToString shows the
 * tag plus a suffix chosen by type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetExtensions;

namespace MasterLogging
{
    public class LogEntry
    {
        /// <summary>
        /// ToString indexes this table by Type, so a LogType value missing from it would make
        /// ToString throw KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<LogType, string> Types = new Dictionary<LogType, string>
        {
            [LogType.Normal] = string.Empty,
            [LogType.BeginSession] = " (begin)",
            [LogType.EndSession] = " (end)",
        };

        private readonly List<LogProperty> properties;

        public LogEntry(DateTime timeStamp,
            int level,
            string tag,
            IEnumerable<LogProperty> properties = null)
        {
            Contracts.RequireArgNotNull(tag, nameof(tag));
            this.Type = LogType.Normal;
            this.TimeStamp = timeStamp;
            this.Level = level;
            this.Tag = tag;
            // The properties are copied into a new list, so later changes to the caller's
            // collection do not reach the entry; null gives an empty list.
            this.properties = new List<LogProperty>(properties ?? Array.Empty<LogProperty>());
        }

        /// <summary>
        /// Chains to the plain constructor, which validates the tag and sets Type to Normal; Type
        /// is then overwritten with the given value.
        /// </summary>
        public LogEntry(Session session,
            LogType type,
            DateTime timeStamp,
            int level,
            string tag,
            IEnumerable<LogProperty> properties = null) : this(timeStamp, level, tag, properties)
        {
            Contracts.RequireArgNotNull(session, nameof(session));
            this.Session = session;
            this.Type = type;
        }

        public Session Session { get; }

        public DateTime TimeStamp { get; }

        public int Level { get; }

        public LogType Type { get; }

        public string Tag { get; }

        public IReadOnlyList<LogProperty> Properties => properties;

        public override string ToString()
        {
            return $"{Tag}{Types[Type]}";
        }
    }
}
