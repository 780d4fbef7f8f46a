using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.ScriptEngine.OEMCustomization
{
    /// <summary>
    /// Interface for arguments provided to OEM customization funciton <see cref="IScriptEngineOEMCustomization.CustomizeScriptExecutorCreation{TScriptExecutor}(IScriptEngine5, IScriptExecutorCreationArguments{TScriptExecutor})"/>.
    /// It is used to create a new script executor, in which case all parameters are initialized with default that would
    /// also be used when customization is refused or failing.
    /// </summary>
    /// <typeparam name="TScriptExecutor"><see cref="IScriptExecutor4"/> or another type derived from it, to be created by <see cref="ScriptExecutorFactory{TScriptExecutor}"/>.</typeparam>
    [ReleasedInterface]
    public interface IScriptExecutorCreationArguments<TScriptExecutor> where TScriptExecutor : IScriptExecutor4
    {
        /// <summary>
        /// Factory for creation of <see cref="IScriptExecutor4"/>, can be customized before a script executor is constructed.
        /// </summary>
        ScriptExecutorFactory<TScriptExecutor> Factory { get; set; }

        ///<summary>
        /// Defines a method to be called when an object of <see cref="IScriptExecutor4"/> or derived type is requested.
        /// The method parameter specifies the search path where the script executor should look for Python scripts.
        /// If no method is specified, the default factory is called.
        /// </summary>
        IList<string> SearchPath { get; }
        /// <summary>
        /// This property sets different options of the script executor.
        /// This property should always be set and can also be used to get the flags.
        /// </summary>
        ScriptExecutorFlags ExecutorFlags { get; set; }
        /// <summary>
        /// The options map that sets Python interpreter settings.
        /// </summary>
        IDictionary<string, object> PythonInterpreterOptions { get; }
        /// <summary>
        /// Set this property in the event you need to call another python exe than the default one
        /// (e.g. because the python_r3_exec.zip is unpacked and this exe has been upacked one level below).
        /// The default is an empty string.
        /// <para>
        /// <b>Note:</b> To call the standard executable specify the directory where it is located, e.g. "executables", "custom, subfolder/executables" or "./executables"
        /// but no directory traversal like "./../".
        /// </para>
        /// </summary>
        string Prefix { get; set; }
        /// <summary>
        /// Set this property in the event you need to call a renamed python exe that is located
        /// in a different directory that the default one. The expression _arch gets replaced by
        /// the string defining the supported architecture (x64 or x86) while the ending .exe
        /// gets expanded by the _d if the debug exe is needed.
        /// </summary>
        string ExecName { get; set; }
        /// <summary>
        /// Set this property in the event you need to call another python exe than the default one
        /// (e.g. because of another version but the .../version folder).
        /// The default is an empty string.
        /// </summary>
        /// <remarks>This property should always be set and can also be used to get the Python version.</remarks>
        string Version { get; set; }
    }
}
