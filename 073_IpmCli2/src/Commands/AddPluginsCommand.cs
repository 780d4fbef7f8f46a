/*
 * Reads a profile name and a constraints file path from the command options, turns each non-blank
 * line of that file into a plugin constraint, and passes the resulting profile to
 * ElreviaHelper.SetProfile. Each line is split on spaces and tabs and parsed with the same option
 * syntax as the command line. A line such as -guid:<id> -version:<v> therefore yields one
 * constraint. Execute returns 0 when it completes; a bad option or a malformed line raises an
 * exception instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IpmCli2.Elrevia;
using System.IO;

namespace IpmCli2.Commands
{
    [CommandNames("addplugins")]
    public class AddPluginsCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var profileInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            ElreviaHelper.SetProfile(profileInfo);
            return 0;
        }
        
        static ProfileInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            string pluginsConstraintsFilePath = commandOptions.RetrieveOption("file", "f");
            var result = new ProfileInfo();
            result.Name = commandOptions.RetrieveOption("profile", "p");
            // ToArray runs the lazy parser here, so a bad line throws during option processing,
            // before SetProfile is called.
            result.PluginsConstraints = ParsePluginsConstraintsFile(pluginsConstraintsFilePath).ToArray();
            return result;
        }

        static IEnumerable<PluginConstraint> ParsePluginsConstraintsFile(string pluginsConstraintsFilePath)
        {
            // Blank lines are dropped before splitting, and empty tokens from repeated spaces or
            // tabs are filtered out.
            var argsList = File.ReadAllLines(pluginsConstraintsFilePath)
                .Where(line => !string.IsNullOrWhiteSpace(line))
                .Select(line => new
                {
                    line,
                    argsQuery = line.Split(new[] { ' ', '\t' }).Where(arg => !string.IsNullOrWhiteSpace(arg)).Select(arg => arg.Trim())
                })
                .Select(e => e.argsQuery.ToArray());
            
            foreach(var args in argsList)
            {
                var options = CommandOptions.Parse(args);
                var result = new PluginConstraint();
                // RetrieveOption throws if neither -guid nor -g is on the line, and Guid.Parse
                // throws on a malformed id.
                result.PluginId = Guid.Parse(options.RetrieveOption("guid", "g"));
                result.VersionConstraint = ElreviaHelper.CreateVersionConstraint(options.RetrieveOption("version", "v"));
                yield return result;
            }
        }
    }
}
