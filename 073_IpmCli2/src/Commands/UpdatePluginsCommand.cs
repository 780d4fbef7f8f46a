/*
 * Copies plugins that need updating from their source paths to their destination paths, replacing
 * the destination's satellite resource assemblies, then sets the named profile to constraints for
 * exactly the copied plugins. Paths come from PluginHelper.GetPluginsFromOptions and
 * classification from PluginHelper.CheckPluginsToUpdate. When at least one plugin is copied, the
 * plugin cache file is deleted.
 */
using PELTELOR.ElreVia.Core.Components;
using IpmCli2.Elrevia;
using IpmCli2.Commands.Helpers;
using IpmCli2.Commands.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using IO = System.IO;

namespace IpmCli2.Commands
{
    [CommandNames("updateplugins")]
    public class UpdatePluginsCommand : ICommand
    {
        private class Options
        {
            public string ProfileName { get; set; }

            public string[] PluginsPath { get; set; }
        }


        public int Execute(CommandLine commandLine)
        {
            var options = CommandFactory.ProcessCommandOptions(commandLine, ProcessCommandOptions);
            var profile = IpmCli2.Elrevia.ElreviaHelper.ComponenteMgr.ProfileList.GetProfile(options.ProfileName);

            // The returned constraints cover only plugins copied in this run, and SetProfile
            // receives them together with the profile name.
            var constraints = UpdatePlugins(options.PluginsPath);

            IpmCli2.Elrevia.ElreviaHelper.SetProfile(options.ProfileName, constraints);

            Console.Out.WriteLine();
            Console.Out.WriteLine("Update plug-ins command done.");
            return ExitCode.Success;
        }

        static IEnumerable<PluginConstraint> UpdatePlugins(IEnumerable<string> pluginsSrcPaths)
        {
            Console.Out.WriteLine();
            Console.Out.WriteLine("Updating plug-ins:");

            var result = PluginHelper.CheckPluginsToUpdate(pluginsSrcPaths);

            var pluginsToUpdate = result.PluginsToUpdate;

            int totalToUpdate = pluginsToUpdate.Count;
            int updatedCount = 0;

            foreach (var pluginInfo in pluginsToUpdate)
            {
                // The counter is incremented before printing, so the lines read 1/3, 2/3, 3/3.
                Console.Out.WriteLine("Updating {0}/{1}: {2}", ++updatedCount, totalToUpdate, pluginInfo.RelativePath);
                CopyPluginToDestiny(pluginInfo.SourcePath, pluginInfo.DestinyPath);
            }

            if (totalToUpdate > 0)
            {
                // Delete 3S PlugInCache.seg, so the IDE can create a new and consistent one.
                File.Delete(ComponentManager.CalculatePlugInCacheFile(ElreviaHelper.RootFolder, false));
            }

            // Success is the number of plugins selected for update; a copy that throws ends the
            // command before this line.
            Console.Out.WriteLine("Success={0}, Skipped={1}, Fails={2}", totalToUpdate, result.SkippedCount, result.FailureCount);
            Console.Out.WriteLine();

            return pluginsToUpdate.Select(p => p.Constraint).ToArray();
        }

        private static Options ProcessCommandOptions(CommandOptions commandOptions)
        {
            var currentOptions = new Options();

            currentOptions.ProfileName = commandOptions.RetrieveOption("profile", "p");

            // ToArray forces the path list now, so any deferred directory search runs during
            // option parsing.
            currentOptions.PluginsPath = PluginHelper.GetPluginsFromOptions(commandOptions).ToArray();

            return currentOptions;
        }

        internal static void CopyPluginToDestiny(string srcPath, string dstPath)
        {
            var srcPluginFolder = Path.GetDirectoryName(srcPath);

            var dstPluginFolder = Path.GetDirectoryName(dstPath);
            CopyFile(dstPluginFolder, srcPath, dstPath);

            // Remove old language satellite assemblies.
            var existSatellites = Directory.GetFiles(dstPluginFolder, "*.resources.dll", SearchOption.AllDirectories);

            // Every resources dll anywhere under the destination folder is deleted, even when the
            // source has none to replace it.
            foreach (var satellitePath in existSatellites)
                File.Delete(satellitePath);

            // Copy new language satellite assemblies.
            var srcSatellites = Directory.GetFiles(srcPluginFolder, "*.resources.dll", SearchOption.AllDirectories);

            // For src/de/Foo.resources.dll this yields the file name Foo.resources.dll and the
            // folder name de, so the rebuilt path equals the original. A deeper
            // src/x/de/Foo.resources.dll becomes src/de/Foo.resources.dll and is skipped if that
            // file is absent.
            var structSatellites = from satellitePath in srcSatellites
                                   select new { satellitePath, baseName = Path.GetFileNameWithoutExtension(satellitePath) + ".dll"
                                         } into e
                                   select new { e, dirPath = Path.GetDirectoryName(e.satellitePath) } into e
                                   select new { e, dirName = Path.GetFileName(e.dirPath) };

            var fullPaths = from e in structSatellites
                            select Path.Combine(srcPluginFolder, e.dirName, e.e.e.baseName);

            foreach (var satelliteSrcPath in fullPaths)
            {
                if (!File.Exists(satelliteSrcPath))
                    continue;

                var culture = Path.GetFileName(Path.GetDirectoryName(satelliteSrcPath));
                // The culture folder name is kept, giving dst/de/Foo.resources.dll.
                var satelliteDstPath = Path.Combine(dstPluginFolder, culture, Path.GetFileName(satelliteSrcPath));
                CopyFile(dstPluginFolder, satelliteSrcPath, satelliteDstPath);
            }
        }

        internal static void CopyFile(string baseFolder, string srcPath, string dstPath)
        {
            EnsureDirectoryExists(Path.GetDirectoryName(dstPath));
            // Existing destination files are overwritten.
            File.Copy(srcPath, dstPath, true);
            // Prints dstPath relative to baseFolder, assuming dstPath starts with baseFolder plus
            // one separator: with base C:/P and destination C:/P/de/F.dll it prints de/F.dll.
            Console.Out.WriteLine("    " + dstPath.Substring(baseFolder.Length + 1));
        }

        internal static void EnsureDirectoryExists(string path)
        {
            // CreateDirectory also creates any missing parent folders.
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }
    }
}
