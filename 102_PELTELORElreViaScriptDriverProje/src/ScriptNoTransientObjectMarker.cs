/*
 * Provides a transient marker for script objects that always reports them as not transient.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.PLCopenXML;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    public class ScriptNoTransientObjectMarker : IScriptTransientObjectMarker
    {
        /// <summary>
        /// A shared instance for this assembly. The constructor stays public, but the class has no
        /// state, so every instance behaves alike.
        /// </summary>
        internal readonly static ScriptNoTransientObjectMarker SINGLETON = new ScriptNoTransientObjectMarker();

        public ScriptNoTransientObjectMarker()
        {
        }

        public Boolean is_transient_object => false;
    }
}
