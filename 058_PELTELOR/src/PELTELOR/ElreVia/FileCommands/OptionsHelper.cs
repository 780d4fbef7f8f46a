/*
 * Wraps the environment option storage for the file commands. Each static property reads or writes
 * one named value under a fixed subkey of the Environment root and returns a built-in default when
 * HasValue reports no value of the expected type. The start-up choice and compression level are
 * stored as invariant strings through type converters, with a fallback to an older start-up key.
 * Proxy credentials live in a separate subkey and pass through Encryption with a key built from
 * the current Windows account. The static constructor hooks project creation and loading so those
 * projects receive the stored compression level.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Collections;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Engine;

namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// Never instantiated; every member is static.
	/// </summary>
	internal abstract class OptionsHelper
	{
		/// <summary>
		/// Names of the values stored under SUB_KEY. Changing one makes values stored under the old
		/// name unreachable.
		/// </summary>
		private static readonly string NEW_PROJECT_LOCATIONS = "NewProjectLocations";
		private static readonly string CREATE_BACKUP = "CreateBackup";
		private static readonly string AUTO_SAVE = "AutoSave";
		private static readonly string AUTO_SAVE_INTERVAL = "AutoSaveInterval";
		private static readonly string SAVE_BEFORE_BUILD = "SaveBeforeBuild";
		private static readonly string CREATE_RECOVERY_INFORMATION = "CreateRecoveryInformation";
		private static readonly string AT_STARTUP = "AtStartup";
		private static readonly string AT_STARTUP_2 = "AtStartup2";
		private static readonly string NEWS_PAGE = "NewsPage";
		private static readonly string LAST_PROJECT_TEMPLATE = "LastProjectTemplate";
		private static readonly string PROJECT_COMPRESSION_LEVEL = "ProjectCompressionLevel";
		private static readonly string ENABLE_BACKGROUND_LOADING = "EnableBackgroundLoading";
		private static readonly string CONVERSION_CONVERT = "ConversionConvert";
		private static readonly string CONVERSION_APPLICATION = "ConversionApplication";
		private static readonly string CONVERSION_LIBRARIES = "ConversionLibraries";
		private static readonly string CLOSE_START_PAGE_AFTER_PROJECT_LOAD = "CloseStartPageAfterProjectLoad";
		private static readonly string OPEN_PROJECT_FILTER_INDEX = "OpenProjectFilterIndex";
		private static readonly string OPEN_PROJECT_INITIAL_DIRECTORY = "OpenProjectInitialDirectory";
		/// <summary>
		/// Subkey of the Environment root that holds the values above; it is also passed to the
		/// pick list.
		/// </summary>
		private static readonly string SUB_KEY =
			"{A45C4DEC-304A-491c-BB07-0413896AA152}";
		private static readonly string PICKLIST_LIVE_SUB_KEY =
			"{156D8342-98FE-44A1-B091-FC25C45EAADE}";
		/// <summary>
		/// Separate subkey that holds the proxy address and the encrypted credentials.
		/// </summary>
		private static readonly string PROXY_SUB_KEY =
			"{43A005DA-6767-4f31-A2AA-9F3ED00E9D8C}";
		private static readonly string PROXY_URI =
			"ProxyUri";
		private static readonly string PROXY_USERNAME =
			"{F30128CE-B9B4-49F4-B1E0-B97DBC6684F8}";
		private static readonly string PROXY_PASSWORD =
			"{703C4CEE-8211-49BB-A1E6-3AFD7FB6E772}";
		/// <summary>
		/// Converters between enum values and invariant strings, needed because the start-up choice
		/// and compression level are stored as text.
		/// </summary>
		private static readonly System.ComponentModel.TypeConverter AT_STARTUP_CONVERTER = System.ComponentModel.TypeDescriptor.GetConverter(typeof(AtStartup));
		private static readonly System.ComponentModel.TypeConverter AT_STARTUP_2_CONVERTER = System.ComponentModel.TypeDescriptor.GetConverter(typeof(AtStartup2));
		private static readonly System.ComponentModel.TypeConverter PROJECT_COMPRESSION_LEVEL_CONVERTER = System.ComponentModel.TypeDescriptor.GetConverter(typeof(ProjectCompressionLevel));
		/// <summary>
		/// Created on first access through PickList and reused afterwards.
		/// </summary>
		private static PickList s_pickList = null;


		#region NewProjectLocations
		/// <summary>
		/// Get - Returns a snapshot list of all 'New project' locations.
		///		Maximum is 32 entries.
		/// </summary>
		public static string[] NewProjectLocations
		{
			// Copies the stored list into a new array, so changing the returned array does not
			// change that list.
			get
			{
				ArrayList newProjectLocations = _NewProjectLocations ;
				string[] result = new string[newProjectLocations.Count];
				newProjectLocations.CopyTo(result);

				return result;
			}
		}

		/// <summary>
		/// Add the location on the top of _NewProjectLocation-List
		/// </summary>
		/// <param name="stLocation"></param>
		public static void AddNewProjectLocation (string stLocation)
		{
			// Works directly on the list returned by _NewProjectLocations.
			ArrayList newProjectLocations = _NewProjectLocations;
			const int MAXLENGTH = 32;

			//remove same location, if exists
			for (int i = newProjectLocations.Count - 1 ; i >= 0 ; i--)
			{
				// Uses a case-insensitive ordinal match, and break stops after the first match
				// found from the end, so at most one existing copy is removed. Example: [A, B, C]
				// plus "b" removes B and yields [b, A, C].
				if (String.Compare(stLocation, (string) newProjectLocations[i], StringComparison.OrdinalIgnoreCase) == 0)
				{
					newProjectLocations.RemoveAt(i); 
					break;
				}
			}

			//insert location at begin
			newProjectLocations.Insert(0, stLocation);

			//remove entries after maxlength
			while (newProjectLocations.Count > MAXLENGTH)
			{
				// Drops the oldest entries from the end. For example, 32 entries plus a new
				// location give 33, and the last one is removed.
				newProjectLocations.RemoveAt(newProjectLocations.Count - 1);
			}
		}

		/// <summary>
		/// Register List
		/// </summary>
		private static ArrayList _NewProjectLocations
		{
			get
			{
				// When HasValue reports no ArrayList under the key, an empty list is stored; the
				// stored value is then read back.
				if (!OptionKey.HasValue(NEW_PROJECT_LOCATIONS, typeof(System.Collections.ArrayList)))
					OptionKey[NEW_PROJECT_LOCATIONS] = new System.Collections.ArrayList();
	
				return (System.Collections.ArrayList)OptionKey[NEW_PROJECT_LOCATIONS];
			}
		}
		#endregion

		#region register entries

		public static bool CreateBackup
		{
			get
			{
				// An unset value means false; AutoSave and SaveBeforeBuild below use the same
				// rule.
				return (OptionKey.HasValue(CREATE_BACKUP, typeof(bool)) && Convert.ToBoolean(OptionKey[CREATE_BACKUP]));
			}
			set
			{
				OptionKey[CREATE_BACKUP] = value;
			}
		}

		public static bool AutoSave
		{
			get
			{
				return (OptionKey.HasValue(AUTO_SAVE, typeof(bool)) && Convert.ToBoolean(OptionKey[AUTO_SAVE]));
			}
			set
			{
				OptionKey[AUTO_SAVE] = value;
			}
		}
		public static int AutoSaveInterval
		{
			get
			{
				// Defaults to 10 when unset.
				return (OptionKey.HasValue(AUTO_SAVE_INTERVAL, typeof(int)) ? Convert.ToInt32(OptionKey[AUTO_SAVE_INTERVAL]) : 10);
			}
			set
			{
				OptionKey[AUTO_SAVE_INTERVAL] = value;
			}
		}
		public static bool SaveBeforeBuild
		{
			get
			{
				return OptionKey.HasValue(SAVE_BEFORE_BUILD, typeof(bool)) && Convert.ToBoolean(OptionKey[SAVE_BEFORE_BUILD]);
			}
			set
			{
				OptionKey[SAVE_BEFORE_BUILD] = value;
			}
		}
		public static bool CreateRecoveryInformation
		{
			get
			{
				// The negated check means an unset value is true. CloseStartPageAfterProjectLoad,
				// EnableBackgroundLoading, ConversionConvert and ConversionLibraries follow the
				// same pattern.
				return !OptionKey.HasValue(CREATE_RECOVERY_INFORMATION, typeof(bool)) || Convert.ToBoolean(OptionKey[CREATE_RECOVERY_INFORMATION]);
			}
			set
			{
				OptionKey[CREATE_RECOVERY_INFORMATION] = value;
			}
		}
		public static AtStartup2 AtStartup
		{
			get
			{
				// The AtStartup2 key takes precedence; the older AtStartup key is read only when
				// no AtStartup2 string exists.
				if (OptionKey.HasValue(AT_STARTUP_2, typeof(string)))
				{
					try
					{
						return (AtStartup2)AT_STARTUP_2_CONVERTER.ConvertFromInvariantString((string)OptionKey[AT_STARTUP_2]);
					}
					catch
					{
						// An unparsable AtStartup2 string falls back to ShowStartPage instead of
						// throwing.
						return AtStartup2.ShowStartPage;
					}
				}
				else if (OptionKey.HasValue(AT_STARTUP, typeof(string)))
				{
					// Converts the older enum and casts it to AtStartup2 by numeric value. This
					// branch has no try, so a conversion error reaches the caller.
					return (AtStartup2)(AtStartup)AT_STARTUP_CONVERTER.ConvertFromInvariantString((string)OptionKey[AT_STARTUP]);
				}
				else
				{
					return AtStartup2.ShowStartPage;
				}
            }
			set
			{
				// Writes only the AtStartup2 key, so after any save the older AtStartup entry is
				// no longer consulted.
				OptionKey[AT_STARTUP_2] = AT_STARTUP_2_CONVERTER.ConvertToInvariantString(value);
			}
		}
		public static bool CloseStartPageAfterProjectLoad
		{
			get
			{
				return !OptionKey.HasValue(CLOSE_START_PAGE_AFTER_PROJECT_LOAD, typeof(bool)) || Convert.ToBoolean(OptionKey[CLOSE_START_PAGE_AFTER_PROJECT_LOAD]);
			}
			set
			{
				OptionKey[CLOSE_START_PAGE_AFTER_PROJECT_LOAD] = value;
			}
		}

		public static string NewsPage
		{
			get
			{
				// Lookup order: the stored value, then the OEM FileCommands/NewsPage string, then
				// a built-in default address.
				if (OptionKey.HasValue(NEWS_PAGE, typeof(string)))
					return ((string) OptionKey[NEWS_PAGE]);
				else if (((IEngine3)APEnvironment.Engine).OEMCustomization.HasValue("FileCommands", "NewsPage"))
					return ((IEngine3)APEnvironment.Engine).OEMCustomization.GetStringValue("FileCommands", "NewsPage");
				else
					return "https://startpage.example/";
			}
			set { OptionKey[NEWS_PAGE] = value; }
		}
		/// <summary>
		/// LastProjectTemplate
		/// </summary>
		public static string LastProjectTemplate
		{
			get
			{
				if (OptionKey.HasValue(LAST_PROJECT_TEMPLATE, typeof(string)))
					return ((string) OptionKey[LAST_PROJECT_TEMPLATE]);
				else
					return "StandardProject.template";
			}
			set
			{
				OptionKey[LAST_PROJECT_TEMPLATE] = value;
			}
		}

		public static ProjectCompressionLevel ProjectCompressionLevel
		{
			get
			{
				if (OptionKey.HasValue(PROJECT_COMPRESSION_LEVEL, typeof(string)))
				{
					// There is no try here, so an unparsable stored string makes the converter
					// throw to the caller.
					return (ProjectCompressionLevel)PROJECT_COMPRESSION_LEVEL_CONVERTER.ConvertFromInvariantString((string)OptionKey[PROJECT_COMPRESSION_LEVEL]);
				}
				else
				{
					// An unset value means Least.
					return ProjectCompressionLevel.Least;
				}
			}
			set
			{
				// The level is stored first, so AdaptProjectCompressionLevel, which reads this
				// property back, sees the new level.
				OptionKey[PROJECT_COMPRESSION_LEVEL] = PROJECT_COMPRESSION_LEVEL_CONVERTER.ConvertToInvariantString(value);
				// Only the primary project is updated right away; other projects get the level
				// when they are created or loaded.
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
				{
					AdaptProjectCompressionLevel(APEnvironment.Engine.Projects.PrimaryProject.Handle);
				}
			}
		}

		public static bool EnableBackgroundLoading
		{
			get
			{
				return (!OptionKey.HasValue (ENABLE_BACKGROUND_LOADING, typeof(bool)) || Convert.ToBoolean(OptionKey[ENABLE_BACKGROUND_LOADING]));
			}
			set
			{
				OptionKey[ENABLE_BACKGROUND_LOADING] = value;
			}
		}
		#endregion
		#region conversion
		/// <summary>
		/// Runs once, before the first use of any OptionsHelper member, so project events are
		/// handled only from that point on.
		/// </summary>
		static OptionsHelper()
			{
				APEnvironment.ObjectMgr.ProjectCreated += new ProjectCreatedEventHandler(OnProjectCreated);
				APEnvironment.ObjectMgr.ProjectLoaded += new PELTELOR.ElreVia.Core.Objects.ProjectLoadedEventHandler(OnProjectLoaded);
			}

		static void OnProjectCreated(object sender, ProjectCreatedEventArgs e)
		{
			AdaptProjectCompressionLevel(e.ProjectHandle);
		}
		static void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
		{
			AdaptProjectCompressionLevel(e.ProjectHandle);
		}
		/// <summary>
		/// Reads the stored level and translates it case by case into the object manager's enum. A
		/// value other than Least, Medium or Most leaves the project unchanged.
		/// </summary>
		static void AdaptProjectCompressionLevel(int nProjectHandle)
		{
			switch (OptionsHelper.ProjectCompressionLevel)
			{
				case ProjectCompressionLevel.Least:
					APEnvironment.ObjectMgr.SetProjectCompressionLevel(nProjectHandle, PELTELOR.ElreVia.Core.Objects.ProjectCompressionLevel.Least);
					break;
				case ProjectCompressionLevel.Medium:
					APEnvironment.ObjectMgr.SetProjectCompressionLevel(nProjectHandle, PELTELOR.ElreVia.Core.Objects.ProjectCompressionLevel.Medium);
					break;
				case ProjectCompressionLevel.Most:
					APEnvironment.ObjectMgr.SetProjectCompressionLevel(nProjectHandle, PELTELOR.ElreVia.Core.Objects.ProjectCompressionLevel.Most);
					break;
			}
		}
		#endregion

					#region private methods

		public static bool ConversionConvert
		{
			get
			{
				return (!OptionKey.HasValue(CONVERSION_CONVERT, typeof(bool)) || Convert.ToBoolean(OptionKey[CONVERSION_CONVERT]));
			}
			set
			{
				OptionKey[CONVERSION_CONVERT] = value;
			}
		}
		public static Guid ConversionApplication
		{
			get
			{
				// Returns Guid.Empty when unset.
				return (OptionKey.HasValue(CONVERSION_APPLICATION, typeof(Guid)) ? (Guid)OptionKey[CONVERSION_APPLICATION] : Guid.Empty);
			}
			set
			{
				OptionKey[CONVERSION_APPLICATION] = value;
			}
		}
		public static bool ConversionLibraries
		{
			get
			{
				return (!OptionKey.HasValue(CONVERSION_LIBRARIES, typeof(bool)) || Convert.ToBoolean(OptionKey[CONVERSION_LIBRARIES]));
			}
			set
			{
				OptionKey[CONVERSION_LIBRARIES] = value;
			}
		}
		public static PickList PickList
		{
			get
			{
				if (s_pickList == null)
				{
					// The first caller builds the list from SUB_KEY and PICKLIST_LIVE_SUB_KEY.
					s_pickList = new PickList(SUB_KEY, PICKLIST_LIVE_SUB_KEY);
				}

				return s_pickList;
			}
		}
		public static int OpenProjectFilterIndex
		{
			get
			{
				// Uses a direct cast rather than Convert once HasValue has confirmed an int;
				// defaults to 1.
				return (OptionKey.HasValue(OPEN_PROJECT_FILTER_INDEX, typeof(int)) ? (int) OptionKey[OPEN_PROJECT_FILTER_INDEX] : 1);
			}
			set
			{
				OptionKey[OPEN_PROJECT_FILTER_INDEX] = value;
			}
		}
		public static string OpenProjectInitialDirectory
		{
			get
			{
				// Returns null when unset.
				return (OptionKey.HasValue(OPEN_PROJECT_INITIAL_DIRECTORY, typeof (string)) ? (string) OptionKey[OPEN_PROJECT_INITIAL_DIRECTORY] : null);
			}
			set
			{
				OptionKey[OPEN_PROJECT_INITIAL_DIRECTORY] = value;
			}
		}

		public static string ProxyUri
		{
			get
			{
				// Stored as plain text, unlike the username and password.
				return (OptionProxyKey.HasValue(PROXY_URI, typeof(string)) ? (string)(OptionProxyKey[PROXY_URI]) : String.Empty);
			}
			set
			{
				OptionProxyKey[PROXY_URI] = value;
			}
		}
		public static string ProxyUsername
		{
			get
			{
				// Stored encrypted. Reading decrypts with the key GetKey builds for the current
				// account; without a value, the result is String.Empty.
				return (OptionProxyKey.HasValue(PROXY_USERNAME, typeof(string)) ? Encryption.DecryptString((string)OptionProxyKey[PROXY_USERNAME], GetKey()) : String.Empty);
			}
			set
			{
				// Encrypts with the same account-derived key before storing.
				OptionProxyKey[PROXY_USERNAME] = Encryption.EncryptString(value, GetKey());
			}
		}
		public static string ProxyPassword
		{
			get
			{
				return (OptionProxyKey.HasValue(PROXY_PASSWORD, typeof(string)) ? Encryption.DecryptString((string)OptionProxyKey[PROXY_PASSWORD], GetKey()) : String.Empty);
			}
			set
			{
				OptionProxyKey[PROXY_PASSWORD] = Encryption.EncryptString(value, GetKey());
			}
		}
		private static IOptionKey OptionProxyKey
		{
			get
			{
				// Looked up through CreateSubKey on every access; nothing is cached here.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Environment).CreateSubKey(PROXY_SUB_KEY);
			}
		}
		private static string GetKey()
		{
			// The key text is a fixed prefix followed by the domain name, a slash and the user
			// name. For example, domain D and user U append "D/U".
			StringBuilder key = new StringBuilder("{ENCRYPTION-KEY-PLACEHOLDER}");

			string userDomainName = String.Empty;

			// A failure to read the domain name (or the user name below) is swallowed, which
			// leaves that part empty and changes the key.
			try { userDomainName = System.Environment.UserDomainName; }
			catch (Exception) { }

			key.Append(userDomainName);
			key.Append("/");

			string userName = String.Empty;

			try { userName = System.Environment.UserName; }
			catch (Exception) { }

			key.Append(userName);

			return key.ToString();
		}

		/// <summary>
		/// returns Key with Ikeyname Config
		/// </summary> 
		private static IOptionKey OptionKey
		{
			get
			{
				// Same pattern as OptionProxyKey but with SUB_KEY; every property above performs
				// this lookup on each read or write.
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Environment).CreateSubKey(SUB_KEY);
			}
		}

		#endregion

	}
}
