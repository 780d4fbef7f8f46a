using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine.OEMCustomization;

namespace PELTELOR.ElreVia.ScriptEngine.OEMCustomization
{
    /// <summary>
    /// Factory method used in <see cref="IScriptExecutorCreationArguments{TScriptExecutor}.Factory"/> of the <see cref="IScriptExecutorCreationArguments{TScriptExecutor}"/>
    /// that is created in <see cref="ScriptEngineExtensions.CreateScriptExecutor(IScriptEngine5, TypeElreViaObject, ScriptExecutorFlags)"/> which then finds the
    /// factory in the <see cref="ScriptingRegistry"/>or it is searched in the <see cref="IScriptEngineOEMCustomization"/>.
    /// The customization provides a possibility to create customized executors with different behaviour for static and dynamic access control.
    /// </summary>
    /// <typeparam name="TScriptExecutor">Type of executor created by this method.</typeparam>
    /// <param name="parameters">Parameters in the form of an <see cref="IScriptExecutorCreationArguments{TScriptExecutor}"/> that are to be used when the
    /// factory gets called.</param>
    /// <returns>The created executor.</returns>
    /// <seealso cref="IScriptEngineOEMCustomization"/>
    /// <seealso cref="IScriptEngineOEMCustomization.CustomizeScriptExecutorCreation{TScriptExecutor}(IScriptEngine5, IScriptExecutorCreationArguments{TScriptExecutor})">IScriptEngineOEMCustomization.CustomizeScriptExecutorCreation</seealso>
    /// <seealso cref="ScriptEngineExtensions.CreateScriptExecutor"/>
    /// <seealso cref="IScriptExecutor4"/>
    [ReleasedDelegate]
    public delegate TScriptExecutor ScriptExecutorFactory<TScriptExecutor>(IScriptExecutorCreationArguments<TScriptExecutor> parameters)
        where TScriptExecutor : IScriptExecutor4;
}
