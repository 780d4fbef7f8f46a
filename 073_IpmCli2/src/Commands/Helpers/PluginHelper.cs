/*
 * Builds the list of plugin source paths from the files or directory option and classifies each
 * path as to update, skip or fail. Paths are checked in parallel with PLINQ and the statuses are
 * folded into one accumulator. A plugin is skipped when its destination folder does not exist, or
 * when its installed copy has the same last-write time as the source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;

using IpmCli2.Elrevia;

namespace IpmCli2.Commands.Helpers
{
    using Shared;

    static class PluginHelper
    {
        /// <exception cref="WrongCommandLineArgumentsException"/>
        public static IEnumerable<string> GetPluginsFromOptions(CommandOptions commandOptions)
        {
            string pluginsOption = commandOptions.TryRetrieveOption("files", "f");
            string dirPath = commandOptions.TryRetrieveOption("directory", "d");

            // Only the top folder is searched, and only for names ending in .plugin.dll; a missing
            // folder falls back to the files option.
            if (dirPath != null && Directory.Exists(dirPath))
                return Directory.GetFiles(dirPath, "*.plugin.dll");

            if (pluginsOption != null)
                return pluginsOption.Length > 0 ? pluginsOption.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : Array.Empty<string>();

            throw new WrongCommandLineArgumentsException("Must have -files or -directory options.");
        }

        /// <exception cref="ArgumentNullException"/>
        public static PluginsCheckUpdateResult CheckPluginsToUpdate(IEnumerable<string> pluginsSrcPaths)
        {
            if (pluginsSrcPaths == null) throw new ArgumentNullException(nameof(pluginsSrcPaths));

            var pluginsCheckUpdateAccumulative = new PluginsCheckUpdateAccumulative();

            // Without AsOrdered the statuses reach AggregateStatus in no fixed order, so console
            // lines may not follow the input order; an exception thrown by a check arrives wrapped
            // in an AggregateException.
            var result = pluginsSrcPaths
                .AsParallel()
                .Select(CheckPluginToUpdate)
                .Aggregate(pluginsCheckUpdateAccumulative, AggregateStatus);

            return result.CreateResult();

            PluginsCheckUpdateAccumulative AggregateStatus(PluginsCheckUpdateAccumulative acc, PluginCheckUpdateStatus pluginStatus)
            {
                if (pluginStatus.IsFail)
                {
                    acc.IncFailureCounter();
                    return acc;
                }

                // Failures print nothing here; a null reason means the plugin will be copied, and
                // it is printed as "need update".
                var reason = pluginStatus.SkipReason ?? "need update";
                Console.WriteLine("Checking: {0}: {1}", Path.GetFileName(pluginStatus.SourcePath), reason);

                if (pluginStatus.IsSkip)
                {
                    acc.IncSkippedCounter();
                    return acc;
                }

                acc.AddPluginToUpdate(pluginStatus.Info);
                return acc;
            }
        }

        /// <exception cref="ArgumentNullException"/>
        public static PluginCheckUpdateStatus CheckPluginToUpdate(string pluginSrcPath)
        {
            // An empty path also throws, so an empty entry reaching this method stops the whole
            // parallel query.
            if (string.IsNullOrEmpty(pluginSrcPath)) throw new ArgumentNullException(nameof(pluginSrcPath));

            if (!File.Exists(pluginSrcPath))
            {
                Console.Error.WriteLine("Error: File doesn't exist '{0}'", Path.GetFileName(pluginSrcPath));
                return new PluginCheckUpdateStatus(pluginSrcPath, null, null);
            }

            PluginInformation info = PluginInformation.Create(pluginSrcPath);
            var skipReason = GetSkipReason(info);

            return new PluginCheckUpdateStatus(pluginSrcPath, info, skipReason);
        }

        private static string GetSkipReason(PluginInformation pluginInfo)
        {
            string pluginDestinationFolder = pluginInfo.Folder;
            string pluginSrcPath = pluginInfo.SourcePath;
            string pluginDestPath = pluginInfo.DestinyPath;

            const string not_installed = "not installed";
            const string updated = "updated";

            if (!Directory.Exists(pluginDestinationFolder))
                return not_installed;

            // Only equal UTC write times count as up to date; a source that is older or newer than
            // the installed file returns null and is updated.
            if (File.Exists(pluginDestPath) && File.GetLastWriteTimeUtc(pluginSrcPath).Equals(File.GetLastWriteTimeUtc(pluginDestPath)))
                return updated;

            return null;
        }
    }
}
