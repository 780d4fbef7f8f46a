/*
 * Exposes a project's information object to scripts in three ways: typed properties, a generic
 * key/value dictionary and an ordered list of library categories, all stored on one object in the
 * object manager. Every read fetches the current object through GetReadable. Every write opens a
 * Modifyable, changes the object and commits it, so each setter or list operation is its own
 * change set and no property value is kept in this class. Typed properties go through
 * RawPropertyDictionary. Its Verify checks and converts values per key before they are stored, and
 * its ConvertOutValue turns stored versions into System.Version on the way out. The two category
 * keys are closed to the dictionary: CategoryList keeps the ordered GUID array and, through
 * EnsureParents, the category definitions those GUIDs resolve against.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ProjectInfoObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <remarks>
    /// IMPLEMENTERS NOTE: This class does not implement <see cref="IDisposable"/> because
    /// it really holds no ressources, just a reference to a <see cref="IScriptObject"/> that
    /// does not have to be disposed in any way.
    /// </remarks>
    internal class ScriptProjectInfo : IScriptProjectInfoObject, IScriptProjectInfoMarker
    {
        /// <summary>
        /// The key strings under which each property is stored on the project info object; Verify
        /// switches on these same constants, so renaming one changes both the stored key and the
        /// rule applied to it.
        /// </summary>
        internal const string PROPERTY_TITLE = "Title";
        internal const string PROPERTY_VERSION = "Version";
        internal const string PROPERTY_AUTHOR = "Author";
        internal const string PROPERTY_COMPANY = "Company";
        internal const string PROPERTY_DESCRIPTION = "Description";
        internal const string PROPERTY_DEFAULTNAMESPACE = "DefaultNamespace";
        internal const string PROPERTY_RELEASED = "Released";
        internal const string PROPERTY_ACTIVATEDONGLELICENSING = "ActivateDongleLicensing";
        internal const string PROPERTY_FIRMCODE = "FirmCode";
        internal const string PROPERTY_PRODUCTCODE = "ProductCode";
        internal const string PROPERTY_ACTIVATIONURL = "ActivationUrl";
        internal const string PROPERTY_ACTIVATIONMAIL = "ActivationMail";
        /// <summary>
        /// LibraryCategories holds the category definitions, parents included, and
        /// LibraryCategoryIds the ordered GUIDs that make up the visible category list; Verify
        /// refuses both, so they change only through CategoryList.
        /// </summary>
        internal const string PROPERTY_LIBRARYCATEGORIES = "LibraryCategories";
        internal const string PROPERTY_LIBRARYCATEGORYIDS = "LibraryCategoryIds";

        /// <summary>
        /// Computed once per process; CloneLocalizedNames walks this whole array for each category
        /// it copies, asking for a name in every culture.
        /// </summary>
        private static readonly System.Globalization.CultureInfo[] ALL_CULTURES = System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures);

        /// <summary>
        /// Identifies the stored object by handle and guid; every read and every write looks the
        /// object up again through these two values.
        /// </summary>
        private readonly IScriptObject _baseObject;
        private readonly RawPropertyDictionary _rawDict;
        /// <summary>
        /// Created on first access to categories and reused afterwards; it holds no data of its
        /// own, so reusing it never returns old contents.
        /// </summary>
        private CategoryList _categories;

        /// <summary>
        /// Only wraps the script object; no lookup happens until a property is read or written.
        /// </summary>
        internal ScriptProjectInfo(IScriptObject scriptObject)
        {
            _baseObject = scriptObject;
            _rawDict = new RawPropertyDictionary(this);
        }

        /// <summary>
        /// Fetches the object on each call instead of caching it, so no getter reads from a copy
        /// kept by this class; the cast assumes the object behind the handle is a project info
        /// object.
        /// </summary>
        internal IProjectInfoObject GetReadable()
        {
            return (IProjectInfoObject)
                APEnvironment.ObjectMgr.GetObjectToRead(_baseObject.handle, _baseObject.guid).Object;
        }

        /// <summary>
        /// Each call opens a new modification of the object; the caller must Commit to keep changes
        /// and must dispose it, normally with using, so that an uncommitted change set is
        /// cancelled.
        /// </summary>
        internal Modifyable GetModifyable()
        {
            return new Modifyable(_baseObject);
        }

        /// <summary>
        /// Reads the flag straight from the object rather than through the raw dictionary, so
        /// neither conversion nor verification applies here.
        /// </summary>
        public bool generate_accessors
        {
            get
            {
                return GetReadable().GeneratePropertyAccessorFunctions;
            }
        }

        /// <summary>
        /// Writes the flag through its own Modifyable; Commit then writes the flag once more when
        /// it is true.
        /// </summary>
        public void change_accessor_generation(bool generate_accessors)
        {
            using (var writable = GetModifyable())
            {
                writable.ProjectInfo.GeneratePropertyAccessorFunctions = generate_accessors;
                writable.Commit();
            }
        }

        /// <summary>
        /// A missing key yields an empty string. Setting null removes the key through the
        /// dictionary indexer, after which the getter returns an empty string again.
        /// </summary>
        public string company
        {
            get
            {
                return _rawDict.Get<string>(PROPERTY_COMPANY, "");
            }
            set
            {
                _rawDict[PROPERTY_COMPANY] = value;
            }
        }

        public string title
        {
            get
            {
                return _rawDict.Get<string>(PROPERTY_TITLE, "");
            }
            set
            {
                _rawDict[PROPERTY_TITLE] = value;
            }
        }

        /// <summary>
        /// Returns a System.Version or null, because ConvertOutValue converts the stored IVersion.
        /// The setter accepts whatever ParseVersion handles: a string, a System.Version, an
        /// IVersion or a sequence of two to four integers such as [1, 2, 3].
        /// </summary>
        public object version
        {
            get
            {
                return _rawDict.Get(PROPERTY_VERSION, (Version)null);
            }
            set
            {
                _rawDict[PROPERTY_VERSION] = value;
            }
        }

        /// <summary>
        /// Setting null throws in Verify, since Released refuses null; other values are converted
        /// with Convert.ToBoolean, so 1 becomes true.
        /// </summary>
        public bool released
        {
            get
            {
                return _rawDict.Get<bool>(PROPERTY_RELEASED, false);
            }
            set
            {
                _rawDict[PROPERTY_RELEASED] = value;
            }
        }

        /// <summary>
        /// Returns the same CategoryList instance every time; its contents are read from the object
        /// on each call.
        /// </summary>
        public IList<ILibCategory> categories
        {
            get
            {
                if (_categories == null)
                    _categories = new CategoryList(this);
                return _categories;
            }
        }

        public string default_namespace
        {
            get
            {
                return _rawDict.Get<string>(PROPERTY_DEFAULTNAMESPACE, "");
            }
            set
            {
                _rawDict[PROPERTY_DEFAULTNAMESPACE] = value;
            }
        }

        public string author
        {
            get
            {
                return _rawDict.Get<string>(PROPERTY_AUTHOR, "");
            }
            set
            {
                _rawDict[PROPERTY_AUTHOR] = value;
            }
        }

        public string description
        {
            get
            {
                return _rawDict.Get<string>(PROPERTY_DESCRIPTION, "");
            }
            set
            {
                _rawDict[PROPERTY_DESCRIPTION] = value;
            }
        }

        /// <summary>
        /// Verify refuses any non-null value, true or false alike, unless both firm code and
        /// product code are already stored and non-negative, so the two codes must be set before
        /// this flag.
        /// </summary>
        public bool dongle_licencing_active
        {
            get
            {
                return _rawDict.Get<bool>(PROPERTY_ACTIVATEDONGLELICENSING, false);
            }
            set
            {
                _rawDict[PROPERTY_ACTIVATEDONGLELICENSING] = value;
            }
        }

        /// <summary>
        /// Null means the key is absent. Setting null removes the key, which Verify refuses while
        /// dongle licensing is stored as true; negative values throw ArgumentOutOfRangeException.
        /// </summary>
        public int? dongle_licensing_firm_code
        {
            get
            {
                return _rawDict.Get<int?>(PROPERTY_FIRMCODE, null);
            }
            set
            {
                _rawDict[PROPERTY_FIRMCODE] = value;
            }
        }

        /// <summary>
        /// Same rules as the firm code: not negative, and not removable while licensing is stored
        /// as true.
        /// </summary>
        public int? dongle_licensing_product_code
        {
            get
            {
                return _rawDict.Get<int?>(PROPERTY_PRODUCTCODE, null);
            }
            set
            {
                _rawDict[PROPERTY_PRODUCTCODE] = value;
            }
        }

        /// <summary>
        /// Empty string when absent; like the other string keys, only a string or null is accepted.
        /// </summary>
        public string dongle_licensing_activation_url
        {
            get
            {
                return _rawDict.Get<string>(PROPERTY_ACTIVATIONURL, "");
            }
            set
            {
                _rawDict[PROPERTY_ACTIVATIONURL] = value;
            }
        }

        public string dongle_licensing_activation_mail
        {
            get
            {
                return _rawDict.Get<string>(PROPERTY_ACTIVATIONMAIL, "");
            }
            set
            {
                _rawDict[PROPERTY_ACTIVATIONMAIL] = value;
            }
        }

        /// <summary>
        /// Gives scripts the whole key/value view, including keys that have no typed property;
        /// writes through it pass the same Verify checks as the typed setters.
        /// </summary>
        public IDictionary<string, object> values
        {
            get
            {
                return _rawDict;
            }
        }

        /// <summary>
        /// Always true for this type.
        /// </summary>
        public bool is_project_info
        {
            get
            {
                return true;
            }
        }

        #region Inner Types

        /// <summary>
        /// Holds one open modification of the object. Construction opens it, Commit stores it and
        /// Dispose cancels it if Commit was not reached, so code that returns early or throws
        /// inside a using block leaves the stored object unchanged.
        /// </summary>
        internal class Modifyable : IDisposable
        {
            /// <summary>
            /// Set to null by Commit or Dispose, which turns any later Commit or Dispose into a
            /// no-op.
            /// </summary>
            private IMetaObject _metaObject;
            internal readonly IProjectInfoObject ProjectInfo;

            internal Modifyable(IScriptObject baseObject)
            {
                _metaObject = APEnvironment.ObjectMgr.GetObjectToModify(baseObject.handle, baseObject.guid);
                // The editable project info; changes made to it persist only once Commit runs.
                ProjectInfo = (IProjectInfoObject)_metaObject.Object;
            }

            public void Dispose()
            {
                // After Commit this is null, so disposing a committed instance does nothing.
                if (_metaObject != null)
                {
                    // if this method is called before Commit(), we have to cancel the changeset!
                    APEnvironment.ObjectMgr.SetObject(_metaObject, false, null);
                    _metaObject = null;
                }
            }

            internal void Commit()
            {
                if (_metaObject != null)
                {
                    // The assignment below writes true over true and runs only when the flag is
                    // already set; a false flag is left as it is.
                    if (ProjectInfo.GeneratePropertyAccessorFunctions)
                    {
                        // touch the flag to cause the flag because toggling it wouldn't work on its own.
                        ProjectInfo.GeneratePropertyAccessorFunctions = true;
                    }
                    // Stores the change set; clearing the field afterwards keeps the following
                    // Dispose from cancelling it.
                    APEnvironment.ObjectMgr.SetObject(_metaObject, true, null);
                    _metaObject = null;
                }
            }

            /// <summary>
            /// The raw ordered category GUID array, which may be null when the key was never
            /// written; the setter writes to ProjectInfo directly and so does not pass through
            /// Verify.
            /// </summary>
            internal Guid[] CategoryGuids
            {
                get
                {
                    return (Guid[])ProjectInfo.GetValue(PROPERTY_LIBRARYCATEGORYIDS);
                }
                set
                {
                    ProjectInfo.PutValue(PROPERTY_LIBRARYCATEGORYIDS, value);
                }
            }

            /// <summary>
            /// The raw array of category definitions; it is also written directly, so the
            /// dictionary's refusal of this key does not apply.
            /// </summary>
            internal ILibraryCategory[] KnownCategories
            {
                get
                {
                    return (ILibraryCategory[])ProjectInfo.GetValue(PROPERTY_LIBRARYCATEGORIES);
                }
                set
                {
                    ProjectInfo.PutValue(PROPERTY_LIBRARYCATEGORIES, value);
                }
            }
        }

        /// <summary>
        /// IList view over the category GUID array. It stores nothing itself: reads fetch the
        /// readable object, and each write opens its own Modifyable, so every mutating method is
        /// one committed change.
        /// </summary>
        private class CategoryList : IList<ILibCategory>
        {
            private readonly ScriptProjectInfo _scriptProjectInfo;

            internal CategoryList(ScriptProjectInfo scriptProjectInfo)
            {
                _scriptProjectInfo = scriptProjectInfo;
            }

            /// <summary>
            /// Compares the wrapper's guid with the stored GUIDs without unwrapping it; returns -1
            /// for a missing or empty array.
            /// </summary>
            public int IndexOf(ILibCategory item)
            {
                var guids = GetReadableCategoryGuids();

                if (guids == null || guids.Length == 0)
                    return -1;

                return Array.IndexOf(guids, item.guid);
            }

            private Guid[] GetReadableCategoryGuids()
            {
                // May return null when the key was never written; callers check for that or
                // substitute an empty array.
                return (Guid[])_scriptProjectInfo.GetReadable().GetValue(PROPERTY_LIBRARYCATEGORYIDS);
            }

            /// <summary>
            /// The definitions against which stored GUIDs are resolved into wrappers.
            /// </summary>
            private ILibraryCategory[] GetReadableCategoryList()
            {
                return (ILibraryCategory[])_scriptProjectInfo.GetReadable().GetValue(PROPERTY_LIBRARYCATEGORIES);
            }

            /// <summary>
            /// Places the category at index, moving it if it is already present. Example with [A,
            /// B, C]: inserting A at 2 finds oldIndex 0, removes it to get [B, C], lowers index to
            /// 1 and yields [B, A, C].
            /// </summary>
            public void Insert(int index, ILibCategory item)
            {
                // Unwrapped before the modification opens; cat.Id is the value that gets stored.
                var cat = APEnvironment.ScriptDriverLibManObject.Unwrap(item);

                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    var guids = writable.CategoryGuids;
                    // On an empty or missing array the index is ignored and the list becomes just
                    // this category.
                    if (guids == null || guids.Length == 0)
                    {
                        guids = new[] { cat.Id };
                    }
                    else
                    {
                        var list = new List<Guid>(guids);
                        var oldIndex = list.IndexOf(cat.Id);

                        // Returning here leaves the using block without Commit, so Dispose cancels
                        // the opened change set; inserting C at 2 into [A, B, C] takes this path.
                        if (oldIndex == index)
                        {
                            // Do not apply change to save computation time!
                            return;
                        }
                        else if (oldIndex >= 0)
                        {
                            // The new category is already in our list, so we need to modify the insertion 
                            // index, as we are now about to remove the item, which would make a higher insertion
                            // index than list.Count impossible.
                            list.RemoveAt(oldIndex);

                            // if the item's old position is before our new index, we need do correct the new index
                            // by 1 to be still at the intended position after the removal.
                            if (oldIndex < index)
                                index--;
                        }

                        // List.Insert throws ArgumentOutOfRangeException when index is negative or
                        // beyond the count; the exception passes through Dispose, which cancels
                        // the change.
                        list.Insert(index, cat.Id);

                        guids = list.ToArray();
                    }

                    writable.CategoryGuids = guids;

                    // Runs before Commit, so the new GUID and the definitions needed to resolve it
                    // are stored in the same change set.
                    EnsureParents(item, cat, writable);

                    writable.Commit();
                }
            }

            /// <summary>
            /// Copies, for each culture in ALL_CULTURES, the name the category returns into a
            /// Hashtable keyed by CultureInfo; cultures whose lookup returns null are left out.
            /// </summary>
            private static Hashtable CloneLocalizedNames(ILibraryCategory rawCat)
            {
                var ht = new Hashtable();

                foreach (var ci in ALL_CULTURES)
                {
                    var v = rawCat.GetLocalizedName(ci, false);
                    if (v != null)
                    {
                        ht.Add(ci, v);
                    }
                }

                return ht;
            }

            /// <summary>
            /// Adds the category and, walking upward, its missing parents to KnownCategories so
            /// that the indexer and CreateLibList can resolve each stored GUID later. The walk
            /// follows the wrapper's parent chain. It stops at the first added entry whose parent
            /// id is already in the list, or at a category that has no parent.
            /// </summary>
            public void EnsureParents(ILibCategory item, ILibraryCategory rawCat, Modifyable modifyable)
            {
                var knownCategories = modifyable.KnownCategories;

                // Simple optimization, if it's already known, there is nothing to do.
                if (knownCategories != null && knownCategories.Any((cat) => (cat.Id == rawCat.Id)))
                    return;

                var list = new List<ILibraryCategory>();

                if (knownCategories != null && knownCategories.Length > 0)
                {
                    list = new List<ILibraryCategory>(knownCategories);
                }

                // Example: KnownCategories holds Root, and Leaf has parent Mid whose parent is
                // Root. Leaf is added because Mid is absent, the walk moves to Mid, Mid is added,
                // Root is found, and the result is [Root, Leaf, Mid].
                var parent = item;
                var rawParent = rawCat;
                while (true)
                {
                    // Builds a new definition for this project from the library category's id,
                    // parent id, names and version, rather than storing the library object itself.
                    var pic = APEnvironment.ProjectInfoServices.CreateLibraryCategory(
                        rawParent.Id,
                        rawParent.ParentCategoryId,
                        rawParent.DefaultName,
                        CloneLocalizedNames(rawParent),
                        rawParent.Version.ToVersion());

                    list.Add(pic);

                    // Tests the parent id of the entry just added; a category whose parent is
                    // already known ends the walk without reading the parent chain further.
                    if (list.Any((cat) => (cat.Id == pic.ParentCategoryId)))
                        break;

                    parent = parent.parent;
                    if (parent == null)
                        break;
                    // The raw category for the next step comes from the wrapper's parent, so the
                    // chain walked is the wrapper's, while the stop test uses the raw
                    // ParentCategoryId.
                    rawParent = APEnvironment.ScriptDriverLibManObject.Unwrap(parent);
                }

                // The list is copied into an array from ProjectInfoServices, sized to the list,
                // and stored as the new KnownCategories.
                knownCategories = APEnvironment.ProjectInfoServices.CreateLibraryCategoryArray(list.Count);
                list.CopyTo(knownCategories);

                modifyable.KnownCategories = knownCategories;
            }

            /// <summary>
            /// Removes by position. An out-of-range index, including any index on an empty list,
            /// throws ArgumentOutOfRangeException and Dispose cancels the change; KnownCategories
            /// is not touched.
            /// </summary>
            public void RemoveAt(int index)
            {
                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    var guids = writable.CategoryGuids ?? new Guid[0];

                    var list = new List<Guid>(guids ?? new Guid[0]);
                    list.RemoveAt(index);
                    guids = list.ToArray();

                    writable.CategoryGuids = guids;
                    writable.Commit();
                }
            }

            /// <summary>
            /// Maps the position to a GUID, then searches KnownCategories linearly for the
            /// definition with that id and wraps it.
            /// </summary>
            public ILibCategory this[int index]
            {
                get
                {
                    var guids = GetReadableCategoryGuids() ?? new Guid[0];
                    // An index outside the stored array throws IndexOutOfRangeException here.
                    var guid = guids[index];

                    foreach (var cat in GetReadableCategoryList())
                    {
                        if (cat.Id == guid)
                        {
                            return APEnvironment.ScriptDriverLibManObject.Wrap(cat);
                        }
                    }

                    // Reached when a stored GUID has no matching definition in KnownCategories.
                    throw new IndexOutOfRangeException("Project Inconsistency: Category not found!");
                }
                // Replaces the GUID at index in place; the index must already exist, so this
                // cannot grow the list. Unlike Add, this path does not check for a duplicate.
                set
                {
                    using (var writable = _scriptProjectInfo.GetModifyable())
                    {
                        var cat = APEnvironment.ScriptDriverLibManObject.Unwrap(value);
                        var guids = writable.CategoryGuids ?? new Guid[0];

                        guids[index] = cat.Id;

                        // Known definitions are updated before the GUID array is written back and
                        // committed.
                        EnsureParents(value, cat, writable);

                        writable.CategoryGuids = guids;
                        writable.Commit();
                    }
                }
            }

            /// <summary>
            /// Appends the category unless its GUID is already present. Example: [A, B] plus C
            /// gives [A, B, C]; adding B again returns early without Commit, so nothing changes.
            /// </summary>
            public void Add(ILibCategory item)
            {
                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    var cat = APEnvironment.ScriptDriverLibManObject.Unwrap(item);
                    var guids = writable.CategoryGuids ?? new Guid[0];
                    if (Array.IndexOf(guids, cat.Id) >= 0)
                    {
                        return; // Already exists!
                    }
                    Array.Resize(ref guids, guids.Length + 1);
                    guids[guids.Length - 1] = cat.Id;

                    EnsureParents(item, cat, writable);

                    writable.CategoryGuids = guids;
                    writable.Commit();
                }
            }

            /// <summary>
            /// Writes an empty GUID array rather than removing the key, so Count reads 0
            /// afterwards; KnownCategories keeps its entries.
            /// </summary>
            public void Clear()
            {
                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    var guids = new Guid[0];
                    writable.CategoryGuids = guids;
                    writable.Commit();
                }
            }

            /// <summary>
            /// Like IndexOf, this matches on the wrapper's guid and returns false for a missing or
            /// empty array.
            /// </summary>
            public bool Contains(ILibCategory item)
            {
                var guids = GetReadableCategoryGuids();

                if (guids == null || guids.Length == 0)
                    return false;

                return Array.IndexOf(guids, item.guid) >= 0;
            }

            /// <summary>
            /// Checks the arguments before building the list; List.CopyTo then throws
            /// ArgumentException if the array lacks room from arrayIndex onward.
            /// </summary>
            public void CopyTo(ILibCategory[] array, int arrayIndex)
            {
                if (array == null)
                {
                    throw new ArgumentNullException("array");
                }

                if (arrayIndex < 0)
                {
                    throw new ArgumentOutOfRangeException("arrayIndex");
                }

                var list = CreateLibList();
                if (list != null)
                    list.CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Builds wrappers in stored GUID order. It first indexes KnownCategories by id, where
            /// a later duplicate id overwrites an earlier one, then looks up each GUID, so a GUID
            /// with no definition throws KeyNotFoundException.
            /// </summary>
            private List<ILibCategory> CreateLibList()
            {
                var guids = GetReadableCategoryGuids();

                if (guids == null || guids.Length == 0)
                {
                    return new List<ILibCategory>(0);
                }

                var cats = GetReadableCategoryList();

                var dict = new Dictionary<Guid, ILibraryCategory>();

                foreach (var cat in cats)
                {
                    dict[cat.Id] = cat;
                }

                var list = new List<ILibCategory>(guids.Length);

                foreach (var guid in guids)
                {
                    var cat = dict[guid];
                    list.Add(APEnvironment.ScriptDriverLibManObject.Wrap(cat));
                }
                return list;
            }

            /// <summary>
            /// Counts the stored GUIDs, or 0 when the key is absent; KnownCategories is not
            /// consulted.
            /// </summary>
            public int Count
            {
                get
                {
                    var arr = GetReadableCategoryGuids();
                    return arr == null ? 0 : arr.Length;
                }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Removes the first occurrence by shifting later GUIDs left and shrinking the array by
            /// one. Example: removing B from [A, B, C] finds index 1, shifts to [A, C, C] and
            /// resizes to [A, C]. Returns false, without Commit, when the category is absent.
            /// </summary>
            public bool Remove(ILibCategory item)
            {
                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    var cat = APEnvironment.ScriptDriverLibManObject.Unwrap(item);
                    var guids = writable.CategoryGuids ?? new Guid[0];
                    var index = Array.IndexOf(guids, cat.Id);

                    if (index < 0)
                        return false;

                    for (int i = index; i < guids.Length - 1; i++)
                    {
                        guids[i] = guids[i + 1];
                    }

                    Array.Resize(ref guids, guids.Length - 1);

                    writable.CategoryGuids = guids;
                    writable.Commit();

                    return true;
                }
            }

            /// <summary>
            /// Enumerates a list built at call time, so changes made while enumerating do not
            /// appear in the running enumeration.
            /// </summary>
            public IEnumerator<ILibCategory> GetEnumerator()
            {
                return CreateLibList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return CreateLibList().GetEnumerator();
            }
        }

        /// <summary>
        /// IDictionary view over the raw key/value store of the project info object. Reads pass
        /// stored values through ConvertOutValue. Writes pass them through Verify, which may reject
        /// or convert them, before storing.
        /// </summary>
        private class RawPropertyDictionary : IDictionary<string, object>
        {
            private readonly ScriptProjectInfo _scriptProjectInfo;

            public RawPropertyDictionary(ScriptProjectInfo scriptProjectInfo)
            {
                _scriptProjectInfo = scriptProjectInfo;
            }

            /// <summary>
            /// The converted value is cast to T, so a stored value of another type throws
            /// InvalidCastException; defaultValue is returned only when the key is absent.
            /// </summary>
            internal T Get<T>(string stKey, T defaultValue)
            {
                object value;
                if (TryGetValue(stKey, out value))
                {
                    return (T)ConvertOutValue(stKey, value);
                }
                else
                {
                    return defaultValue;
                }
            }

            /// <summary>
            /// Converts accepted version forms to IVersion. Null stays null and an IVersion passes
            /// through; strings and System.Version go through CreateVersion. A sequence supplies
            /// two to four integers in the order of the Version constructor's parameters, so [1, 2,
            /// 3] becomes Version(1, 2, 3).
            /// </summary>
            private static IVersion ParseVersion(object value)
            {
                if (value == null)
                    return null;

                if (value is IVersion)
                {
                    return (IVersion)value;
                }
                else if (value is string)
                {
                    var versionString = (string)value;

                    return APEnvironment.ProjectInfoServices.CreateVersion(versionString);
                }
                else if (value is Version)
                {
                    var version = (Version)value;
                    return APEnvironment.ProjectInfoServices.CreateVersion(version);
                }
                else if (value is IEnumerable)
                {
                    var en = ((IEnumerable)value).GetEnumerator();
                    // An empty or one-element sequence falls through to the throw after this
                    // block, and a fifth element throws below.
                    if (en.MoveNext())
                    {
                        var major = ToInt(en.Current);
                        if (en.MoveNext())
                        {
                            var minor = ToInt(en.Current);
                            if (en.MoveNext())
                            {
                                var major_rev = ToInt(en.Current);
                                if (en.MoveNext())
                                {
                                    var minor_rev = ToInt(en.Current);

                                    if (en.MoveNext())
                                    {
                                        throw new ArgumentOutOfRangeException(Resource1.VersionTupleElementError);
                                    }

                                    return APEnvironment.ProjectInfoServices.CreateVersion(new Version(major, minor, major_rev, minor_rev));
                                }
                                return APEnvironment.ProjectInfoServices.CreateVersion(new Version(major, minor, major_rev));
                            }
                            return APEnvironment.ProjectInfoServices.CreateVersion(new Version(major, minor));
                        }
                    }
                    throw new ArgumentOutOfRangeException(Resource1.VersionTupleElementError);
                }

                // Any other type, such as a DateTime or a bare number, is refused.
                throw new ArgumentException(string.Format(Resource1.VersionConversionError, value.GetType().FullName));
            }

            /// <summary>
            /// Boxed ints are unboxed directly; anything else goes through Convert.ToInt32, so 7L
            /// gives 7, "12" gives 12 and 2.5 rounds to 2, while input that cannot be converted
            /// throws.
            /// </summary>
            private static int ToInt(object obj)
            {
                if (obj is int)
                {
                    return (int)obj;
                }
                else
                {
                    return Convert.ToInt32(obj);
                }
            }

            private static ArgumentException InvalidArgumentType(string stKey, object value)
            {
                return new ArgumentException(string.Format("Invalid argument type {0} for key '{1}'", value != null ? (object)value.GetType() : "null", stKey));
            }

            /// <summary>
            /// Checks the value for its key before it is stored and may replace it with a converted
            /// form, which is why it is passed by ref. The remove paths call it with null, so it
            /// also decides whether a key may be removed.
            /// </summary>
            private static void Verify(string stKey, ref object value, IProjectInfoObject infoObject)
            {
                if (string.IsNullOrWhiteSpace(stKey)) throw new ArgumentException("key");

                switch (stKey)
                {
                    case ScriptProjectInfo.PROPERTY_TITLE:
                    case ScriptProjectInfo.PROPERTY_AUTHOR:
                    case ScriptProjectInfo.PROPERTY_COMPANY:
                    case ScriptProjectInfo.PROPERTY_DESCRIPTION:
                    case ScriptProjectInfo.PROPERTY_DEFAULTNAMESPACE:
                    case ScriptProjectInfo.PROPERTY_ACTIVATIONURL:
                    case ScriptProjectInfo.PROPERTY_ACTIVATIONMAIL:
                        {
                            // Null is allowed here; in the indexer setter a null then removes the
                            // key.
                            if (value == null || value is string)
                            {
                                // Okay as it is...
                            }
                            else
                            {
                                throw InvalidArgumentType(stKey, value);
                            }
                        }
                        break;
                    case ScriptProjectInfo.PROPERTY_VERSION:
                        {
                            // A null value passes through as null.
                            value = ParseVersion(value);
                        }
                        break;
                    case ScriptProjectInfo.PROPERTY_RELEASED:
                        {
                            // Null is refused, so Released can be set to false but cannot be
                            // removed through the indexer or Remove.
                            if (null != value)
                            {
                                if (value is bool)
                                {
                                    // Okay as it is
                                }
                                else
                                {
                                    // For example "true" and 1 both become true; a string that is
                                    // not a boolean text throws FormatException.
                                    value = Convert.ToBoolean(value);
                                }
                            }
                            else
                            {
                                throw InvalidArgumentType(stKey, value);
                            }
                        }
                        break;
                    case ScriptProjectInfo.PROPERTY_ACTIVATEDONGLELICENSING:
                        {
                            if (null != value)
                            {
                                if (!(value is bool))
                                {
                                    value = Convert.ToBoolean(value);
                                }

                                // Checked for true and false alike, before the flag is stored:
                                // both codes must already exist and be at least 0, and the casts
                                // expect the stored codes to be ints.
                                if (!(infoObject.ContainsValue(PROPERTY_FIRMCODE) && infoObject.ContainsValue(PROPERTY_PRODUCTCODE) && (int)infoObject.GetValue(PROPERTY_FIRMCODE) >= 0 && (int)infoObject.GetValue(PROPERTY_PRODUCTCODE) >= 0))
                                {
                                    throw new InvalidOperationException(Resource1.DongleActivationInconsistency);
                                }
                            }
                            else
                            {
                                throw InvalidArgumentType(stKey, value);
                            }
                        }
                        break;
                    case ScriptProjectInfo.PROPERTY_FIRMCODE:
                    case ScriptProjectInfo.PROPERTY_PRODUCTCODE:
                        {
                            // Null counts as 0 only to skip the range check; a negative code such
                            // as -1 throws.
                            int codeValue = value == null ? 0 : ToInt(value);
                            if (value != null && codeValue < 0)
                            {
                                throw new ArgumentOutOfRangeException("value", value, Resource1.ProductFirmCodeRange);
                            }
                            else if (value == null)
                            {
                                // true.Equals matches only a stored boolean true, so with the flag
                                // stored as false or null the code may be cleared.
                                bool dongleLicensingActivated = true.Equals(infoObject.GetValue(ScriptProjectInfo.PROPERTY_ACTIVATEDONGLELICENSING));
                                if (dongleLicensingActivated)
                                {
                                    throw new InvalidOperationException(Resource1.DongleActivationInconsistency);
                                }
                            }
                        }
                        break;
                    case ScriptProjectInfo.PROPERTY_LIBRARYCATEGORIES:
                    case ScriptProjectInfo.PROPERTY_LIBRARYCATEGORYIDS:
                        // Applies to setting and removing alike; the category keys change only
                        // through CategoryList, which writes Modifyable.CategoryGuids and
                        // KnownCategories directly.
                        throw new InvalidOperationException(Resource1.PreventDirectLibCatAccess);
                    default:
                        {
                            // Keys without a specific rule accept only null, DateTime, IVersion,
                            // string, bool and int; a System.Version is converted to IVersion so
                            // that stored versions share one type.
                            if (null == value ||
                                value is DateTime ||
                                value is IVersion ||
                                value is string ||
                                value is bool ||
                                value is int)
                            {
                                // Okay as it is
                            }
                            else if (value is Version)
                            {
                                var version = (Version)value;
                                value = APEnvironment.ProjectInfoServices.CreateVersion(version);
                            }
                            else
                            {
                                throw InvalidArgumentType(stKey, value);
                            }
                        }
                        break;
                }
            }

            /// <summary>
            /// Does not check whether the key already exists, so for an existing key it overwrites
            /// it; unlike the indexer setter, a null value is passed to PutValue instead of
            /// removing the key.
            /// </summary>
            public void Add(string key, object value)
            {
                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    Verify(key, ref value, writable.ProjectInfo);
                    writable.ProjectInfo.PutValue(key, value);
                    writable.Commit();
                }
            }

            public bool ContainsKey(string key)
            {
                return _scriptProjectInfo.GetReadable().ContainsValue(key);
            }

            public ICollection<string> Keys
            {
                get
                {
                    return _scriptProjectInfo.GetReadable().Keys;
                }
            }

            /// <summary>
            /// Verify runs with null so the key's rules decide whether removal is allowed; the firm
            /// code, for instance, cannot be removed while licensing is stored as true.
            /// </summary>
            public bool Remove(string key)
            {
                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    if (writable.ProjectInfo.ContainsValue(key))
                    {
                        object value = null;
                        Verify(key, ref value, writable.ProjectInfo);
                        writable.ProjectInfo.RemoveValue(key);
                        writable.Commit();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            /// <summary>
            /// Values come back converted: a stored IVersion as System.Version, and either category
            /// key as the CategoryList.
            /// </summary>
            public bool TryGetValue(string key, out object value)
            {
                var readable = _scriptProjectInfo.GetReadable();

                if (readable.ContainsValue(key))
                {
                    value = ConvertOutValue(key, readable.GetValue(key));
                    return true;
                }
                else
                {
                    value = null;
                    return false;
                }
            }

            /// <summary>
            /// Builds a fresh list of converted values, in the key order of the readable object at
            /// call time.
            /// </summary>
            public ICollection<object> Values
            {
                get
                {
                    return CreateKVPList().Select((kp) => (kp.Value)).ToList();
                }
            }

            /// <summary>
            /// The getter throws KeyNotFoundException for an absent key, as IDictionary requires.
            /// </summary>
            public object this[string key]
            {
                get
                {
                    var readable = _scriptProjectInfo.GetReadable();
                    if (readable.ContainsValue(key))
                    {
                        return ConvertOutValue(key, readable.GetValue(key));
                    }
                    else
                    {
                        throw new KeyNotFoundException();
                    }
                }
                set
                {
                    using (var writable = _scriptProjectInfo.GetModifyable())
                    {
                        Verify(key, ref value, writable.ProjectInfo);

                        // After Verify, null removes the key instead of storing it, so for string
                        // properties setting null and reading back yields the typed default.
                        if (null != value)
                        {
                            writable.ProjectInfo.PutValue(key, value);
                        }
                        else
                        {
                            writable.ProjectInfo.RemoveValue(key);
                        }

                        writable.Commit();
                    }
                }
            }

            /// <summary>
            /// Versions are checked first, then the category keys; every other value is returned as
            /// stored.
            /// </summary>
            private object ConvertOutValue(string key, object value)
            {
                {
                    var v = value as IVersion;
                    if (v != null)
                    {
                        return v.ToVersion();
                    }
                }

                if (key == PROPERTY_LIBRARYCATEGORIES || key == PROPERTY_LIBRARYCATEGORYIDS)
                {
                    // Both category keys map to the same list object, so a script reading either
                    // key sees the ordered wrapped categories rather than raw arrays.
                    return _scriptProjectInfo.categories;
                }

                return value;
            }

            /// <summary>
            /// Unlike Add(key, value), an existing key throws ArgumentException here before Verify
            /// runs.
            /// </summary>
            public void Add(KeyValuePair<string, object> item)
            {
                var key = item.Key;
                var value = item.Value;

                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    if (writable.ProjectInfo.ContainsValue(item.Key))
                    {
                        throw new ArgumentException();
                    }

                    Verify(key, ref value, writable.ProjectInfo);

                    writable.ProjectInfo.PutValue(key, value);
                    writable.Commit();
                }
            }

            /// <summary>
            /// Removes every key of the editable object in one committed change.
            /// </summary>
            public void Clear()
            {
                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    foreach (string key in writable.ProjectInfo.Keys)
                    {
                        writable.ProjectInfo.RemoveValue(key);
                    }
                    writable.Commit();
                }
            }

            /// <summary>
            /// True only when the key exists and the given value matches the stored value after
            /// ConvertOutValue.
            /// </summary>
            public bool Contains(KeyValuePair<string, object> item)
            {
                var readable = _scriptProjectInfo.GetReadable();
                return readable.ContainsValue(item.Key) &&
                       item.Value == ConvertOutValue(item.Key, readable.GetValue(item.Key));
            }

            /// <summary>
            /// The query is lazy: values are fetched and converted only when enumerated, from the
            /// readable object captured here.
            /// </summary>
            private IEnumerable<KeyValuePair<string, object>> CreateKVPList()
            {
                var readable = _scriptProjectInfo.GetReadable();
                return readable.Keys.Select((key) => (new KeyValuePair<string, object>(key, ConvertOutValue(key, readable.GetValue(key)))));
            }

            public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
            {
                CreateKVPList().ToList().CopyTo(array, arrayIndex);
            }

            /// <summary>
            /// Counts raw keys, including the two category keys when they are present.
            /// </summary>
            public int Count
            {
                get { return _scriptProjectInfo.GetReadable().Keys.Length; }
            }

            public bool IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Removes only when both the key and the converted value match, and Verify then
            /// applies the removal rules; on a mismatch it returns false, and Dispose cancels the
            /// opened change set.
            /// </summary>
            public bool Remove(KeyValuePair<string, object> item)
            {
                using (var writable = _scriptProjectInfo.GetModifyable())
                {
                    if (writable.ProjectInfo.ContainsValue(item.Key) &&
                        item.Value == ConvertOutValue(item.Key, writable.ProjectInfo.GetValue(item.Key)))
                    {
                        object value = null;
                        Verify(item.Key, ref value, writable.ProjectInfo);
                        writable.ProjectInfo.RemoveValue(item.Key);
                        writable.Commit();
                        return true;
                    }
                }

                return false;
            }

            public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
            {
                return CreateKVPList().GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return CreateKVPList().GetEnumerator();
            }
        }

        #endregion
    }
}
