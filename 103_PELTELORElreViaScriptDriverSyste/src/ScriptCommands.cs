using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverSystem
{
    /// <summary>
    /// Defines the collection of commands that are known to the system. 
    /// </summary>
    /// <remarks>
    /// Each command stands
    /// for an automation interface functionality that is already implemented by the base product.
    /// </remarks>
    public class ScriptCommands : IScriptCommands
    {
        /// <summary>
        /// The default Lazy mode is thread-safe, so the command dictionary is built exactly once,
        /// on first use.
        /// </summary>
        internal static readonly Lazy<ScriptCommands> S_INSTANCE = new Lazy<ScriptCommands>();
        /// <summary>
        /// ToDictionary throws ArgumentException if two commands carry the same type guid.
        /// </summary>
        readonly Dictionary<Guid, ScriptCommand> _commands =
            APEnvironment.Engine.CommandManager.Commands.ToDictionary(
                command => TypeGuidAttribute.FromObject(command).Guid,
                command => new ScriptCommand(command));

        /// <summary>
        /// Returns the command with the given tokens.
        /// </summary>
        /// <value>The script command.</value>
        public IScriptCommand this[params string[] tokens]
        {
            get
            {
                if (tokens == null)
                {
                    throw new ArgumentNullException("tokens");
                }
                // A batch token match is tried first. Only when that fails is a single token read
                // as a command guid.
                var cmd = APEnvironment.Engine.CommandManager.GetBatchCommand(tokens);
                if (cmd != null)
                {
                    // The guid indexer throws KeyNotFoundException if the command was registered
                    // after the dictionary was built.
                    return this[TypeGuidAttribute.FromObject(cmd).Guid];
                }
                else
                {
                    Guid guid;
                    ScriptCommand command;
                    // The guid fallback applies only to exactly one token; several tokens that
                    // match no batch command always throw.
                    if ((tokens.Length == 1) && Guid.TryParse(tokens[0], out guid) && _commands.TryGetValue(guid, out command) && command != null)
                    {
                        return command;
                    }
                    throw new KeyNotFoundException(string.Format("Command \"{0}\" not found", string.Join(", ", tokens)));
                }
            }
        }

        /// <summary>
        /// Returns the command with the given <see cref="T:System.Guid">guid</see>.
        /// </summary>
        /// <value>The script command.</value>
        public IScriptCommand this[Guid guid] { get { return _commands[guid]; } }        

        /// <summary>
        /// Returns an enumerator that iterates through the commands.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public IEnumerator<IScriptCommand> GetEnumerator()
        {
            // The cast succeeds through IEnumerator<out T> covariance, because the value
            // enumerator yields ScriptCommand.
            return (IEnumerator<IScriptCommand>)_commands.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _commands.Values.GetEnumerator();
        }

        /// <summary>
        /// Returns the number of commands.
        /// </summary>
        /// <returns>The number of commands.</returns>
        public int __len__()
        {
            // The count reflects the commands present when the collection was built.
            return _commands.Count;
        }
    }
}
