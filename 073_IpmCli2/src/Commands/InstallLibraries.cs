/*
 * Installs library files into the first repository reported by the Elrevia library manager. The
 * file list is read from the command options, and if it is empty the command returns before
 * starting the profile. Each file is installed in turn with a progress line printed, and the
 * command returns 0 once all are done.
 */
using IpmCli2.Elrevia;
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;
using IpmCli2.Commands.Helpers;

namespace IpmCli2.Commands
{
    [CommandNames("installlibraries")]
    public class InstallLibraries : ICommand
    {
        class InstallLibrariesInfo
        {
            public string ProfileName { get; set; }
            public string[] LibrariesFiles { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            var commandInfo = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            if(!commandInfo.LibrariesFiles.Any())
            {
                return 0;
            }

            ElreviaHelper.Start(commandInfo.ProfileName);

            // First throws if the manager reports no repositories. Every file goes into this same
            // repository.
            var librariesRepository = ((IManagedLibraryManager)Elrevia.AP.LibraryManager).GetAllRepositories().First();
            foreach (var file in commandInfo.LibrariesFiles)
            {
                Console.WriteLine($"Installing: {file}");
                ((IManagedLibraryManager)Elrevia.AP.LibraryManager).InstallLibrary(librariesRepository, file, true);
            }

            return 0;
        }

        static InstallLibrariesInfo ProcessCommandOptions(CommandOptions commandOptions)
        {
            var options = new InstallLibrariesInfo();

            options.ProfileName = commandOptions.TryRetrieveOption("profile", "p");

            options.LibrariesFiles = FilesListHelper.GetFiles(commandOptions, "librariesfile", "libraries", "libs");

            return options;
        }
    }
}
