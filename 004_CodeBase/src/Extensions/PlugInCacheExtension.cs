namespace CodeBase.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// Defines the <see cref="PlugInCacheExtension" /> class used
    /// to simplify objects retrieving from <see cref="PlugInCache"/>.
    /// </summary>
    public static class PlugInCacheExtension
    {
        /// <summary>
        /// Retrieve instances for a given type name from a plug-in cache.
        /// </summary>
        /// <typeparam name="T">Generic type.</typeparam>
        /// <param name="pluginCache">An instance of <see cref="PlugInCache"/>.</param>
        /// <returns>List of the desired object.</returns>
        public static IEnumerable<T> CreateInstances<T>(this PlugInCache pluginCache) where T : class
        {
            // Only the newest version of each type registered under T's full name is listed.
            return pluginCache
                            .GetTypesFast(typeof(T).FullName, new NewestVersionConstraint())
                            .Select((Guid guid) => new { guid, instance = ComponentManager.Singleton.CreateInstance<T>(guid) })
                            .Select(c => c.instance);
        }
    }
}
