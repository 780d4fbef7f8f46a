/*
 * Sorts candidate plugin files into ones to update, skipped ones and failures, one at a time in
 * input order, writing a console line for each failure or skip. It also builds the list of
 * candidate paths from the files or directory option. The path list from GetPluginsFromOptions
 * feeds CheckPluginsToUpdate, whose counts and list come from a PluginsCheckUpdateAccumulative.
 */
using PELTELOR.ElreVia.Core.Components;
using IpmCli2.Elrevia;
using IpmCli2.Commands.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IpmCli2.Commands.Helpers
{
    static class PluginHelper
    {
        public static PluginsCheckUpdateResult CheckPluginsToUpdate(IEnumerable<string> pluginsSrcPaths)
        {
            // Sanity check
            if (pluginsSrcPaths == null)
                throw new ArgumentNullException("pluginsSrcPaths");

            var accumulative = new PluginsCheckUpdateAccumulative();

            foreach (var pluginPath in pluginsSrcPaths)
            {
                // A missing file counts as a failure and is never passed to the plugin factory.
                if (!File.Exists((pluginPath)))
                {
                    Console.Out.WriteLine("The file path \"{0}\" is not valid. Ignoring.", pluginPath);
                    accumulative.IncFailureCounter();
                    continue;
                }

                var status = CheckPluginToUpdate(pluginPath);
                if(status.IsFail)
                {
                    Console.Out.WriteLine(@"Plug-in in ""{0}"" is not a valid ELREVIA plug-in.", status.SourcePath);
                    accumulative.IncFailureCounter();
                }
                else if(status.IsSkip)
                {
                    Console.Out.WriteLine(@"Skipping {0}. ""{1}"" is {2}", status.Info.RelativePath, status.SkipReason, status.Info.Version);
                    accumulative.IncSkippedCounter();
                }
                else
                    accumulative.AddPluginToUpdate(status.Info);
            }

            return accumulative.CreateResult();
        }

        private static PluginCheckUpdateStatus CheckPluginToUpdate(string pluginPath)
        {
            var pluginInfo = PluginInformationFactory.Create(pluginPath);
            // Check plug-in file comformity 
            if (pluginInfo == null)
                return new PluginCheckUpdateStatus(pluginPath, null, null);

            // A null factory result gives a failed status; otherwise CanUpdate false gives the
            // skip reason "Already updated", and true gives a null reason, which means the plugin
            // will be updated.
            return new PluginCheckUpdateStatus(pluginPath, pluginInfo, pluginInfo.CanUpdate ? null : "Already updated");
        }

        public static IEnumerable<string> GetPluginsFromOptions(CommandOptions commandOptions)
        {
            var filesOption = commandOptions.TryRetrieveOption(Options.Files.ShortName);
            var directoryOption = commandOptions.TryRetrieveOption(Options.Directory.ShortName);

            IEnumerable<string>@value;
            // A directory option naming a folder that does not exist falls back to the files
            // option.
            if (directoryOption != null && Directory.Exists(directoryOption))
            {
                // This is a deferred query: the recursive search and the factory check run when
                // the caller enumerates the result, not here, and only dll files the factory
                // accepts are kept.
                @value = from filePath in Directory.GetFiles(directoryOption, "*.dll", SearchOption.AllDirectories)
                         where PluginPropertiesFactory.Create(filePath) != null
                         select filePath;
            }
            else
            {
                if (filesOption != null)
                    @value = filesOption.Split(';');
                else
                    throw new WrongCommandLineArgumentsException("Either the -files or -directory option must be present.");
            }
            return @value;
        }
    }
}
