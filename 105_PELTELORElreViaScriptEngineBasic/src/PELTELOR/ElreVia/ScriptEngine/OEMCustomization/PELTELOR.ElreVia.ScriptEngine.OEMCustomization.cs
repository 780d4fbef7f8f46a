using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine.OEMCustomization;

namespace PELTELOR.ElreVia.ScriptEngine.OEMCustomization
{
    /// <summary>
    /// Delegate that checks and creates an ImportError object if an assembly should not be imported.
    /// </summary>
    [ReleasedDelegate]
    public delegate Exception CreateImportError(string formatMessage, params object[] args);

    /// <summary>
    /// Delegate that creates an extended object from a base object.
    /// </summary>
    /// <typeparam name="T">The type of the base object.</typeparam>
    /// <param name="baseObject">The base object.</param>
    /// <returns>The extended object for the specified base object.</returns>
    [ReleasedDelegate]
    public delegate IExtendedObject<T> ExtendedObjectCreator<T>(T baseObject)
        where T : IBaseObject<T>;

    /// <summary>
    /// Delegate that returns the Python object that corresponds to the given system object.
    /// </summary>
    /// <param name="classOrEnum">Any .NET class or enum type used in the implementation of the interface.</param>
    /// <returns>The used Python class.</returns>
    [ReleasedDelegate]
    public delegate object GetPythonTypeFromType(Type classOrEnum);

    /// <summary>
    /// Interface that is implemented by OEMs who want to customize specific
    /// aspects of script engine behaviour.
    /// </summary>
    /// <example><code source="..\ScriptEngine\doc\OEMCustomization.cs" lang="C#" /></example>
    [ReleasedInterface]
    public interface IScriptEngineOEMCustomization
    {
        /// <summary>
        /// Customizes the creation of a script executor. This method can set the factory method (e.g. to create an executor
        /// with customized capabilities or create the executor via the <see cref="ScriptingRegistry"/> or to set other parameters
        /// - for example a custom search path could be specified if the embedded executable wants to use script libraries that
        /// are not located in script.zip.
        /// </summary>
        /// <typeparam name="TScriptExecutor">The concrete type of the script executor to be created.</typeparam>
        /// <param name="engine">The scripting engine that will invoke the script.</param>
        /// <param name="parameters">The parameters that currently will be used for creation of a script executor; can be changed
        /// in this method to use a customized factory method or other parameters for the created script executor.</param>
        void CustomizeScriptExecutorCreation<TScriptExecutor>(IScriptEngine5 engine, IScriptExecutorCreationArguments<TScriptExecutor> parameters)
            where TScriptExecutor : IScriptExecutor4;

        /// <summary>
        /// Customizes the conversion of Python objects to .NET types or vice versa.
        /// </summary>
        /// <param name="engine">The script engine that is used for communication with the embedded Python environment</param>
        /// <param name="classOrEnum">For conversion of a .NET to a Python object, this is the represented type; for conversion of a Python object to a .NET type, this is the requested type.</param>
        /// <param name="defaultFactory">The factory function that is used otherwise and that can be used to create the default type</param>
        /// <returns>The python type for a .NET object or the .NET type for a Python object; <c>null</c> if the <paramref name="defaultFactory"/> should be used.</returns>
        object CustomizePrepareType(IScriptEngine5 engine, Type classOrEnum, GetPythonTypeFromType defaultFactory);

        /// <summary>
        /// Customizes the creation of an <see cref="IExtendedObject" /> from a base object.
        /// </summary>
        /// <typeparam name="T">The concrete type of the object for which an extended object is requested.</typeparam>
        /// <param name="engine">The host engine.</param>
        /// <param name="baseObject">The base object.</param>
        /// <param name="defaultCreator">Delegate for the default creator method.</param>
        /// <returns>The extended objcect.</returns>
        IExtendedObject<T> CustomizeCreateExtendedObject<T>(IScriptEngine5 engine, T baseObject, ExtendedObjectCreator<T> defaultCreator)
            where T : IBaseObject<T>;

        /// <summary>This method is called before an import file is compiled, i.e. before the Python source code (including pyc
        /// files) in the import file is compiled.</summary>
        /// <remarks>No workspace, PLC project or device application is available at this time.</remarks>
        void OnBeforeCompiling(IScriptExecutor4 executor, ScriptCompilationEventArgs args);

        /// <summary>This method is called after an import file is compiled, i.e. after the Python source code (including pyc
        /// files) in the import file is compiled.</summary>
        /// <remarks>No workspace, PLC project or device application is available at this time.</remarks>
        void OnAfterCompiling(IScriptExecutor4 executor, ScriptCompilationEventArgs args);

        /// <summary>This method is called before the main function of an import file is compiled, i.e. before the compiled Python
        /// byte code of the import file is loaded and compiled by the Python runtime.</summary>
        /// <remarks>No workspace, PLC project or device application is available at this time.</remarks>
        void OnBeforeCompiled(IScriptExecutor4 executor, ScriptCompilationEventArgs args);

        /// <summary>This method is called after the main function of an import file is compiled, i.e. after the compiled Python
        /// byte code of the import file is loaded and compiled by the Python runtime.</summary>
        /// <remarks>No workspace, PLC project or device application is available at this time.</remarks>
        void OnAfterCompiled(IScriptExecutor4 executor, ScriptCompilationEventArgs args);

        /// <summary>This method is called before an import file is executed, i.e. before the main function in the import
        /// file is called.</summary>
        void OnBeforeExecuting(IScriptExecutor4 executor, ScriptExecutionEventArgs args);

        /// <summary>This method is called after an import file is executed, i.e. after the main function in the import
        /// file is called.</summary>
        void OnAfterExecuting(IScriptExecutor4 executor, ScriptExecutionEventArgs args);

        /// <summary>This method is called before the contents of an import file have been executed.</summary>
        void OnBeforeExecuted(IScriptExecutor4 executor, ScriptExecutionEventArgs args);

        /// <summary>This method is called after the contents of an import file have been executed.</summary>
        void OnAfterExecuted(IScriptExecutor4 executor, ScriptExecutionEventArgs args);

        /// <summary>
        /// Loads additional or customized scripting drivers.
        /// </summary>
        /// <param name="executor">The executor where drivers should be loaded.</param>
        /// <param name="originalDrivers">The list of drivers that are loaded by default.</param>
        IEnumerable<IScriptDriver> CustomizeLoadDrivers(IScriptExecutor4 executor, IEnumerable<IScriptDriver> originalDrivers, DriverFilter filter);

        /// <summary>
        /// Customizes the behaviour to check whether a specific system assembly is within the access list.
        /// </summary>
        /// <param name="executor">The executor where the check assembly method is to be called</param>
        /// <param name="assembly">The accessed assembly that is to be checked whether it may be accessed</param>
        /// <param name="originalChecker">A delegate to the default function that is to be called to check whether the assembly should be allowed ot be accessed</param>
        /// <param name="errorThrower">A delegate to a function that is to be called to throw an exception containing a given string as import error message</param>
        /// <param name="defaultMessage">A string containing the default error message that can be used while overriding this function</param>
        void CustomizeCheckAssemblyAccess(IScriptExecutor4 executor, Assembly assembly, Action<Assembly> originalChecker, CreateImportError errorThrower, string defaultMessage);

        /// <summary>
        /// Provides customers to prepare predefined objects that can be used by scripts, e.g. to provide extended functionality
        /// to built-in scripts that is provided only with the OEM build of ElreVia or other objects used by specific scripts
        /// built into an OEM product.
        /// </summary>
        /// <param name="executor">The script executor.</param>
        /// <param name="name">The name of the variable.</param>
        /// <param name="value">The value, which is not provided by default.</param>
        /// <param name="suppress">Can be set to true to suppress provision of anything by OEM.</param>
        void CustomizeProvideObjectForScript(IScriptExecutor4 executor, string name, ref object value, ref bool suppress);
    }
}
