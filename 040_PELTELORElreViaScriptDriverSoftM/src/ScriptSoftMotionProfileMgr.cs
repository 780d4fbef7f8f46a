/*
 * Exposes the host's soft motion profile versions to scripts. Every member forwards to the shared
 * profile manager, so the only state kept here is the executor used to build tuples.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.SoftMotion;
using PELTELOR.ElreVia.ScriptEngine;

namespace PELTELOR.ElreVia.ScriptDriverSoftMotion
{
    public interface IScriptSoftMotionProfileMgr
    {
        Version current_version { get; set; }
        void set_newest_version();
        IList<object> available_versions { get; }
    }

    internal class ScriptSoftMotionProfileMgr : IScriptSoftMotionProfileMgr
    {
        IScriptExecutor _executor;

        internal ScriptSoftMotionProfileMgr(IScriptExecutor executor)
        {
            _executor = executor;
        }

        public IList<object> available_versions
        {
            get
            {
                // A new tuple is built on each read, so scripts get a snapshot of the versions
                // available at that moment.
                return _executor.Engine.CreatePythonTuple(APEnvironment.SoftMotionProfileMgr.AvailableVersions);
            }
        }

        public Version current_version
        {
            get
            {
                return APEnvironment.SoftMotionProfileMgr.CurrentVersion;
            }
            set
            {
                // The value is passed straight to the host manager without any check here.
                APEnvironment.SoftMotionProfileMgr.CurrentVersion = value;
            }
        }

        public void set_newest_version()
        {
            APEnvironment.SoftMotionProfileMgr.SetNewestVersion();
        }
    }
}
