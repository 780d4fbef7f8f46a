/*
 * Wraps the project archive categories reported by APEnvironment as script-facing objects, each
 * keyed by the GUID from its TypeGuidAttribute, and exposes them as a read-only list. Every
 * instance reads the same static, lazily built caches: the full list, the default-selected subset,
 * and lookups by GUID and by name. The lookups and the subset are derived from the full list, so
 * the raw categories are fetched once, on first use. CreateArchiveItems turns a script's category
 * selection into archive items for one project handle, and the named properties resolve fixed
 * GUIDs through the GUID indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.ScriptEngine.Exceptions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ProjectArchive;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    public class ScriptProjectArchiveCategories : IScriptProjectArchiveCategories, IList<IScriptProjectArchiveCategory>
    {
        /// <summary>
        /// Shared instance, created with the parameterless constructor on first read; it holds no
        /// state of its own.
        /// </summary>
        internal static ScriptProjectArchiveCategories Instance
        {
            get
            {
                return S_INSTANCE.Value;
            }
        }

        internal static readonly Lazy<ScriptProjectArchiveCategories> S_INSTANCE = new Lazy<ScriptProjectArchiveCategories>();

        /// <summary>
        /// Runs once, through _categories, and pairs each raw category with its type GUID so the
        /// GUID indexer and the named properties can find it.
        /// </summary>
        private static List<IScriptProjectArchiveCategory> CreateCategories()
        {
            return APEnvironment.CreateProjectArchiveCategories()
                                                                .Select(pac => new ScriptProjectArchiveCategory(pac, TypeGuidAttribute.FromObject(pac).Guid))
                                                                .OfType<IScriptProjectArchiveCategory>()
                                                                .ToList();
        }

        /// <summary>
        /// Keeps the order of the full list, so default items come out in the same category order
        /// as a selection of all.
        /// </summary>
        private static List<IScriptProjectArchiveCategory> CreateDefaultCategories()
        {
            return _categories.Value.Where(x => x.selected_by_default).ToList();
        }

        /// <summary>
        /// ToDictionary throws if two categories share a GUID. Lazy caches that exception, so each
        /// later GUID lookup fails the same way, and the indexer reports it as an unavailable
        /// target.
        /// </summary>
        private static Dictionary<Guid, IScriptProjectArchiveCategory> CreateByGuidDictionary()
        {
            return _categories.Value.ToDictionary(x => x.guid);
        }

        /// <summary>
        /// Keys are compared with the default case-sensitive string comparer, so "Devices" and
        /// "devices" are different names; duplicate names fail the same way as duplicate GUIDs.
        /// </summary>
        private static Dictionary<string, IScriptProjectArchiveCategory> CreateByNameDictionary()
        {
            return _categories.Value.ToDictionary(x => x.name);
        }

        private static readonly Lazy<List<IScriptProjectArchiveCategory>> _categories = new Lazy<List<IScriptProjectArchiveCategory>>(CreateCategories);
        private static readonly Lazy<List<IScriptProjectArchiveCategory>> _default = new Lazy<List<IScriptProjectArchiveCategory>>(CreateDefaultCategories);
        private static readonly Lazy<Dictionary<Guid, IScriptProjectArchiveCategory>> _byGuid = new Lazy<Dictionary<Guid, IScriptProjectArchiveCategory>>(CreateByGuidDictionary);
        private static readonly Lazy<Dictionary<string, IScriptProjectArchiveCategory>> _byName = new Lazy<Dictionary<string, IScriptProjectArchiveCategory>>(CreateByNameDictionary);

        internal static List<IScriptProjectArchiveCategory> Default
        {
            get
            {
                return _default.Value;
            }
        }

        /// <summary>
        /// Sentinel recognised by reference in CreateArchiveItems. Only this exact array, handed
        /// out by none, means nothing selected.
        /// </summary>
        private static readonly IScriptProjectArchiveCategory[] s_none = new IScriptProjectArchiveCategory[] { };

        /// <summary>
        /// An iterator, so no category is read until the result is enumerated. A null selection
        /// yields nothing, the none sentinel yields nothing, and any other empty collection falls
        /// back to the defaults. For example, passing none gives zero items, while passing a new
        /// empty list gives the items of every default category. Each entry must be a
        /// ScriptProjectArchiveCategory, or the Cast throws InvalidCastException during
        /// enumeration.
        /// </summary>
        internal static IEnumerable<IProjectArchiveItem> CreateArchiveItems(int nProjectHandle, IEnumerable<IScriptProjectArchiveCategory> categories)
        {
            if (categories != null)
            {
                if (categories == s_none)
                {
                    yield break;
                }
                else if (categories.Any() == false)
                {
                    categories = _default.Value;
                }
                foreach (ScriptProjectArchiveCategory category in categories.Cast<ScriptProjectArchiveCategory>())
                {
                    foreach (String id in category.RawCategory.GetArchiveItemIds(nProjectHandle))
                    {
                        // Each raw category reports its item ids for the given project, and each
                        // id becomes one archive item bound to that category.
                        IProjectArchiveItem i = new ProjectArchiveItem(category.RawCategory, id);
                        yield return i;
                    }
                }
            }
        }

        public IScriptProjectArchiveCategory this[Guid guid]
        {
            get
            {
                // The catch also takes failures from building the GUID dictionary, not just a
                // missing key, and turns them into a scripting error with TargetNotAvailable.
                try
                {
                    return _byGuid.Value[guid];
                }
                catch (Exception e)
                {
                    ScriptingException.ThrowException(String.Format(Resource1.ProjectArchiveCategoryWithGuidNotAvailableError, guid), e, ScriptingErrorCode.TargetNotAvailable);
                    // Rethrows the original exception if ThrowException returns.
                    throw;
                }
            }
        }

        public IScriptProjectArchiveCategory this[string name]
        {
            get
            {
                // A null name makes the dictionary throw ArgumentNullException, which the catch
                // turns into the same not-available error.
                try
                {
                    return _byName.Value[name];
                }
                catch (Exception e)
                {
                    ScriptingException.ThrowException(String.Format(Resource1.ProjectArchiveCategoryWithNameNotAvailableError, name), e, ScriptingErrorCode.TargetNotAvailable);
                    throw;
                }
            }
        }

        /// <summary>
        /// All mutating members throw, because the contents come only from APEnvironment.
        /// </summary>
        public void Add(IScriptProjectArchiveCategory item)
        {
            throw new NotSupportedException("Read-Only Collection");
        }

        public void Clear()
        {
            throw new NotSupportedException("Read-Only Collection");
        }

        public bool Contains(IScriptProjectArchiveCategory item)
        {
            return (IndexOf(item) >= 0);
        }

        public void CopyTo(IScriptProjectArchiveCategory[] array, int arrayIndex)
        {
            // Example: with 4 categories, arrayIndex 2 and an array of length 5, 2 + 4 = 6 > 5, so
            // this throws before any element is written.
            if ((arrayIndex + Count) > array.Length)
            {
                throw new ArgumentException("arrayIndex");
            }

            foreach (IScriptProjectArchiveCategory c in _categories.Value)
            {
                array[arrayIndex] = c;
                ++arrayIndex;
            }
        }

        public int Count
        {
            get
            {
                return _categories.Value.Count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        public bool Remove(IScriptProjectArchiveCategory item)
        {
            throw new NotSupportedException("Read-Only Collection");
        }

        public System.Collections.Generic.IEnumerator<IScriptProjectArchiveCategory> GetEnumerator()
        {
            return _categories.Value.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _categories.Value.GetEnumerator();
        }

        /// <summary>
        /// ScriptProjectArchiveCategory does not override Equals, so only the cached wrapper
        /// objects themselves are found. An item of another type becomes null through the as cast
        /// and gives -1. Contains depends on this.
        /// </summary>
        public int IndexOf(IScriptProjectArchiveCategory item)
        {
            return _categories.Value.IndexOf(item as ScriptProjectArchiveCategory);
        }

        public void Insert(int index, IScriptProjectArchiveCategory item)
        {
            throw new NotSupportedException("Read-Only Collection");
        }

        public void RemoveAt(int index)
        {
            throw new NotSupportedException("Read-Only Collection");
        }

        public IScriptProjectArchiveCategory this[int index]
        {
            get
            {
                return _categories.Value[index];
            }
            // The setter is required by IList but always throws.
            set
            {
                throw new NotSupportedException("Read-Only Collection");
            }
        }

        /// <summary>
        /// Each call hands out a copy of the shared default list, so a script changing it does not
        /// alter the default for later archive calls.
        /// </summary>
        public IList<IScriptProjectArchiveCategory> @default
        {
            get { return new List<IScriptProjectArchiveCategory>(_default.Value); }
        }

        /// <summary>
        /// Returns the sentinel itself rather than a new empty array, so CreateArchiveItems can
        /// tell an explicit none apart from an empty selection. Being an array, it rejects Add and
        /// Remove with NotSupportedException.
        /// </summary>
        public IList<IScriptProjectArchiveCategory> none
        {
            get { return s_none; }
        }

        /// <summary>
        /// Returns this wrapper, whose enumeration covers every cached category, so passing all to
        /// CreateArchiveItems visits each category in list order.
        /// </summary>
        public IList<IScriptProjectArchiveCategory> all
        {
            get { return this; }
        }

        /// <summary>
        /// Keys into the GUID lookup used by the named properties below. If no loaded category
        /// carries one of these GUIDs, reading the matching property raises the TargetNotAvailable
        /// scripting error.
        /// </summary>
        private static readonly Guid _compileInfo = new Guid("{B0B53F83-AF78-49aa-8133-0063F476BD7C}");
        private static readonly Guid _libraries = new Guid("{E179EBB1-79B1-40b1-8583-9F7105500317}");
        private static readonly Guid _devices = new Guid("{0C63867F-2B92-4c54-9F06-A94C6A675069}");
        private static readonly Guid _options = new Guid("{9A035D59-E636-4a81-AF5D-B193334740A9}");
        private static readonly Guid _fdt = new Guid("{1B515979-B1F3-4fd2-AECB-4A48C67DEA6F}");
        private static readonly Guid _images = new Guid("{E6139DF3-05EF-461d-9AD9-7CFDAC73F1B2}");
        private static readonly Guid _bootproject = new Guid("{BC06F52F-4558-4bab-8387-553A311C9CE9}");
        private static readonly Guid _libraryprofile = new Guid("{AC6D1E35-07F7-433f-83E9-CC687D41A74D}");
        private static readonly Guid _visualstyles = new Guid("{594BD7CF-AEC4-4635-8CAB-D5EA34891332}");
        private static readonly Guid _visuextensions = new Guid("{A232FB49-D4E0-4e3a-B21B-08A5526A6688}");
        private static readonly Guid _visualprofile = new Guid("{56038349-74C1-4c08-A43A-78A2533B3E5E}");

        public IScriptProjectArchiveCategory compileinfo
        {
            get { return this[_compileInfo]; }
        }

        public IScriptProjectArchiveCategory libraries
        {
            get { return this[_libraries]; }
        }

        public IScriptProjectArchiveCategory devices
        {
            get { return this[_devices]; }
        }

        public IScriptProjectArchiveCategory options
        {
            get { return this[_options]; }
        }

        public IScriptProjectArchiveCategory fdt
        {
            get { return this[_fdt]; }
        }

        public IScriptProjectArchiveCategory images
        {
            get { return this[_images]; }
        }

        public IScriptProjectArchiveCategory bootproject
        {
            get { return this[_bootproject]; }
        }

        public IScriptProjectArchiveCategory libraryprofile
        {
            get { return this[_libraryprofile]; }
        }

        public IScriptProjectArchiveCategory visualstyles
        {
            get { return this[_visualstyles]; }
        }

        public IScriptProjectArchiveCategory visuextensions
        {
            get { return this[_visuextensions]; }
        }

        public IScriptProjectArchiveCategory visualprofile
        {
            get { return this[_visualprofile]; }
        }
    }

    /// <summary>
    /// Script view of one raw category. The GUID is fixed at construction, while name, description
    /// and default selection are read from the raw category on each access.
    /// </summary>
    public class ScriptProjectArchiveCategory : IScriptProjectArchiveCategory
    {
        /// <summary>
        /// Internal so CreateArchiveItems can ask the raw category for item ids and build archive
        /// items from it.
        /// </summary>
        internal readonly IProjectArchiveCategory RawCategory;
        private readonly Guid _guid;

        public ScriptProjectArchiveCategory(IProjectArchiveCategory rawCategory, Guid typeGuid)
        {
            RawCategory = rawCategory;
            _guid = typeGuid;
        }

        public Guid guid
        {
            get
            {
                return _guid;
            }
        }

        public string name
        {
            get
            {
                return RawCategory.Name;
            }
        }

        public string description
        {
            get
            {
                return RawCategory.Description;
            }
        }

        public bool selected_by_default
        {
            get
            {
                return RawCategory.SelectByDefault;
            }
        }
    }
}
