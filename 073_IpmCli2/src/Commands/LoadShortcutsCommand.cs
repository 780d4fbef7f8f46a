/*
 * Loads a shortcut configuration from an XML archive file and keeps it in a static field returned
 * by GetShortcutConfiguration. Before loadshortcuts runs, the getter returns the frame's own
 * shortcut configuration instead.
 */
using IpmCli2.Elrevia;
using static IpmCli2.Elrevia.Guids;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;

namespace IpmCli2.Commands
{
    [CommandNames("loadshortcuts")]
    public class LoadShortcutsCommand : ICommand
    {
        /// <summary>
        /// Process-wide and null until Execute assigns the loaded archive.
        /// </summary>
        static IShortcutConfiguration shortcutConfiguration;

        public static IShortcutConfiguration GetShortcutConfiguration()
        {
            return shortcutConfiguration ?? Elrevia.AP.Frame.Configuration.LoadShortcutConfiguration(null, null);
        }

        public int Execute(CommandLine commandLine)
        {
            var parameters = CommandFactory.ProcessCommandOptions(commandLine, SettingsInfo.ProcessCommandOptions);
            ElreviaHelper.StartFrame(parameters.ProfileName);
            var reader = ComponentManager.Singleton.CreateInstance<IArchiveReader>(Objects.XmlArchiveReader);
            reader.Initialize(parameters.File);
            shortcutConfiguration = (IShortcutConfiguration)reader.Load();
            return 0;
        }
    }
}
