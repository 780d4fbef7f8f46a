/*
 * Finds a development config file by name near the running assembly and reads its first line as
 * the setting; ExistsConfig uses the same search, so it reports true exactly when ReadConfig would
 * find a file.
 */
namespace Utility
{
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using NetExtensions;

    /// <summary>
    /// Provides methods for reading development configuration.
    /// </summary>
    public static class DevSetup
    {
        public static string ReadConfig(string configName)
        {
            var configPath = GetConfigFilePath(configName);
            if (configPath == null)
            {
                return null;
            }

            var firstLine = File.ReadLines(configPath).FirstOrDefault();
            // An empty file or a blank first line yields null; otherwise the line is returned
            // trimmed.
            return string.IsNullOrWhiteSpace(firstLine) ? null : firstLine.Trim();
        }

        public static bool ExistsConfig(string configName)
            => GetConfigFilePath(configName) != null;

        private static string GetConfigFilePath(string configName)
        {
            Contracts.RequireArgNotNull(configName, nameof(configName));

            var assemblyPath = Assembly.GetExecutingAssembly().Location;
            var assemblyDir = Path.GetDirectoryName(assemblyPath);
            var fileName = $"{configName}.conf";

            // Candidates are tried in order: a Config folder four levels up, then the assembly
            // folder itself; for assembly folder a/b/c/d/e and name db, a/Config/db.conf wins over
            // a/b/c/d/e/db.conf.
            return new[] { Path.Combine("..", "..", "..", "..", "Config"), "." }
                .Select(p => Path.Combine(assemblyDir, p, fileName))
                .Select(Path.GetFullPath)
                .Where(File.Exists)
                .FirstOrDefault();
        }
    }
}
