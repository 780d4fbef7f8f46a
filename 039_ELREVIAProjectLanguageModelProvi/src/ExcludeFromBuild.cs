/*
 * Caches which objects in each project are excluded from build, keyed by project handle and then
 * object GUID. ExcludeFromBuildCacheObjectOnly is used through its one static instance, which
 * wraps an ExcludedFromBuildDictionaryIntern. Its update methods ask the object manager, through
 * APEnvironment, for each object's build property and add or remove the GUID. A whole-project
 * update drops the project's entry and then re-reads every object. The per-object update reports
 * whether the cached flag changed. Lookups return false for projects that were never filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.Core.TargetSettings;

using PELTELOR.ElreVia.Utilities;


namespace ELREVIA.ProjectLanguageModelProvider
{
    /// <summary>
    /// A project with no entry, or a GUID missing from its set, counts as not excluded.
    /// </summary>
    internal class ExcludedFromBuildDictionaryIntern
    {
        #region methods

        public void Clear()
        {
            _dict.Clear();
        }

        public bool Contains(int projectHandle, Guid objectGuid)
        {
            LHashSet<Guid> set;
            return _dict.TryGetValue(projectHandle, out set) && set.Contains(objectGuid);
        }

        /// <summary>
        /// Removing an unknown project is a no-op.
        /// </summary>
        public void RemoveProject(int projectHandle)
        {
            if (_dict.ContainsKey(projectHandle))
            {
                _dict.Remove(projectHandle);
            }
        }

        public void Add(int projectHandle, Guid objectGuid)
        {
            LHashSet<Guid> set;

            if (!_dict.TryGetValue(projectHandle, out set))
            {
                set = new LHashSet<Guid>();
            }

            // This store is needed for a freshly created set; for an existing set it writes back
            // the same reference.
            _dict[projectHandle] = set;
            set.Add(objectGuid);
        }

        public void Remove(int projectHandle, Guid objectGuid)
        {
            LHashSet<Guid> set;

            if (!_dict.TryGetValue(projectHandle, out set))
            {
                return;
            }

            // An emptied set stays in the dictionary, but lookups still return false for it.
            set.Remove(objectGuid);
        }

        public bool GetExcludeFromBuild(int projectHandle,Guid objectGuid)
        {
            LHashSet<Guid> set;

            if (!_dict.TryGetValue(projectHandle, out set))
            {
                return false;
            }

            return set.Contains(objectGuid);
        }

        #endregion

        #region fields

        private LDictionary<int, LHashSet<Guid>> _dict = new LDictionary<int, LHashSet<Guid>>();

        #endregion
    }

    internal class ExcludeFromBuildCacheObjectOnly
    {
        #region constructors

        /// <summary>
        /// Private, so Singleton is the only instance this class creates.
        /// </summary>
        private ExcludeFromBuildCacheObjectOnly()
        {
        }
        
        #endregion

        #region methods

        internal void ClearCache()
        {
            _cache.Clear();
        }

        internal void RemoveProject(int nProjectHandle)
        {
            _cache.RemoveProject(nProjectHandle);
        }

        internal void UpdateExcludeFromBuildInformation(int projectHandle)
        {
            // first remove everything
            RemoveProject(projectHandle);

            // read out objects
            var objectGuids = APEnvironment.ObjectMgr.GetAllObjects(projectHandle);

            // read bits in
            foreach (Guid objectGuid in objectGuids)
            {
                // The change flag returned per object is not needed during a full rebuild, so it
                // is ignored.
                UpdateExcludeFromBuildInformation(projectHandle, objectGuid);
            }
        }

        /// <summary>
        /// Returns true only when the cached flag flips. For example, a cached object whose local
        /// flag is now false is removed and returns true. An object that no longer exists is
        /// removed but returns false, even if it had been cached.
        /// </summary>
        internal bool UpdateExcludeFromBuildInformation(int projectHandle, Guid objectGuid)
        {
            if (!APEnvironment.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                _cache.Remove(projectHandle, objectGuid);
                return false;
            }

            var metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            IBuildProperty prop = metaObj.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
            
            bool newValue;
            // Prefers the object's local flag from IBuildProperty3, falls back to ExcludeFromBuild
            // on older property versions, and treats a missing property as not excluded.
            if (prop is IBuildProperty3)
            {
                newValue = ((IBuildProperty3)prop).ExcludeFromBuildLocal;

            }
            else if (prop != null)
            {
                newValue = prop.ExcludeFromBuild;
            }
            else
            {
                newValue = false;
            }

            // Read before the cache is changed so the return value can compare old and new.
            bool oldValue = _cache.Contains(projectHandle, objectGuid);

            if (newValue)
            {
                _cache.Add(projectHandle, objectGuid);
            }
            else
            {
                _cache.Remove(projectHandle, objectGuid);
            }

            return newValue != oldValue;
        }

        #endregion

        #region fields

        private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
        /// <summary>
        /// Internal so other code can query _cache directly without going through the update
        /// methods.
        /// </summary>
        internal ExcludedFromBuildDictionaryIntern _cache = new ExcludedFromBuildDictionaryIntern();

        #endregion
        
        #region properties

        /// <summary>
        /// Built once when the type is initialised, so every caller shares one cache.
        /// </summary>
        internal static ExcludeFromBuildCacheObjectOnly Singleton { get; } = new ExcludeFromBuildCacheObjectOnly();

        #endregion
    }
}
