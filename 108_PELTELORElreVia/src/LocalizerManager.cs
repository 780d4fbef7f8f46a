/*
 * Keeps one lazily created, process-wide LocalizerManager that caches localizers by GUID.
 * GetLocalizer returns a cached entry when one is present. Otherwise it asks
 * APEnvironment.TryCreateLocalizer and stores whatever comes back, so a repeated request for the
 * same GUID is answered from the cache. Callers such as AbstractAttribute must still handle a null
 * localizer.
 */
using System;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia
{
    namespace SFCObject
    {
        class LocalizerManager
        {
            LocalizerManager() { }
            private static LocalizerManager s_singleton = null;
            public static LocalizerManager Singleton
            {
                get
                {
                    if (s_singleton == null)
                    {
                        s_singleton = new LocalizerManager();
                    }
                    return s_singleton;
                }
            }
            private LDictionary<Guid, ISFCLocalizer> _factories = new LDictionary<Guid, ISFCLocalizer>();

            public ISFCLocalizer GetLocalizer(Guid guidLocalizer)
            {
                ISFCLocalizer result;
                bool bFound = _factories.TryGetValue(guidLocalizer, out result);

                if (!bFound)
                {
                    result = APEnvironment.TryCreateLocalizer(guidLocalizer);
                    _factories[guidLocalizer] = result;
                }

                return result;
            }
        }
    }
}
