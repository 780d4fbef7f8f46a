/*
 * Runs when the driver is loaded for an executor and registers the names scripts can use: a new
 * system object bound to that executor, plus the enum and delegate types scripts need to build
 * prompt answers, such as the MultipleChoiceSelector or PromptChoiceFilter that
 * MessageServiceImplBase reads back.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    /// <summary>
    /// Gives each script the "system" object and the types that its functions take.
    /// </summary>
    [TypeGuid("{D7F2E384-7813-43ED-9B70-24E816719AB0}")]
    public class ScriptDriverSystem : IScriptDriver
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            // Each executor passed in gets its own system instance.
            executor.ProvideObjectForScript("system", new SystemImpl(executor));
            // Each type goes through executor.Engine.PrepareType before registration; the string
            // is the name scripts use for it.
            executor.ProvideObjectForScript("Severity", executor.Engine.PrepareType(typeof(Severity)));
            executor.ProvideObjectForScript("PromptChoice", executor.Engine.PrepareType(typeof(PromptChoice)));
            executor.ProvideObjectForScript("PromptResult", executor.Engine.PrepareType(typeof(PromptResult)));
            executor.ProvideObjectForScript("PromptHandling", executor.Engine.PrepareType(typeof(PromptHandling)));
            executor.ProvideObjectForScript("ScriptPromptHandling", executor.Engine.PrepareType(typeof(ScriptPromptHandling)));
            executor.ProvideObjectForScript("MultipleChoiceSelector", executor.Engine.PrepareType(typeof(MultipleChoiceSelector)));
            executor.ProvideObjectForScript("PromptChoiceFilter", executor.Engine.PrepareType(typeof(PromptChoiceFilter)));
            executor.ProvideObjectForScript("PromptCustomControlValueProvider", executor.Engine.PrepareType(typeof(PromptCustomControlValueProvider)));
        }
    }
}
