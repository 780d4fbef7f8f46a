/*
 * Carries the data of a script compilation event. Origin, path and error listener are fixed at
 * construction. The exception and the script source are written afterwards into internal fields by
 * code in this assembly. The executor and the notification subscriptions are forwarded to the
 * error listener.
 */
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    internal class ScriptCompilationEventArgImpl : ScriptCompilationEventArgs
    {
        /// <summary>
        /// Set after construction; both stay null until assigned, and the public Exception and
        /// Source properties return them unchanged.
        /// </summary>
        internal Exception ExceptionMember;
        internal IScriptSource SourceMember;

        private readonly object _origin;
        private readonly string _stPath;
        private readonly ErrorListenerImpl _errorListener;

        /// <summary>
        /// The error listener is required because Executor and Notifications forward to it; origin
        /// and path may be null.
        /// </summary>
        internal ScriptCompilationEventArgImpl(object origin, string stPath, ErrorListenerImpl errorListener)
        {
            if (errorListener == null)
                throw new System.ArgumentNullException("errorListener");

            _origin = origin;
            _stPath = stPath;
            _errorListener = errorListener;
        }

        public override System.Exception Exception
        {
            get
            {
                return ExceptionMember;
            }
        }

        public override string Path
        {
            get { return _stPath; }
        }

        public override IScriptExecutor2 Executor
        {
            get { return _errorListener.Executor; }
        }

        public override IScriptSource Source
        {
            get { return SourceMember; }
        }

        public override object Origin
        {
            get { return _origin; }
        }

        /// <summary>
        /// Handlers are attached directly to the listener's ScriptEvent, so they receive every
        /// notification that listener raises, including ones raised after this event has returned.
        /// </summary>
        public override event EventHandler<ScriptNotificationEventArgs> Notifications
        {
            add { _errorListener.ScriptEvent += value; }
            remove { _errorListener.ScriptEvent -= value; }
        }
    }
}
