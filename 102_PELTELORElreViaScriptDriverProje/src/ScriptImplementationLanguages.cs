/*
 * Exposes the implementation-language GUIDs to scripts, and caches the implementation object
 * factory for each language GUID so that each factory is created once and then reused.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

using static PELTELOR.ElreVia.ScriptDriverProjects.ScriptDriverProjects;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    public class ScriptImplementationLanguages : IScriptImplementationLanguages
    {
        /// <summary>
        /// Shared instance for internal use; other instances made through the public constructor
        /// share the same static GUIDs and cache.
        /// </summary>
        internal static readonly ScriptImplementationLanguages Instance = new ScriptImplementationLanguages();

        public ScriptImplementationLanguages()
        {
            
        }

        /// <summary>
        /// GUID_ST and GUID_CFC are internal so that other classes can use them; GUID_ST also
        /// serves as the default language.
        /// </summary>
        internal static readonly Guid GUID_ST = new Guid("cc393387-a21c-4f68-a3e3-84c36951965d");
        internal static readonly Guid GUID_CFC = new Guid("a4e3bc72-255d-4cf1-93a5-3d12da67b2e1");
        private static readonly Guid GUID_Page_CFC = new Guid("13c55f2e-a820-4b3a-8a86-f42bd395d87f");
        private static readonly Guid GUID_FBD = new Guid("c2e2244b-c806-41b4-8ad3-7a0e25ce1393");
        private static readonly Guid GUID_IL = new Guid("7ced0289-1a1e-4049-afc8-6b798c73f499");
        private static readonly Guid GUID_SFC = new Guid("ba020298-5c00-4558-8da5-551cff5b4aa9");
        private static readonly Guid GUID_LD = new Guid("29148beb-8dd2-4bb8-8b77-ab9fe196c1ba");
        private static readonly Guid GUID_UML_SC = new Guid("124cd23d-bd6e-4083-8a80-503c3e5fb67d");

        public Guid cfc => GUID_CFC;

        public Guid fbd => GUID_FBD;

        public Guid instruction_list => GUID_IL;

        public Guid ladder => GUID_LD;

        public Guid page_oriented_cfc => GUID_Page_CFC;

        public Guid sfc => GUID_SFC;

        public Guid st => GUID_ST;

        public Guid uml_statechart => GUID_UML_SC;

        /// <summary>
        /// Holds factories by language GUID; a lookup that finds no factory is never stored.
        /// </summary>
        private static readonly Dictionary<Guid, IImplementationObjectFactory> _implementationFactoryCache = new Dictionary<Guid, IImplementationObjectFactory>();

        internal static IImplementationObjectFactory GetImplementationObjectFactoryCached(Guid factoryGuid)
        {
            // Guid.Empty is treated as ST, so both share the ST cache entry.
            if (factoryGuid == Guid.Empty)
            {
                factoryGuid = GUID_ST;
            }
            if (_implementationFactoryCache.TryGetValue(factoryGuid, out IImplementationObjectFactory factory))
            {
                return factory;
            }
            factory = APEnvironment.CreateImplementationObjectFactory(factoryGuid);
            // A GUID with no factory throws KeyNotFoundException carrying the GUID text and caches
            // nothing, so a later call tries to create the factory again.
            if (factory == null)
            {
                throw new System.Collections.Generic.KeyNotFoundException(factoryGuid.ToString());
            }
            _implementationFactoryCache[factoryGuid] = factory;
            return factory;
        }
    }
}
