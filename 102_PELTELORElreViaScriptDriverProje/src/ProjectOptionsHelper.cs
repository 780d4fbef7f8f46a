/*
 * Reads and writes project-level options kept under the project root of the option storage, in two
 * subkeys named by GUID strings: one for source download settings and one for compile settings.
 * Each download property with a paired entry keeps a newer value and a reduced form in step. Its
 * setter writes both, and its getter prefers the newer entry, then falls back to the other, then
 * to a default. SaveOptions serializes the whole project option root into the project's workspace
 * object. It commits that object on success and releases it unchanged on failure. The class keeps
 * no state, so every access goes back to the option storage.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.ObjectCommands;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WorkspaceObject;
using System.Linq;
using PELTELOR.ElreVia.ScriptDriverProjects;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
    /// <summary>Options for project.</summary>
    internal static class ProjectOptionsHelper
    {
        #region Export Content

        /// <summary>
        /// The OptionKey property calls CreateSubKey with this name on every access, reads
        /// included.
        /// </summary>
        private static readonly String SUB_KEY = "{FE9F63D4-9E34-43ce-9322-D46747A00F33}";
        /// <summary>
        /// The getters prefer the entries ending in 2 and fall back to the unsuffixed ones, which
        /// the setters keep as a reduced form.
        /// </summary>
        private readonly static String SOURCEDOWNLOAD_CONTENT = "SourceDownloadContent";
        private readonly static String SOURCEDOWNLOAD_CONTENT2 = "SourceDownloadContent2";
        private readonly static String SOURCEDOWNLOAD_TIMING = "SourceDownloadTiming";
        private readonly static String SOURCEDOWNLOAD_TIMING2 = "SourceDownloadTiming2";
        private readonly static String SOURCEDOWNLOAD_DEVICE = "SourceDownloadDevice";
        private readonly static String SOURCEDOWNLOAD_COMPACT = "SourceDownloadCompact";

        public static Guid[] SourceDownloadContent2
        {
            set
            {
                // The GUID list is stored as given; the unsuffixed entry only records whether the
                // list has any elements, as 1 or 0, so null and empty both give 0.
                OptionKey[SOURCEDOWNLOAD_CONTENT2] = value;
                if (value != null && value.Length > 0)
                {
                    OptionKey[SOURCEDOWNLOAD_CONTENT] = 1;
                }
                else
                {
                    OptionKey[SOURCEDOWNLOAD_CONTENT] = 0;
                }
            }
            get { return GetSourceDownloadContent2(); }
        }
        
        private static Guid[] GetSourceDownloadContent2()
        {
            // Checked by type, so an entry stored with another type is skipped rather than cast.
            if (OptionKey.HasValue(SOURCEDOWNLOAD_CONTENT2, typeof(Guid[])))
            {
                return (Guid[])OptionKey[SOURCEDOWNLOAD_CONTENT2];
            }
            else if (OptionKey.HasValue(SOURCEDOWNLOAD_CONTENT, typeof(int)))
            {
                // Only the flag is present: 1 expands to the type GUIDs of every archive category
                // created at this call, and any other number gives an empty array.
                if ((int)OptionKey[SOURCEDOWNLOAD_CONTENT] == 1)
                {
                    return APEnvironment.CreateProjectArchiveCategories().Select(c => TypeGuidAttribute.FromObject(c).Guid).ToArray();
                }
                else
                    return new Guid[0];
            }
            // Neither entry is present, so no categories are selected.
            return new Guid[0];
        }
        
        public static Int32 SourceDownloadTiming2
        {
            set
            {
                OptionKey[SOURCEDOWNLOAD_TIMING2] = value;
                // Values above 4 are written to the unsuffixed entry as 2; for example, setting 6
                // stores 6 and 2. Values of 4 or less, negatives included, are copied unchanged.
                if (value > 4)
                {
                    OptionKey[SOURCEDOWNLOAD_TIMING] = 2;
                }
                else
                {
                    OptionKey[SOURCEDOWNLOAD_TIMING] = value;
                }
            }
            get
            {
                if (OptionKey.HasValue(SOURCEDOWNLOAD_TIMING2, typeof(Int32)))
                {
                    return (Int32)OptionKey[SOURCEDOWNLOAD_TIMING2];
                }
                else if (OptionKey.HasValue(SOURCEDOWNLOAD_TIMING, typeof(Int32)))
                {
                    return (Int32)OptionKey[SOURCEDOWNLOAD_TIMING];
                }
                // Neither entry is present, so the default is 4.
                return 4;
            }
        }

        public static Guid SourceDownloadDevice
        {
            set
            {
                OptionKey[SOURCEDOWNLOAD_DEVICE] = value;
            }
            get
            {
                // Returns Guid.Empty when no device GUID is stored.
                if (OptionKey.HasValue(SOURCEDOWNLOAD_DEVICE, typeof(Guid)))
                {
                    Guid? _ret = (Guid)OptionKey[SOURCEDOWNLOAD_DEVICE];
                    return _ret.Value;
                }
                return Guid.Empty;
            }
        }

        public static Boolean SourceDownloadCompact
        {
            set
            {
                OptionKey[SOURCEDOWNLOAD_COMPACT] = value;
            }
            get
            {
                // False unless a Boolean is stored and that Boolean is true.
                return OptionKey.HasValue(SOURCEDOWNLOAD_COMPACT, typeof(Boolean)) && (Boolean)OptionKey[SOURCEDOWNLOAD_COMPACT];
            }
        }

        /// <summary>Option key of project</summary>
        private static IOptionKey OptionKey => APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);

		#endregion

		/// <summary>Saves the project options into the workspace object of the project</summary>
		internal static void SaveOptions(Int32 nProjectHandle)
        {
            IMetaObject metaWork = null;
            try
            {
                // Checks the workspace object out for modification first; if any later step
                // throws, the catch block releases it.
                metaWork = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, Common.GUID_WORKSPACEOBJECT);
                ChunkedMemoryStream memstr = new ChunkedMemoryStream();
                // Serializes every option under the project root, not only the subkeys this class
                // manages.
                APEnvironment.OptionStorage.Save(OptionRoot.Project, memstr);
                memstr.Close();

                (metaWork.Object as IWorkspaceObject).OptionData = memstr.ToArray();
                // Writing back with true commits the new option bytes.
                APEnvironment.ObjectMgr.SetObject(metaWork, true, null);
            }
            catch
            {
                // Releases the checked-out object without committing. The exception is not
                // rethrown, so the caller sees a normal return.
                if (metaWork != null && metaWork.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(metaWork, false, null);
                }
            }
        }

        #region CompileOptions
        private static readonly String SUB_KEY_COMPILE = "{E709B08B-B6E4-4966-8EED-D793A13114C6}";

        private static IOptionKey GetCompileOptionKey(Boolean bCreate)
        {
            IOptionKey res;
            // Setters create the subkey, while getters only open it, so reading a compile option
            // never adds the subkey. The getter therefore checks the opened key for null.
            if (bCreate)
            {
                res = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY_COMPILE);
            }
            else
            {
                res = APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).OpenSubKey(SUB_KEY_COMPILE);
            }
            return res;
        }

        private static void SetCompileOption(String stKey, String stValue)
        {
            IOptionKey key = GetCompileOptionKey(true);
            key[stKey] = stValue;
        }

        private static String GetCompileOption(String stKey, String sDefault)
        {
            IOptionKey key = GetCompileOptionKey(false);
            if (key != null)
            {
                if (key.HasValue(stKey, typeof(String)))
                {
                    // Returned only when the value is stored as a String; otherwise the caller's
                    // default is used.
                    return key[stKey] as String;
                }
            }
            return sDefault;
        }

        private const String PROJECT_DEFINES = "ProjectDefines";

        internal static String ProjectDefines
        {
            get
            {
                // Returns an empty string when no defines have been stored.
                return GetCompileOption(PROJECT_DEFINES, String.Empty);
            }
            set
            {
                SetCompileOption(PROJECT_DEFINES, value);
            }
        }
        #endregion
    }
}
