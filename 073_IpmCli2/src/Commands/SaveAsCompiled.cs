/*
 * Saves one project library as a compiled library by starting the Elrevia profile and passing both
 * paths to Services.SaveAsCompiledLibrary. The project and compiled library options are required
 * and have no short aliases; the profile is optional. Both paths are passed on exactly as given.
 */
using IpmCli2.Elrevia;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

namespace IpmCli2.Commands
{
    [CommandNames("saveascompiled")]
    public class SaveAsCompiled : ICommand
    {
        class Options
        {
            public string ProfileName { get; set; }
            public string ProjectLibrary { get; set; }
            public string CompiledLibrary { get; set; }
        }

        public int Execute(CommandLine commandLine)
        {
            var parameters = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);

            string projectPath = parameters.ProjectLibrary;
            string saveAsPath = parameters.CompiledLibrary;

            // Options are parsed first, so a missing path throws before the profile is started.
            ElreviaHelper.Start(parameters.ProfileName);
            new Services.SaveAsCompiledLibrary().Execute(projectPath, saveAsPath);

            return 0;
        }

        static Options ProcessCommandOptions(CommandOptions commandOptions)
        {
            var options = new Options();

            options.ProfileName = commandOptions.TryRetrieveOption("profile", "p");

            options.ProjectLibrary = commandOptions.RetrieveOption("projectlibrary");

            options.CompiledLibrary = commandOptions.RetrieveOption("compiledlibrary");

            return options;
        }
    }
}
