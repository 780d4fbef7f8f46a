using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    /// <summary>
    /// A class that represents a command within a script command collection.
    /// </summary>
    public class ScriptCommand : IScriptCommand
    {
        /// <summary>
        /// All members read through to the wrapped command, so name, tokens and guid always reflect
        /// it.
        /// </summary>
        private readonly Core.Commands.ICommand _command;

        /// <summary>
        /// The guid is read from the command's TypeGuidAttribute on each access, and execute passes
        /// that guid to the command manager.
        /// </summary>
        internal ScriptCommand(Core.Commands.ICommand command)
        {
            _command = command;
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        public string name { get { return _command.Name; } }

        /// <summary>
        /// Gets the description of the command.
        /// </summary>
        public string description { get { return _command.Description; } }

        /// <summary>
        /// Gets the array of token strings that identify the command as batch command.
        /// </summary>
        public string[] tokens { get { return _command.BatchCommand; } }
        
        /// <summary>
        /// Gets the command's GUID. 
        /// </summary>
        public Guid guid { get { return TypeGuidAttribute.FromObject(_command).Guid; } }

        /// <summary>
        /// Executes the command with the given arguments.
        /// </summary>
        /// <param name="stBatchArguments">The batch arguments.</param>
        [HideFromScriptDocu]
        public void execute(params string[] stBatchArguments)
        {
            ((ICommandManager2)APEnvironment.Engine.CommandManager).ExecuteCommand(guid, stBatchArguments);
        }
    }
}
