/*
 * Three commands export the current shortcuts, toolbar or menu configuration of a profile to an
 * XML file. Each parses the same options through SettingsInfo, starts the frame with the profile,
 * and reads the configuration from the matching Load command's static getter. It then creates the
 * output folder and writes the configuration with an XML archive writer in UTF-8, returning 0.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using IpmCli2;
using IpmCli2.Elrevia;
using System.IO;
using System.Text;
using PELTELOR.ElreVia.Core.Views;

namespace IpmCli2.Commands
{
    /// <summary>
    /// The profile name is read with TryRetrieveOption and can be null, while the file path is read
    /// with RetrieveOption; StartFrame receives whatever profile value results.
    /// </summary>
    class SettingsInfo
    {
        public string ProfileName { get; set; }
        public string File { get; set; }

        internal static SettingsInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var settings = new SettingsInfo();
            settings.ProfileName = commandOptions.TryRetrieveOption("profile", "p");
            settings.File = commandOptions.RetrieveOption("file", "f");
            return settings;
        }
    }

    [CommandNames("saveshortcuts")]
    public class SaveShortcutsCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var currentSettings = CommandFactory.ProcessCommandOptions(commandLine, SettingsInfo.ProcessCommandOptions);

            // The frame is started before the configuration getter is called, in the same order in
            // all three commands.
            ElreviaHelper.StartFrame(currentSettings.ProfileName);

            var configuration = LoadShortcutsCommand.GetShortcutConfiguration();

            // Creates the output folder first so the writer can create the file. If the file has
            // no directory part, the full path resolves it to the current folder.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(currentSettings.File)));

            // The writer is obtained from the component manager by its GUID and initialised with
            // the target path and encoding before Save writes the configuration.
            var support = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(Guids.Objects.XmlArchiveWriter);
            support.Initialize(currentSettings.File, Encoding.UTF8);
            support.Save(configuration);

            // Returns 0 on completion; failures surface as exceptions rather than as exit codes.
            return 0;
        }
    }

    [CommandNames("savetoolbar")]
    public class SaveToolbarCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var currentSettings = CommandFactory.ProcessCommandOptions(commandLine, SettingsInfo.ProcessCommandOptions);

            ElreviaHelper.StartFrame(currentSettings.ProfileName);

            // The toolbar configuration is read from LoadToolbarCommand; the rest of the flow
            // matches SaveShortcutsCommand.
            var configuration = LoadToolbarCommand.GetToolbarConfiguration();

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(currentSettings.File)));

            var support = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(Guids.Objects.XmlArchiveWriter);
            support.Initialize(currentSettings.File, Encoding.UTF8);
            support.Save(configuration);

            return 0;
        }        
    }

    [CommandNames("savemenu")]
    public class SaveMenuCommand : ICommand
    {
        public int Execute(CommandLine commandLine)
        {
            var currentSettings = CommandFactory.ProcessCommandOptions(commandLine, SettingsInfo.ProcessCommandOptions);

            ElreviaHelper.StartFrame(currentSettings.ProfileName);

            var configuration = LoadMenuCommand.GetMenuConfiguration();

            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(currentSettings.File)));

            var support = ComponentManager.Singleton.CreateInstance<IArchiveWriter>(Guids.Objects.XmlArchiveWriter);
            support.Initialize(currentSettings.File, Encoding.UTF8);
            support.Save(configuration);

            return 0;
        }
    }
}
