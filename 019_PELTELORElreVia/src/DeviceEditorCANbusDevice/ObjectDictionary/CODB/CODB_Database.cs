/*
 * Holds the CANopen profile object database for one slave. LoadProfile reads a numbered profile
 * file from the folder chosen by GetDatabaseFolder into the shared CODBReader, drops the built
 * ProfileDatabase and raises DatabaseChanged. The ProfileDatabase getter then rebuilds the
 * database lazily from all entries read so far. CreateCODBObject looks objects up in the built
 * database, while GetDatabaseEntry reads the raw reader entries.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.CANopenCommon.Extensions;
using PELTELOR.ElreVia.Utilities;
using System.Collections.Generic;
using System.IO;
using System;
using PELTELOR.ElreVia.IniFiles;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary.CODB
{

    public class CODB_Database
    {
        /// <summary>
        /// Numbers of the profiles already read; LoadProfile skips any number listed here.
        /// </summary>
        public List<uint> CurrentProfiles { get;  }

        private readonly CODBReader _reader = new CODBReader();

        private ProfileDatabase _ProfileDatabase;

        public event DatabaseChangedHandler DatabaseChanged;

        private readonly string _stProfilePath;
        private readonly CANSlaveParameter _slaveParams;

        public CODB_Database(CANSlaveParameter slaveParameter)
        {
            _slaveParams = slaveParameter;
            _ProfileDatabase = new ProfileDatabase(_slaveParams);
            CurrentProfiles = new List<uint>();
            // The folder is resolved once here and reused by every LoadProfile call.
            _stProfilePath = GetDatabaseFolder();
        }

        /// <summary>
        /// Picks the profile folder in this order: the "CANopen Profiles" entry in
        /// RepositoryLocations.ini under Settings, from the current profile's section or else the
        /// Default section; then the OEM customization value; then a "CANopen Profiles" folder
        /// under the root folder. Any exception while reading the ini file is swallowed and falls
        /// through to the next choice.
        /// </summary>
        public static string GetDatabaseFolder()
        {
           var result = string.Empty;
            try {
                var rootFolder = System.IO.Path.Combine(ComponentManager.Singleton.RootFolder, "Settings");
                var repositoryLocationsPath = Path.Combine(rootFolder, "RepositoryLocations.ini");

                if (AuthFile.Exists(repositoryLocationsPath))
                {
                    var repositoryLocations = new IniFile();
                    repositoryLocations.Load(repositoryLocationsPath);

                    var currentProfileDesc = APEnvironment.ProfileName;

                    var iniSection = repositoryLocations.ReadSection(currentProfileDesc) ??
                        repositoryLocations.ReadSection("Default");

                    if (iniSection != null)
                    {

                        var repositoryDefEntry = iniSection.GetSectionEntry("CANopen Profiles");

                        if (repositoryDefEntry != null)
                        {
                            result = EnsureAbsolutePath(rootFolder, repositoryDefEntry.GetValue());
                        }

                    }
                }
            }
            catch
            {
                // ignored
            }

            if (String.IsNullOrEmpty(result) && ((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("SystemCANopenProfileRepository", "RootFolder"))
            {
                result = ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("SystemCANopenProfileRepository", "RootFolder");
            }

            if (string.IsNullOrEmpty(result))
            {
                result = Path.Combine(ComponentManager.Singleton.RootFolder, @"CANopen Profiles");
            }
            return result;
        }

        /// <summary>
        /// Relative paths, and paths rooted only at "\", are joined to the root. For example, root
        /// C:\App\Settings with "\Profiles" gives C:\App\Settings\Profiles, and "..\Profiles" gives
        /// C:\App\Profiles after GetFullPath. Other rooted paths are kept as they are.
        /// </summary>
        private static string EnsureAbsolutePath(string stRootPath, string stRepoPath)
        {
            string path;
            if (!System.IO.Path.IsPathRooted(stRepoPath) || "\\".Equals(System.IO.Path.GetPathRoot(stRepoPath)))
            {
                if (stRepoPath.StartsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    stRepoPath = stRepoPath.TrimStart(System.IO.Path.DirectorySeparatorChar);
                }
                path = System.IO.Path.Combine(stRootPath, stRepoPath);
            }
            else
            {
                path = stRepoPath;
            }
            return System.IO.Path.GetFullPath(path);
        }


        internal void OnDatabaseChanged()
        {
            if (DatabaseChanged != null)
                DatabaseChanged(this, new EventArgs());
        }

        /// <summary>
        /// The database is rebuilt on the first access after LoadProfile or UnloadProfiles has set
        /// the field to null.
        /// </summary>
        public ProfileDatabase ProfileDatabase
        {
            get
            {
                if (_ProfileDatabase == null)
                {
                    this.InitDatabase();
                }
                return _ProfileDatabase;
            }
        }

        /// <summary>
        /// Applies pending assignments, then adds each reader entry under the User owner inside
        /// BeginUpdate/EndUpdate. EndUpdate runs even when adding fails, and a failure returns
        /// false.
        /// </summary>
        private bool InitDatabase()
        {
            try
            {
                _ProfileDatabase = new ProfileDatabase(_slaveParams);
                this._ProfileDatabase.BeginUpdate();

                this._reader.ResolveObjectAssignments();


                this._reader.CODBEntries.Values.ToLList()
                    .ForEach(entry => this._ProfileDatabase.AddCODBObject(entry, ObjectOwner.User));
            }
            catch
            {
                return false;
            }
            finally
            {
                this._ProfileDatabase.EndUpdate();
            }
            return true;
        }


        /// <summary>
        /// Reads the file v&lt;number&gt;.codb; for example, 401 gives v401.codb. Returns true if
        /// the profile was already loaded or its file existed and was read, and false if the file
        /// is missing or reading threw.
        /// </summary>
        public bool LoadProfile(uint uiProfile)
        {
            if (!this.CurrentProfiles.Contains(uiProfile))
            {
                try
                {
                    var stProfile = "v" + uiProfile + ".codb";
                    var stPath = System.IO.Path.Combine(this._stProfilePath, stProfile);

                    if (AuthFile.Exists(stPath))
                    {
                        this._reader.ReadCODBFile(stPath);
                        this.CurrentProfiles.Add(uiProfile);

                        // Clearing the built database makes the next ProfileDatabase access
                        // rebuild it with the new entries.
                        this._ProfileDatabase = null;
                        this.OnDatabaseChanged();
                        return true;

                    }
                    return false;
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Forgets all read entries and loaded profile numbers, and forces a rebuild on the next
        /// access.
        /// </summary>
        public void UnloadProfiles()
        {
            this._reader.Clear();
            this.CurrentProfiles.Clear();
            this._ProfileDatabase = null;
            this.OnDatabaseChanged();
        }

        /// <summary>
        /// Returns the database object for the index and sub index, or null. The owner is set on
        /// the object and, if requested, sub objects that are not mandatory are removed from a
        /// structured object.
        /// </summary>
        public IODObject CreateCODBObject(uint uiIndex, int iSubIndex, ObjectOwner owner, bool bOnlyMandatorySubObjects)
        {
            var entry = this.ProfileDatabase.GetObject(uiIndex, iSubIndex);

            if (entry != null)
            {
                entry.Owner = owner;
                if (entry is IStructuredObject)
                {
                    var structObj = entry as IStructuredObject;

                    if (bOnlyMandatorySubObjects)
                    {
                        structObj.SubObjectList.RemoveAll(
                           subobj => !this.ProfileDatabase.IsMandatoryObject(subobj.Index, subobj.SubIndex));
                    }
                }
            }

            return entry;
        }

        /// <summary>
        /// Looks the index up directly first. Failing that, a pending assignment's source object is
        /// copied and given the requested index, without storing the copy. Sub index -1 returns the
        /// main object, any other value returns the matching sub entry, and null is returned when
        /// it is absent.
        /// </summary>
        public CODBEntry GetDatabaseEntry(uint uiIndex, int iSubIndex)
        {
            CODBEntry entry = null;
            if (!this._reader.CODBEntries.TryGetValue(uiIndex, out var odbEntry) &&
                this._reader.ObjectAssignment.TryGetValue(uiIndex, out var value) &&
                this._reader.CODBEntries.TryGetValue(value, out odbEntry))
            {
                odbEntry = odbEntry.Clone() as CODBEntry;
                if (odbEntry != null)
                {
                    odbEntry.uiIndex = uiIndex;
                }

            }

            if (iSubIndex == -1)
            {
                entry = odbEntry;
            }
            else if (odbEntry != null)
            {
                odbEntry.lChilds.TryGetValue((uint)iSubIndex, out entry);
            }
            return entry;
        }

    }
}
