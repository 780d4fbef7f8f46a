/*
 * Carries the outcome of one script execution. Only the script source is fixed at construction.
 * Exception, exit code, exit argument and return value are written afterwards into internal fields
 * by code in this assembly. Path and Executor are read from the source, and notifications go to
 * the source's error listener.
 */
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
    internal class ScriptExecutionEventargImpl : ScriptExecutionEventArgs3
    {
        /// <summary>
        /// Filled in after the run; each keeps its default value (null or 0) until assigned.
        /// </summary>
        internal object ExitArgMember;
        internal System.Exception ExceptionMember;
        internal int ExitCodeMember;
        internal object ReturnValueMember;

        private readonly IScriptSource _source;

        /// <summary>
        /// The source is required because Path, Executor and the notification listener are all
        /// derived from it.
        /// </summary>
        internal ScriptExecutionEventargImpl(IScriptSource source)
        {
            if (source == null)
                throw new System.ArgumentNullException("source");

            _source = source;

        }

        /// <summary>
        /// Looked up again on every access, so add and remove go to whatever listener the source
        /// has at that moment.
        /// </summary>
        private ErrorListenerImpl ErrorListener
        {
            get { return ScriptSourceHelper.GetErrorListener(_source); }
        }

        public override object ExitArg
        {
            get { return ExitArgMember; }
        }

        public override Exception Exception
        {
            get
            {
                return ExceptionMember;
            }
        }

        public override int ExitCode
        {
            get
            {
                return ExitCodeMember;
            }
        }

        public override string Path
        {
            get { return _source.Path; }
        }

        public override IScriptExecutor Executor
        {
            // Read through the Source property, so it is the executor the script source itself
            // reports.
            get { return Source.Executor; }
        }

        public override IScriptSource Source
        {
            get { return _source; }
        }

        public override event EventHandler<ScriptNotificationEventArgs> Notifications
        {
            add { ErrorListener.ScriptEvent += value; }
            remove { ErrorListener.ScriptEvent -= value; }
        }

        public override object ReturnValue
        {
            get { return ReturnValueMember; }
        }
    }
}
