/*
 * Removes a command item from a named toolbar in the toolbar configuration supplied by
 * LoadToolbarCommand. The item is looked up by command id across the whole configuration and
 * removed only if that toolbar contains it. An unknown toolbar, or an item found in another
 * toolbar, leaves everything unchanged. Both -command and -from are required, and the command
 * returns 0 in every case that does not throw.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using IpmCli2.Elrevia;

namespace IpmCli2.Commands
{
    [CommandNames("removetoolbar")]
    public class RemoveToolbarCommand : ICommand
    {
        class RemoveToolbarInfo
        {
            public string ProfileName { get; set; }
            public Guid CommandId { get; set; }
            public string ToolbarName { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            var parameters = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            ElreviaHelper.StartFrame(parameters.ProfileName);
            var config = LoadToolbarCommand.GetToolbarConfiguration();
            IToolbar foundToolbar = FindToolbar(config, parameters.ToolbarName);
            if (foundToolbar != null)
            {
                var commandItem = config.FindCommandToolbarItem(parameters.CommandId);
                // IndexOf returns -1 when the found item is not in this toolbar, for example when
                // it belongs to another toolbar, and the removal is skipped.
                int index = foundToolbar.Items.IndexOf(commandItem);
                if (index >= 0)
                {
                    foundToolbar.Items.RemoveAt(index);
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the lookup result as is, which is null when no toolbar has that name.
        /// </summary>
        static IToolbar FindToolbar(IToolbarConfiguration toolbarConfiguration, string toolbarName)
        {
            IToolbar toolbar = toolbarConfiguration.FindToolbar(null, toolbarName);
            if (toolbar != null)
            {
                return toolbar;
            }

            return null;
        }

        static RemoveToolbarInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var parameters = new RemoveToolbarInfo();
            string tmp = null;

            parameters.ProfileName = commandOptions.TryRetrieveOption("profile", "p");

            // Guid.Parse throws on a malformed id before the toolbar option is even checked.
            if ((tmp = commandOptions.TryRetrieveOption("command", "c")) != null)
            {
                parameters.CommandId = Guid.Parse(tmp);
            }
            else
            {
                throw new Exception();
            }

            if ((tmp = commandOptions.TryRetrieveOption("from", "f")) != null)
            {
                parameters.ToolbarName = tmp;
            }
            else
            {
                throw new Exception();
            }

            return parameters;
        }
    }
}
