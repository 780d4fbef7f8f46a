using System;

namespace IpmCli2.Elrevia
{
    /// <summary>
    /// Stores the plugin name information, thats guid and version.
    /// </summary>
    internal class PluginName
    {
        /// <summary>
        /// Title is the file name without extension, not the assembly's own name.
        /// </summary>
        public PluginName(string title, Version version, Guid guid)
        {
            Title = title;
            Guid = guid;
            Version = version;
        }

        public string Title { get; private set; }

        public Guid Guid { get; private set; }

        public Version Version { get; private set; }
    }
}
