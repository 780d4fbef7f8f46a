using CefSharp;
using PELTELOR.ElreVia.Core.Components;
using System;
using System.IO;

namespace PELTELOR.ElreVia.WebBrowserIntegration
{
    /// <summary>
    /// Finds the browser engine: its assembly and the files that it starts from its folder.
    /// </summary>
    static class CefAssemblyLoader
    {
        /// <summary>
        /// True when the engine's assembly can be loaded.
        /// </summary>
        internal static bool CefSharpLoadedSuccessfully
        {
            get
            {
                try
                {
                    return typeof(Cef).Assembly != null;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The path of a file in the engine's folder, the folder of the engine's assembly.
        /// </summary>
        internal static string CombinePath(string stFileName)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(Cef).Assembly.Location) ?? ComponentManager.Singleton.CommonFolder, stFileName);
        }
    }
}
