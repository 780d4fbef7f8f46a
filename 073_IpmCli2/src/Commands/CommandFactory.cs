/*
 * Maps command names to ICommand types by reflection, creates the command for a name, runs a
 * command's option parser and rejects leftover options, and prints help. The name table is built
 * once, when the class is first used, and Create then instantiates a new command on each call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace IpmCli2.Commands
{
    public static class CommandFactory
    {
        static readonly Dictionary<string, Type> _commandsFactory = CreateCommandsFactory();

        public static ICommand Create(string commandName)
        {
            Type type = null;
            if (_commandsFactory.TryGetValue(commandName, out type))
            {
                var assembly = type.Assembly;
                // CreateInstance needs a public parameterless constructor; the table's filter
                // already guarantees the type implements ICommand.
                return assembly.CreateInstance(type.FullName) as ICommand;
            }
            throw new WrongCommandLineArgumentsException(string.Format("The command \"{0}\" doesn't exist.", commandName));
        }

        public static T ProcessCommandOptions<T>(CommandLine commandLine, Func<CommandOptions, T> processCommandOptions) where T : class
        {
            var commandsOptions = commandLine.GetOptions();

            var settings = processCommandOptions?.Invoke(commandsOptions);
            // Options still counted after the parser has run raise TooManyOptionsException, so a
            // null parser rejects every supplied option.
            if (commandsOptions.Count > 0)
                throw new TooManyOptionsException(commandsOptions.GetOptionsNames());
            return settings;
        }

        public static void PrintHelp()
        {
            Console.WriteLine(Files.HelpContent);
        }

        static Dictionary<string, Type> CreateCommandsFactory()
        {
            return (from type in Assembly.GetExecutingAssembly().GetTypes()
                    let cmdNames = type.GetCustomAttributes(typeof(CommandNamesAttribute), true).FirstOrDefault() as CommandNamesAttribute
                    where (typeof(ICommand).IsAssignableFrom(type)) && cmdNames != null
                    from name in cmdNames.Names
                    select new { CommandName = name, CommandType = type })
                    .ToDictionary(q => q.CommandName, q => q.CommandType, StringComparer.OrdinalIgnoreCase);
        }
    }

}
