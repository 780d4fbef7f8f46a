/*
 * Tracks open sessions on a stack together with the nesting level used to stamp entries. Begin
 * starts a stopwatch, pushes the session, and queues a begin entry at the current level before
 * incrementing it. EndSession decrements first, so a session's begin and end entries share the
 * outer level. End ignores calls with no open session; Cancel expects one to be open.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using NetExtensions;

namespace MasterLogging
{
    public class Sessions : ISessions
    {
        private readonly Stack<Session> stack;
        private readonly Logger logger;

        internal Sessions(Logger logger)
        {
            Contracts.RequireArgNotNull(logger, nameof(logger));
            this.logger = logger;
            this.stack = new Stack<Session>();
        }

        internal int CurrentLevel { get; private set; }

        public void Begin(string tag, params LogProperty[] properties)
        {
            var session = new Session(Stopwatch.StartNew());
            this.stack.Push(session);
            var beginEntry = this.logger.Log.CreateLogEntry(session, LogType.BeginSession, tag, properties);
            session.UpdateBeginEntry(beginEntry);
            this.logger.Logs.AddEntry(beginEntry);
            // A top-level begin therefore has level 0, and entries inside it have level 1.
            this.CurrentLevel++;
        }

        public void End(params LogProperty[] properties)
        {
            if (this.stack.Count == 0)
            {
                return;
            }

            this.EndSession(properties);
        }

        public void Cancel()
        {
            // Ends the innermost session with no extra properties and queues its end entry, then
            // marks it canceled; writers read the flag later.
            this.EndSession(Array.Empty<LogProperty>()).Cancel();
        }

        private Session EndSession(LogProperty[] properties)
        {
            this.CurrentLevel--;
            var session = this.stack.Pop();
            session.Stopwatch.Stop();
            // The end entry reuses the begin entry's tag.
            var endEntry = this.logger.Log.CreateLogEntry(session, LogType.EndSession, session.BeginEntry.Tag, properties);
            session.UpdateEndEntry(endEntry);
            this.logger.Logs.AddEntry(endEntry);
            return session;
        }
    }
}
