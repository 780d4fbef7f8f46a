/*
 * Turns the profile, guid and version options into one plugin constraint and saves it as the named
 * profile through ElreviaHelper.SetProfile, returning success once that call returns.
 */
using PELTELOR.ElreVia.Core.Components;
using IpmCli2.Elrevia;
using System;

namespace IpmCli2.Commands
{
    [CommandNames("addplugin")]
    public class AddPluginCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var profile = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            ElreviaHelper.SetProfile(profile);
            return ExitCode.Success;
        }

        static ProfileInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var name = commandOptions.RetrieveOption("profile", "p");
            var plug_guid = commandOptions.RetrieveOption("guid", "g");
            var plug_version = commandOptions.RetrieveOption("version", "v");

            // Guid.Parse and Version.Parse throw on malformed text; for example, a version of "1"
            // fails because Version needs at least two parts, and the exception leaves Execute
            // before any profile is set.
            var newConstraint = new PluginConstraint
            {
                PluginId = Guid.Parse(plug_guid),
                Version = Version.Parse(plug_version)
            };

            var profile = new ProfileInfo
            {
                Name = name,
                PluginsConstraints = new[] { newConstraint }
            };
            return profile;
        }
    }
}
