using System.Collections.Generic;
using System.Linq;

namespace IpmCli2.Commands
{
    /// <summary>
    /// The arguments that follow the command's name.
    /// </summary>
    public class CommandLine
    {
        readonly string[] _args;

        public CommandLine(IEnumerable<string> args)
        {
            _args = args.ToArray();
        }

        /// <summary>
        /// A fresh bag of the options on each call, so that each consumer starts with all of them.
        /// </summary>
        public CommandOptions GetOptions()
        {
            return CommandOptions.Parse(_args);
        }
    }
}
