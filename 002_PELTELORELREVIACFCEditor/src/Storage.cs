/*
 * Exposes editor settings as static properties backed by the environment's option storage. Each
 * getter reads a stored value only when an entry of the expected type exists, and otherwise
 * returns a built-in default. OptionsHelper spreads its values over three keys: a per-user key and
 * a per-user-project key, both under the same sub-key name, plus a separate per-user sub-key for
 * the monitoring and flow-control colors. SmartCodingOptionsHelper keeps coding-assistance
 * switches under its own per-user sub-key. OptionsEditorView stores one zoom factor per object, in
 * a project child key named by that object's guid. Option values are not cached, and every
 * property access fetches its key again through CreateSubKey.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Resources;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.CFCEditor;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.CFCEditor
{
	#region [OptionsHelper] class

	internal static class OptionsHelper
	{
		/* persistent option keys */
		private const string AUTO_CONNECT = "AutoConnect";
		private const string DEFAULT_PAGE_WIDTH = "DefaultPageWidth";
		private const string DEFAULT_PAGE_HEIGHT = "DefaultPageHeight";
		private const string DEFAULT_MARGIN_WIDTH = "DefaultMarginWidth";
		private const string ADVISE_ADVANCEDROUTING = "AdviseAdvancedRouting";
		private const string DISPLAY_GRID = "DisplayGrid";
		private const string LINE_COLORS = "LineColors";
		private const string PRINT_FIT_METHOD = "PrintFitMethod";
		private const string PRINT_SCALE = "PrintScale";
		private const string FONT = "Font";
		private const string FONT_SIZE = "FontSize";
		private const string SHOW_BOX_ICON = "ShowBoxIcon";
		/// <summary>
		/// This sub-key name is used under both the HKCU root and the HKUserProject root. OptionKey
		/// and UserProjectOptionKey therefore use the same sub-key name but sit in different
		/// storage.
		/// </summary>
		private const string SUB_KEY = "{43AE06BC-C226-4d9e-B428-430794D7E20E}"; //GUID. Application must guarantee to be an unique key on the same root level.
		/// <summary>
		/// The key under this sub-key is reached through IECTextEditOptionKey. Here only the four
		/// monitoring and flow-control colors use it.
		/// </summary>
		private const string IEC_TEXTEDIT_SUB_KEY = "{E364D5B6-081C-495e-B183-7B798ACF5144}";
		private const string MONITORING_FOREGROUND_COLOR = "MonitoringForegroundColor";
		private const string MONITORING_BACKGROUND_COLOR = "MonitoringBackgroundColor";
		private const string FLOW_CONTROL_FOREGROUND_COLOR = "FlowControlForegroundColor";
		private const string FLOW_CONTROL_BACKGROUND_COLOR = "FlowControlBackgroundColor";
		private const string MONITORING_FLOAT_PRECISION = "CFCMonitoringFloatPrecision";
		private const string MONITORING_STRING_LENGTH = "CFCMonitoringStringLength";

		/* user options */
		private const string ALREADY_REMINDED_OBJECTS = "AlreadyRemindedObjects";
		private const string COLLAPSED_MONITORING_ITEMS = "CollapsedMonitoringItems";

		/* state */
		private static bool _bFontChanged = false;
		/// <summary>
		/// The Font and FontSize setters set these flags when a new value differs from the current
		/// one. Nothing in this class clears them.
		/// </summary>
		private static bool _bFontSizeChanged = false;
        /// <summary>
        /// Created once in the static constructor and shared by all four color properties for
        /// invariant-culture string conversion.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter COLOR_CONVERTER;

		static OptionsHelper()
		{
		    COLOR_CONVERTER = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Color));
		}

		public static IList<Guid> AlreadyRemindedObjects
		{
			get
			{
				// When nothing is stored, the getter returns a new empty list that is not saved.
				// Additions to that list are kept only if the list is assigned back through the
				// setter.
				if (UserProjectOptionKey.HasValue(ALREADY_REMINDED_OBJECTS, typeof(IList<Guid>)))
                    return (List<Guid>)UserProjectOptionKey[ALREADY_REMINDED_OBJECTS];

				return new List<Guid>();
			}
			set { UserProjectOptionKey[ALREADY_REMINDED_OBJECTS] = value; }
		}

		public static IList<string> CollapsedMonitoringObjects
		{
			get
			{
				// Same pattern as AlreadyRemindedObjects: a missing value yields an unsaved empty
				// list.
				if (UserProjectOptionKey.HasValue(COLLAPSED_MONITORING_ITEMS, typeof(IList<string>)))
					return (List<string>)UserProjectOptionKey[COLLAPSED_MONITORING_ITEMS];

				return new List<string>();
			}
			set { UserProjectOptionKey[COLLAPSED_MONITORING_ITEMS] = value; }
		}

		public static bool FontChanged
		{
			// True once either the face name or the size has been changed to a different value.
			get { return _bFontChanged || _bFontSizeChanged; }
		}

		public static bool ShowBoxIcon
		{
			// A missing or non-bool value counts as false. The && stops before the cast.
			get { return OptionKey.HasValue(SHOW_BOX_ICON, typeof(bool)) && (bool)OptionKey[SHOW_BOX_ICON]; }
			set { OptionKey[SHOW_BOX_ICON] = value; }
		}

		public static LDictionary<TypeClass, Color> LineColors
		{
			get
			{
				// The value is stored as an ArrayList of LineColorStorage objects. Items of any
				// other type are skipped, and a missing value yields an empty dictionary. Each
				// call builds a new dictionary, so changes to it are saved only through the
				// setter.
				if (OptionKey.HasValue(LINE_COLORS, typeof(ArrayList)))
				{
					LDictionary<TypeClass, Color> h = new LDictionary<TypeClass, Color>();
					
					foreach (object item in (ArrayList)OptionKey[LINE_COLORS])
					{
						if (item is LineColorStorage)
							h[((LineColorStorage)item).Type] = ((LineColorStorage)item).Color;
					}

					return h;
				}

				return new LDictionary<TypeClass, Color>();
			}
			set
			{
				// Replaces the whole stored list: each pair becomes one LineColorStorage. A null
				// dictionary throws in the foreach before anything is written.
				ArrayList list = new ArrayList();

				foreach (KeyValuePair<TypeClass, Color> pair in value)
					list.Add(new LineColorStorage(pair.Key, pair.Value));
					
				OptionKey[LINE_COLORS] = list;
			}
		}

		public static string Font
		{
			get 
			{
				if (OptionKey.HasValue(FONT, typeof(string)))
					return (string)OptionKey[FONT];

				return FontFamily.GenericSansSerif.Name;
            }
			set
			{
				// Compares against the current effective value, whether stored or default. For
				// example, with nothing stored, assigning the generic sans-serif family name
				// writes the value but does not flag a change.
				if (Font != value)
					_bFontChanged = true;

				OptionKey[FONT] = value;
			}
		}

		public static float FontSize
		{
			get 
			{
				if (OptionKey.HasValue(FONT_SIZE, typeof(float)))
					return (float)OptionKey[FONT_SIZE];

				return 8.25f;
			}
			set
			{
				// Same rule as Font: with nothing stored, setting 8.25f writes the value and
				// leaves FontChanged false.
				if (FontSize != value)
					_bFontSizeChanged = true;

				OptionKey[FONT_SIZE] = value;
			}
		}

		public static int PrintFitMethod
		{
			get 
			{ 
				// Values above 1 become 0 on both read and write; negatives are not checked. For
				// example, a stored 2 reads as 0 and a stored 1 reads as 1.
				if (OptionKey.HasValue(PRINT_FIT_METHOD, typeof(int)))
                    return ((int)OptionKey[PRINT_FIT_METHOD] > 1) ? 0 : (int)OptionKey[PRINT_FIT_METHOD];

				return 0;
			}
            set { OptionKey[PRINT_FIT_METHOD] = (value > 1) ? 0 : value; }
		}

		public static float PrintScale
		{
			get 
			{ 
				if (OptionKey.HasValue(PRINT_SCALE, typeof(float)))
					return (float)OptionKey[PRINT_SCALE];

				return 1f;
			}
			set { OptionKey[PRINT_SCALE] = value; }
		}

		public static bool AdviseAdvancedRouting
		{
			get
			{
				// This option is project-scoped and defaults to true when no bool is stored,
				// unlike ShowBoxIcon and DisplayGrid, which default to false.
				if (UserProjectOptionKey.HasValue(ADVISE_ADVANCEDROUTING, typeof(bool)))
					return (bool)UserProjectOptionKey[ADVISE_ADVANCEDROUTING];

				return true;
			}
			set { UserProjectOptionKey[ADVISE_ADVANCEDROUTING] = value; }
		}

		public static bool DisplayGrid
		{
			get { return OptionKey.HasValue(DISPLAY_GRID, typeof(bool)) && (bool)OptionKey[DISPLAY_GRID]; }
			set { OptionKey[DISPLAY_GRID] = value; }
		}

		public static int AutoConnect
		{
			get
			{
				if (OptionKey.HasValue(AUTO_CONNECT, typeof(int)))
					return (int)OptionKey[AUTO_CONNECT];

				// With nothing stored, the getter returns AUTOCONNECT_FIRSTTIME (0), a value
				// distinct from AUTOCONNECT_ENABLED (1) and AUTOCONNECT_DISABLED (2). The setter
				// does not check the range.
				return AUTOCONNECT_FIRSTTIME;
			}
			set { OptionKey[AUTO_CONNECT] = value; }
		}

		public static int DefaultPageWidth
		{
			get
			{
				// Page width, page height and margin are plain ints with defaults of 72, 96 and
				// 12. None is range-checked on write.
				if (OptionKey.HasValue(DEFAULT_PAGE_WIDTH, typeof(int)))
					return (int)OptionKey[DEFAULT_PAGE_WIDTH];

				return 72;
			}
			set { OptionKey[DEFAULT_PAGE_WIDTH] = value; }
		}

		public static int DefaultPageHeight
		{
			get
			{
				if (OptionKey.HasValue(DEFAULT_PAGE_HEIGHT, typeof(int)))
					return (int)OptionKey[DEFAULT_PAGE_HEIGHT];

				return 96;
			}
			set { OptionKey[DEFAULT_PAGE_HEIGHT] = value; }
		}

		public static int DefaultMarginWidth
		{
			get
			{
				if (OptionKey.HasValue(DEFAULT_MARGIN_WIDTH, typeof(int)))
					return (int)OptionKey[DEFAULT_MARGIN_WIDTH];

				return 12;
			}
			set { OptionKey[DEFAULT_MARGIN_WIDTH] = value; }
		}

		public static Color FlowControlForegroundColor
		{
			get
			{
				// Stored as an invariant-culture string in the IEC text-edit sub-key. A missing or
				// non-string value yields the default, here black.
				if (IECTextEditOptionKey.HasValue(FLOW_CONTROL_FOREGROUND_COLOR, typeof(string)))
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)IECTextEditOptionKey[FLOW_CONTROL_FOREGROUND_COLOR]);

				return Color.Black;
			}
			set { IECTextEditOptionKey[FLOW_CONTROL_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color FlowControlBackgroundColor
		{
			get
			{
				if (IECTextEditOptionKey.HasValue(FLOW_CONTROL_BACKGROUND_COLOR, typeof(string)))
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)IECTextEditOptionKey[FLOW_CONTROL_BACKGROUND_COLOR]);

				return Color.PaleGreen;
			}
			set { IECTextEditOptionKey[FLOW_CONTROL_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color MonitoringForegroundColor
		{
			get
			{
				if (IECTextEditOptionKey.HasValue(MONITORING_FOREGROUND_COLOR, typeof(string)))
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)IECTextEditOptionKey[MONITORING_FOREGROUND_COLOR]);

				return Color.Black;
			}
            set { IECTextEditOptionKey[MONITORING_FOREGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static Color MonitoringBackgroundColor
		{
			get
			{
				if (IECTextEditOptionKey.HasValue(MONITORING_BACKGROUND_COLOR, typeof(string)))
					return (Color)COLOR_CONVERTER.ConvertFromInvariantString((string)IECTextEditOptionKey[MONITORING_BACKGROUND_COLOR]);

				return Color.PeachPuff;
			}
			set { IECTextEditOptionKey[MONITORING_BACKGROUND_COLOR] = COLOR_CONVERTER.ConvertToInvariantString(value); }
		}

		public static int MonitoringFloatPrecision
		{
			get
			{
				// Unlike the monitoring colors, this value lives in the editor's own per-user
				// sub-key, not the IEC text-edit one. It defaults to 3, and MonitoringStringLength
				// defaults to 10.
				if (OptionKey.HasValue(MONITORING_FLOAT_PRECISION, typeof(int)))
					return (int)OptionKey[MONITORING_FLOAT_PRECISION];

				return 3;
			}
			set { OptionKey[MONITORING_FLOAT_PRECISION] = value; }
		}

		public static int MonitoringStringLength
		{
			get
			{
				if (OptionKey.HasValue(MONITORING_STRING_LENGTH, typeof(int)))
					return (int)OptionKey[MONITORING_STRING_LENGTH];

				return 10;
			}
			set { OptionKey[MONITORING_STRING_LENGTH] = value; }
		}

		#region [Properties] ...........................................................................

		public static IOptionKey OptionKey
		{
			// Public, unlike the project-scoped key below, so other classes can read and write
			// this sub-key directly. Each access goes through CreateSubKey again.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(SUB_KEY); }
		}

		private static IOptionKey UserProjectOptionKey
		{
			// The per-user-project counterpart of OptionKey. It holds the reminded objects, the
			// collapsed monitoring items and the advanced-routing advice flag.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKUserProject).CreateSubKey(SUB_KEY); }
		}

		internal static IOptionKey IECTextEditOptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(IEC_TEXTEDIT_SUB_KEY); }
		}

		#endregion

		#region [Constants] ............................................................................

		public const int AUTOCONNECT_FIRSTTIME = 0;	// application startup
		public const int AUTOCONNECT_ENABLED = 1;	// user choose: enable
		public const int AUTOCONNECT_DISABLED = 2;	// user choose: disable

		#endregion
	}

	#endregion

    #region [SmartCodingOptionsHelper] class

    /// <summary>
    /// Five switches default to true when no bool is stored, using the !HasValue || form.
    /// IntelliSenseWithNamespace and CoolIntelliSense default to false, using the HasValue
    /// &amp;&amp; form.
    /// </summary>
    internal abstract class SmartCodingOptionsHelper
    {
        private static readonly string ENABLE_AUTODECLARE = "EnableAutoDeclare";
        private static readonly string ENABLE_INTELLISENSE = "EnableIntelliSense";
        private static readonly string ENABLE_COOLINTELLISENSE = "EnableCoolIntelliSense";
        private static readonly string ENABLE_AUTOFORMAT = "EnableAutoFormat";
        /// <summary>
        /// This sub-key is separate from OptionsHelper's, so these switches have their own area
        /// under the HKCU root.
        /// </summary>
        private static readonly string SUB_KEY = "{24F0D403-55B9-41af-A07F-8C46BDAEEF8E}"; //GUID. Application must guarantee to be an unique key on the same root level.

        private static readonly string ENABLE_FBAUTONAME = "EnableFBAutoNames";
        private static readonly string ENABLE_PRECOMCHECK = "EnablePrecomCheck";
        private static readonly string ENABLE_INTELLISENSEWITHNAMESPACE = "EnableIntelliSenseWithNamespace";

        public static bool EnableIntelliSenseWithNamespace
        {
            get { return OptionKey.HasValue(ENABLE_INTELLISENSEWITHNAMESPACE, typeof(bool)) && (bool)OptionKey[ENABLE_INTELLISENSEWITHNAMESPACE]; }
            set { OptionKey[ENABLE_INTELLISENSEWITHNAMESPACE] = value; }
        }

        public static bool EnablePreCompileCheck
        {
            // Defaults to true: a missing or non-bool value makes the || short-circuit before the
            // cast.
            get { return !OptionKey.HasValue(ENABLE_PRECOMCHECK, typeof(bool)) || (bool)OptionKey[ENABLE_PRECOMCHECK]; }
            set { OptionKey[ENABLE_PRECOMCHECK] = value; }
        }

        public static bool EnableFBAutoName
        {
            get { return !OptionKey.HasValue(ENABLE_FBAUTONAME, typeof(bool)) || (bool)OptionKey[ENABLE_FBAUTONAME]; }
            set { OptionKey[ENABLE_FBAUTONAME] = value; }
        }

        public static bool EnableAutoDeclare
        {
            get { return !OptionKey.HasValue(ENABLE_AUTODECLARE, typeof(bool)) || (bool)OptionKey[ENABLE_AUTODECLARE]; }
            set { OptionKey[ENABLE_AUTODECLARE] = value; }
        }

        public static bool EnableIntelliSense
        {
            get { return !OptionKey.HasValue(ENABLE_INTELLISENSE, typeof(bool)) || (bool)OptionKey[ENABLE_INTELLISENSE]; }
            set { OptionKey[ENABLE_INTELLISENSE] = value; }
        }

        public static bool EnableCoolIntelliSense
        {
            // Defaults to false: the && stops before the cast when no bool is stored.
            get { return OptionKey.HasValue(ENABLE_COOLINTELLISENSE, typeof(bool)) && (bool)OptionKey[ENABLE_COOLINTELLISENSE]; }
            set { OptionKey[ENABLE_COOLINTELLISENSE] = value; }
        }

        public static bool EnableAutoFormat
        {
            get { return !OptionKey.HasValue(ENABLE_AUTOFORMAT, typeof(bool)) || (bool)OptionKey[ENABLE_AUTOFORMAT]; }
            set { OptionKey[ENABLE_AUTOFORMAT] = value; }
        }

        private static IOptionKey OptionKey
        {
            get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKCU).CreateSubKey(SUB_KEY); }
        }
    }


    #endregion

	#region [OptionsEditorView] class

	/// <summary>
	/// Helper class to manage options on editor views
	/// </summary>
	internal abstract class OptionsEditorView
	{
		/// <summary>
		/// ElreVia registry sub-key
		/// </summary>
		public static readonly string SUB_KEY = "{6C1303D4-057D-44B9-A260-B46562675D4E}"; //GUID. Application must guarantee to be an unique key on the same root level.

		private static readonly string ZOOM_FACTOR = "ZoomFactor";

		private static IOptionKey OptionKey
		{
			// Project-scoped root. Each editor view's settings sit in a child key under it, named
			// by the object's guid string.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.HKUserProject).CreateSubKey(SUB_KEY); }			
		}

		private static IOptionKey GetOptionKeyObjectGuid(string stGuid)
		{
			return OptionKey.CreateSubKey(stGuid);
		}
		/// <summary>
		/// Get the zoom factor for the specified guid
		/// </summary>
		public static float GetZoomFactor(Guid guid)
		{
			string stGuid = guid.ToString();
			float fZoomFactor = 1;

			// GetOptionKeyObjectGuid, and with it CreateSubKey, runs once for the check and again
			// for the read, so even a plain lookup goes through CreateSubKey for that guid. An
			// absent or non-float value gives 1.
			if (GetOptionKeyObjectGuid(stGuid).HasValue(ZOOM_FACTOR, typeof(float)))
			{
				return (float)GetOptionKeyObjectGuid(stGuid)[ZOOM_FACTOR];
			}
			return fZoomFactor;
		}

		/// <summary>
		/// Set the zoom factor for the specified guid
		/// </summary>
		public static void SetZoomFactor(Guid guid, float fZoomFactor)
		{
			string stGuid = guid.ToString();
			// Writes into the guid's child key. For example, SetZoomFactor(g, 1.5f) followed by
			// GetZoomFactor(g) returns 1.5.
			GetOptionKeyObjectGuid(stGuid)[ZOOM_FACTOR] = fZoomFactor;
		}

		public static void RemoveObject(Guid stGuid)
		{
			// Deletes the child key named by the guid string, the same name SetZoomFactor writes
			// to.
			OptionKey.DeleteSubKey(stGuid.ToString());
		}

		public static Guid[] GetAllEditorViews
		{
			get
			{
				// Lists the child key names under the project sub-key and parses each one with
				// Guid.Parse, which throws FormatException if any name is not a guid. With no
				// children, the result is an empty array.
				string[] s = OptionKey.SubKeyNames;
				if (s.Any())
				{
					return s.Select(stGuid => Guid.Parse(stGuid)).ToArray();
				}
				else
				{
					return new Guid[]{};
				}
			} 
		}
	}

	#endregion
}
