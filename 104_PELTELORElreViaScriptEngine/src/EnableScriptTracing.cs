/*
 * Provides a toggle command that flips the process-wide default for script tracing, which the
 * script engine applies to executors it starts itself. Its checked state is read straight from
 * ScriptEngine.s_bTracingEnabledByDefault, so it also shows changes made through the engine's
 * TracingEnabledByDefault property or the startup switch.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.ScriptEngine
{
    [TypeGuidAttribute("{016DE37C-8107-4b72-AD6B-F84775A45D44}")]
    [AssociatedOnlineHelpTopicAttribute("elrevia.chm::/cds_cmd_activate_script_tracing.htm")]
    [AssociatedOnlineHelpTopicAttribute("core.ScriptEngine.ScriptEngineCommands.chm::/_cds_cmd_activate_script_tracing.htm")]
    public class EnableScriptTracing : IToggleCommand
    {

        #region ICommand Members

        public void AddedToUI()
        {
        }

        public void RemovedFromUI()
        {
        }

        public Guid Category
        {
            get { return ScriptCommandCategory.TypeGuid; }
        }

        public string Name
        {
            get { return Resources.EnableScriptTracingName; }
        }

        public string Description
        {
            get { return Resources.EnableScriptTracingDescription; }
        }

        public string ToolTipText
        {
            get { return Resources.EnableScriptTracingDescription; }
        }

        public Icon SmallIcon
        {
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.ScriptEngine.Resources.TraceSmall.ico"); }
        }

        public Icon LargeIcon
        {
            get { return Resources.TraceLarge; }
        }

        public bool Enabled
        {
            get { return true; }
        }

        /// <summary>
        /// Shown only outside context menus: false when asked for a context menu, true otherwise.
        /// </summary>
        public bool IsVisible(bool bContextMenu)
        {
            return (bContextMenu == false);
        }

        #endregion

        #region IBatchCommand Members

        public string[] BatchCommand
        {
            get { return new string[] { "script", "tracing" }; }
        }

        /// <summary>
        /// Any arguments are ignored; each call inverts the shared flag, so running the batch
        /// command twice restores the previous state.
        /// </summary>
        public void ExecuteBatch(string[] arguments)
        {
            ScriptEngine.s_bTracingEnabledByDefault = !ScriptEngine.s_bTracingEnabledByDefault;
        }

        #endregion

        #region IToggleCommand Members

        public bool RadioCheck
        {
            get { return false; }
        }

        /// <summary>
        /// Mirrors the shared static flag, not per-instance state, so every instance of this
        /// command reports the same checked state.
        /// </summary>
        public bool Checked
        {
            get { return ScriptEngine.s_bTracingEnabledByDefault; }
        }

        /// <summary>
        /// An empty array means the command needs no input from the user before ExecuteBatch runs.
        /// </summary>
        public string[] CreateBatchArguments()
        {
            return new string[0];
        }

        #endregion
    }
}
