/*
 * Loads a menu configuration from an XML archive file into a static field that the menu-editing
 * commands read through GetMenuConfiguration. Until loadmenu has run, the getter falls back to the
 * configuration loaded by the frame.
 */
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using IpmCli2.Elrevia;
using PELTELOR.ElreVia.Core.Components;
using static IpmCli2.Elrevia.Guids;

namespace IpmCli2.Commands
{
    [CommandNames("loadmenu")]
    public class LoadMenuCommand : ICommand
    {
        /// <summary>
        /// Shared by all commands in the process, and null until Execute completes.
        /// </summary>
        static IMenuConfiguration menuConfiguration;

        public static IMenuConfiguration GetMenuConfiguration()
        {
            return menuConfiguration ?? Elrevia.AP.Frame.Configuration.LoadMenuConfiguration(null, null);
        }

        public int Execute(CommandLine commandLine)
        {
            var parameters = CommandFactory.ProcessCommandOptions(commandLine, SettingsInfo.ProcessCommandOptions);
            ElreviaHelper.StartFrame(parameters.ProfileName);
            var reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(Objects.XmlArchiveReader);
            reader.Initialize(parameters.File);
            menuConfiguration = (IMenuConfiguration)reader.Load();
            return 0;
        }
    }
}
