using System;
using System.Reflection;
using System.Runtime.InteropServices;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.IO;

namespace IpmCli2.Elrevia
{
    /// <summary>
    /// Stores the plugin information after analyze its assembly file.
    /// </summary>
    internal class PluginInformation
    {
        /// <summary>
        /// Private so that instances only come from Create, which fills every property from the
        /// assembly.
        /// </summary>
        private PluginInformation()
        {
        }

        public PluginName Name { get; private set; }

        /// <summary>
        /// Full path of the source plugin file
        /// </summary>
        public string SourcePath { get; private set; }

        /// <summary>
        /// Path to plugin file in plugins folder
        /// </summary>
        public string DestinyPath { get; private set; }

        /// <summary>
        /// Relative path to plugin file from plugins folder
        /// </summary>
        public string RelativePath { get; private set; }

        /// <summary>
        /// Folder inside IPM where is the plugin
        /// </summary>
        public string Folder { get; private set; }

        public PluginConstraint Constraint { get; private set; }
        
        /// <summary>
        /// Create a <see cref="PluginInformation"/>. Easier to use for strings/paths over this class constructor.
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <returns></returns>
        public static PluginInformation Create(string sourcePath)
        {
            var filename = Path.GetFileNameWithoutExtension(sourcePath);
            AssemblyData data;
            // Loads the assembly into the current domain so its attributes can be read; the file
            // stays loaded for the life of the process.
            data.pluginAssembly = Assembly.LoadFrom(sourcePath);

            // Version comes from the assembly name, not from the plug-in key attribute.
            var assemblyInfo = AssemblyName.GetAssemblyName(sourcePath);
            // Assumes the assembly carries a PlugInKeyAttribute; without one this is null and the
            // next line throws.
            var plugInKeyAttribute = GetAssemblyCustomAttribute<PlugInKeyAttribute>(ref data);
            // Flags are joined with ';', e.g. two flags "a" and "b" become "a;b".
            var flags = string.Join(";", plugInKeyAttribute.Flags);
            // Assumes a PlugInGuidAttribute is present; a missing one throws here.
            var pluginGuid = GetAssemblyCustomAttribute<PlugInGuidAttribute>(ref data).Guid;
            var plugInName = new PluginName(filename, assemblyInfo.Version, pluginGuid);

            // The constraint takes the exact identity read from the file; VersionConstraint is
            // left at its default.
            var plugInConstraint = new PluginConstraint
            {
                PluginId = plugInName.Guid,
                Version = plugInName.Version
            };

            var relativeDestinyPath = Path.Combine(plugInName.Guid.ToString(), plugInName.Version.ToString(), Path.GetFileName(sourcePath));
            // Requires the component manager to be the concrete ComponentManager; another
            // implementation makes this cast throw.
            var pluginsFolder = ((ComponentManager)ElreviaHelper.ComponenteMgr).PlugInsFolder;

            return new PluginInformation
            {
                Name = plugInName,
                RelativePath = relativeDestinyPath,
                SourcePath = sourcePath,
                DestinyPath = Path.Combine(pluginsFolder, relativeDestinyPath),
                Folder = Path.Combine(pluginsFolder, plugInName.Guid.ToString()),
                Constraint = plugInConstraint
            };
        }

        private static T GetAssemblyCustomAttribute<T>(ref AssemblyData data) where T : Attribute
        {
            return data.pluginAssembly.GetCustomAttribute<T>();
        }

        [StructLayout(LayoutKind.Auto)]
        private struct AssemblyData
        {
            public Assembly pluginAssembly;
        }
    }
}
