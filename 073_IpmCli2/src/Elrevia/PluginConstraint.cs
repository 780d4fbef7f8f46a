/*
 * Defines data shapes for plugin version restrictions and named profiles, plus fixed GUID
 * constants for core objects and device description converter factories. A PluginConstraint pairs
 * a plugin GUID with a version and a rule for comparing against that version, and a ProfileInfo
 * groups several such constraints under one name.
 */
using PELTELOR.ElreVia.Core.Components;
using System;

namespace IpmCli2.Elrevia
{
    /// <summary>
    /// Plain settable data: nothing here checks that Version is non-null or that the rule fits the
    /// version.
    /// </summary>
    public class PluginConstraint
    {
        /// <summary>
        /// ID do plugin para restrição. Ex: 0012BC38-FEFF-4ABE-83BF-4A6758938FB3
        /// </summary>
        /// <seealso cref="PlugInGuidAttribute"/>
        public Guid PluginId { get; set; }

        /// <summary>
        /// Versão do plugin para restrição. Ex: 3.5.14.30
        /// </summary>
        /// <seealso cref="PlugInKeyAttribute"/>
        public Version Version { get; set; }

        /// <summary>
        /// Restrição que será aplicada sobre a versão do plugin. Ex: VersionConstraint.Equal ou VersionConstraint.Min
        /// </summary>
        public VersionConstraint VersionConstraint { get; set; }
    }

    public class ProfileInfo
    {
        public string Name { get; set; }

        /// <summary>
        /// No check is made here for null, empty or duplicate entries.
        /// </summary>
        public PluginConstraint[] PluginsConstraints { get; set; }
    }

    /// <summary>
    /// Each GUID is parsed once, on first use of its class, so a malformed literal fails at type
    /// initialization.
    /// </summary>
    internal static class Guids
    {
        public static class Objects
        {
            public static readonly Guid XmlArchiveWriter = new Guid("{faf50513-65d5-400a-9c60-0f93d2fe68a2}");
            public static readonly Guid XmlArchiveReader = new Guid("{0062bbb3-1cc2-4e64-b515-cab76c9f7ebb}");
            public static readonly Guid EngineFrame = new Guid("{F9E83065-701C-4cb4-90D4-DDC4C1FB8EB6}");
        }

        public static class DevDescConvertFactories
        {
            public static readonly Guid NativeDeviceDescriptionConverterFactory = new Guid("{d0f8e825-cb17-4699-ac62-b6878fc5b404}");
            public static readonly Guid EdsDeviceDescriptionConverterFactory = new Guid("{1ce4a9c1-37d3-496c-9e80-cd99ad3807ee}");
            public static readonly Guid EthercatDeviceDescriptionConverterFactory = new Guid("{3992c588-7bdb-4a7c-908d-f444808d8cd2}");
            public static readonly Guid GsdDeviceDescriptionConverterFactory = new Guid("{bc118cc4-7273-4ba0-ad4c-07eb2b94f315}");
            public static readonly Guid GsdmlDeviceDescriptionConverterFactory = new Guid("{6066aef4-f19a-41ac-a249-721bdae32d40}");
        }
    }
}
