namespace CodeBase.Helper
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Finds where an assembly was loaded from.
    /// </summary>
    public static class AssemblyHelper
    {
        /// <summary>
        /// Gets the full path of the file the assembly was loaded from.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <returns>The file path.</returns>
        public static string GetFilePath(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            return Path.GetFullPath(assembly.Location);
        }

        /// <summary>
        /// Gets the folder that holds the assembly file.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <returns>The folder path.</returns>
        public static string GetDirectoryName(Assembly assembly)
        {
            return Path.GetDirectoryName(GetFilePath(assembly));
        }
    }
}
