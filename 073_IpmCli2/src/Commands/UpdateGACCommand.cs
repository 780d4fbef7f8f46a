/*
 * Installs signed assemblies from a file list or a recursive directory scan into the GAC through
 * System.EnterpriseServices Publish.GacInstall, printing one line per path and a final success,
 * skip and fail count. Each path is checked in order: missing files and exceptions count as
 * errors, while unsigned assemblies and ones whose GAC copy has the same file version count as
 * skips. The counters live in UpdateGac and are updated by its local PrintSkip and PrintError
 * functions.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.EnterpriseServices.Internal;
using System.Reflection;
using System.Globalization;
using System.Diagnostics;

namespace IpmCli2.Commands
{
    [CommandNames("updategac")]
    public class UpdateGacCommand : ICommand
    {
        private class Options
        {
            public string[] LocalAssembliesPaths { get;  set;}
        }

        public int Execute(CommandLine commandLine)
        {
            var currentOptions = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            UpdateGac(currentOptions.LocalAssembliesPaths);
            Console.Out.WriteLine("Update GAC command done.");
            return ExitCode.Success;
        }

        private static void UpdateGac(IEnumerable<string> localAssembliesPaths)
        {
            Console.Out.WriteLine("Updating GAC:");

            int successCount = 0;
            int skippedCount = 0;
            int failureCount = 0;

            var publish = new Publish();

            foreach (var path in localAssembliesPaths)
            {
                // Written without a newline; the path line is completed by " : Skip.", by " :
                // Error." or by the bare WriteLine after a successful install.
                Console.Write(path);

                try
                {
                    if (!File.Exists(path))
                    {
                        PrintError("Invalid path.");
                        continue;
                    }

                    var fullLocalAssemblyPath = Path.GetFullPath(path);
                    // Reads the assembly name from file metadata; a file that is not an assembly
                    // throws here and is reported as an error with the exception type name.
                    var localAssemblyName = AssemblyName.GetAssemblyName(fullLocalAssemblyPath);

                    // Both checks print and count their own skip before returning, so the continue
                    // needs no extra counting.
                    if (!IsValidAssembly(localAssemblyName)
                     || IsAssemblyInGac(localAssemblyName))
                        continue;

                    publish.GacInstall(fullLocalAssemblyPath);
                    Console.Out.WriteLine();
                    successCount++;
                }
                catch(Exception ex)
                {
                    PrintError("{0} = {1}", ex.GetType().Name, ex.Message);
                }
            }

            Console.Out.WriteLine("Success={0}, Skipped={1}, Fails={2}", successCount, skippedCount, failureCount);
            Console.Out.WriteLine(string.Empty);


            // Local methods.
            bool IsValidAssembly(AssemblyName assemblyName)
            {
                if(assemblyName.GetPublicKeyToken() == null)
                {
                    PrintSkip("Assembly does not have a public token.");
                    return false;
                }
                return true;
            }

            bool IsAssemblyInGac(AssemblyName localAssemblyName)
            {
                Assembly gacAssembly = null;
                try
                {
                    // Any load failure, such as the assembly not being found, is treated as not in
                    // the GAC, so installation proceeds.
                    gacAssembly = Assembly.ReflectionOnlyLoad(localAssemblyName.FullName);
                }
                catch
                {
                    return false;
                }

                if (gacAssembly.GlobalAssemblyCache)
                {
                    var localAssemblyPath = (new Uri(localAssemblyName.CodeBase)).LocalPath;

                    var gacVersion = Version.Parse(FileVersionInfo.GetVersionInfo(gacAssembly.Location).FileVersion);
                    var localVersion = Version.Parse(FileVersionInfo.GetVersionInfo(localAssemblyPath).FileVersion);

                    if (gacVersion == localVersion)
                    {
                        PrintSkip("Already installed in GAC.");
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }

            void PrintSkip(string format, params string[] args)
            {
                var reason = string.Format(CultureInfo.InvariantCulture, format, args);
                Console.Out.WriteLine(" : Skip. {0}", reason);
                skippedCount++;
            }

            void PrintError(string format, params string[] args)
            {
                var reason = string.Format(CultureInfo.InvariantCulture, format, args);
                Console.Out.WriteLine(" : Error. {0}", reason);
                failureCount++;
            }
        }

        private static Options ProcessCommandOptions(CommandOptions commandOptions)
        {
            var currentOptions = new Options();

            var files = commandOptions.TryRetrieveOption("files", "f");
            var directory = commandOptions.TryRetrieveOption("directory", "d");

            // A recursive scan takes every dll, signed or not; a directory that does not exist
            // falls back to the files option.
            if (directory != null && Directory.Exists(directory))
                currentOptions.LocalAssembliesPaths = Directory.GetFiles(directory, "*.dll", SearchOption.AllDirectories);
            else
                if (files != null)
                    currentOptions.LocalAssembliesPaths = files.Split(';');

            // The list is null only when neither option supplied one.
            if (currentOptions.LocalAssembliesPaths == null)
                throw new WrongCommandLineArgumentsException("Must have -files or -directory options.");

            return currentOptions;
        }
    }
}
