/*
 * Loads a toolbar configuration from an XML archive file into a static field, which
 * RemoveToolbarCommand reads through GetToolbarConfiguration. If loadtoolbar has not run, the
 * getter asks the frame for its configuration.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using IpmCli2.Elrevia;
using PELTELOR.ElreVia.Core.Components;
using static IpmCli2.Elrevia.Guids;

namespace IpmCli2.Commands
{
    [CommandNames("loadtoolbar")]
    public class LoadToolbarCommand : ICommand
    {
        /// <summary>
        /// Stays null, and so triggers the frame fallback, until Execute succeeds.
        /// </summary>
        static IToolbarConfiguration toolbarConfiguration;

        public static IToolbarConfiguration GetToolbarConfiguration()
        {
            return toolbarConfiguration ?? Elrevia.AP.Frame.Configuration.LoadToolbarConfiguration(null, null);
        }

        public int Execute(CommandLine commandLine)
        {
            var parameters = CommandFactory.ProcessCommandOptions(commandLine, SettingsInfo.ProcessCommandOptions);
            ElreviaHelper.StartFrame(parameters.ProfileName);
            var reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(Objects.XmlArchiveReader);
            reader.Initialize(parameters.File);
            toolbarConfiguration = (IToolbarConfiguration)reader.Load();
            return 0;
        }
    }
}
