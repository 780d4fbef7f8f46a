using IpmCli2.Elrevia;
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using System.IO;
using IpmCli2.Commands.Helpers;

namespace IpmCli2.Commands
{
    [CommandNames("savecompiledlibraries")]
    public class SaveCompiledLibraries : ICommand
    {
        class Options
        {
            public string ProfileName { get; set; }
            public string[] LibraryFiles { get; set; }
            public string SaveToDirectory { get; set; }
            public string OutputCompiledLibraries { get; set; }
        }

        /// <summary>
        /// Compiles each source library into SaveToDirectory, keeping each library's folder layout
        /// relative to the directory shared by all the sources.
        /// </summary>
        public int Execute(CommandLine commandLine)
        {
            var parameters = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            // This is deferred, so the full paths are worked out again each time sourceLibs is
            // enumerated.
            var sourceLibs = parameters.LibraryFiles.Select(Path.GetFullPath);
            string outputCompiledLibrariesPath = parameters.OutputCompiledLibraries;

            // If the lists are empty, we don't need to do anything.
            if (parameters.LibraryFiles.Length == 0)
            {
                // Returns before ElreviaHelper.Start when there is nothing to do, and no output
                // list is written.
                return 0;
            }

            // Start the elrevia profile.
            ElreviaHelper.Start(parameters.ProfileName);

            // Save as libraries in the saveToDir.
            var saveAsLibs = new Services.SaveAsCompiledLibrary();

            string libsBaseDirectory = FilesHelper.GetCommonDirectory(sourceLibs);
            List<string> savedPaths = new List<string>();
            foreach (var sourceLib in sourceLibs)
            {
                string savePath = GetCompiledLibraryPath(sourceLib, libsBaseDirectory, parameters.SaveToDirectory);

                saveAsLibs.Execute(sourceLib, savePath);
                savedPaths.Add(savePath);
            }

            if (!string.IsNullOrEmpty(outputCompiledLibrariesPath))
            {
                // Path.GetDirectoryName returns an empty string for a bare file name, and
                // Directory.CreateDirectory throws on it, so the full path is used to find the
                // directory.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(outputCompiledLibrariesPath)));
                File.WriteAllLines(outputCompiledLibrariesPath, savedPaths);
            }

            return 0;
        }

        /// <summary>
        /// Calculates and returns the path for a compiled library.
        /// </summary>
        /// <param name="sourcePath">Path of the source library (project), which will be compiled.</param>
        /// <param name="sourceBaseDir">Base directory of all source project libraries.</param>
        /// <param name="destBaseDir">Base directory of future compiled libraries.</param>
        /// <returns>Path of the compiled library.</returns>
        static string GetCompiledLibraryPath(string sourcePath, string sourceBaseDir, string destBaseDir)
        {
            // For example, base "C:\src", source "C:\src\a\b\X.library" and destination "D:\out"
            // give "D:\out\a\b\X.compiled-library".
            string destFilename = Path.GetFileNameWithoutExtension(sourcePath) + ".compiled-library";
            // Relies on sourceBaseDir being a prefix of every source directory. The trim keeps
            // Path.Combine from treating the remainder as a rooted path and dropping destBaseDir.
            string partialDirPath = Path.GetDirectoryName(sourcePath).Substring(sourceBaseDir.Length).TrimStart('\\', '/');
            
            return Path.GetFullPath(Path.Combine(destBaseDir, partialDirPath, destFilename));
        }

        static Options ProcessCommandOptions(CommandOptions commandOptions)
        {
            var options = new Options();

            options.ProfileName = commandOptions.TryRetrieveOption("profile", "p");

            options.LibraryFiles = FilesListHelper.GetFiles(commandOptions, "librariesfile", "libraries", "libs");

            options.SaveToDirectory = commandOptions.RetrieveOption("savetodir");

            options.OutputCompiledLibraries = commandOptions.TryRetrieveOption("outputcompiledlibraries");

            return options;
        }
    }
}
