/*
 * Reads and writes the SFC build options and per-flag settings in a named option subkey, supplying
 * a default whenever a value is absent or stored with another type. Each access resolves the
 * subkey again: the project-level subkey if the project root already has one, otherwise the
 * plugin-level one. Setters write to that same scope, so before a project subkey exists, writes go
 * to the plugin-wide store. Flags map to storage key names by enum value, through two parallel
 * name tables. GetOptionsObjectToModify separately makes sure a project holds the settings
 * workspace object before returning it for editing.
 */
namespace PELTELOR.ElreVia.SFCObject {
    using System;
    using PELTELOR.ElreVia.Core.Options;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.WorkspaceObject;

    internal abstract class OptionsHelper {
	// Fields
	public static readonly string LIBRARY_TITLE = "LibraryTitle";
	public static readonly string LIBRARY_COMPANY = "LibraryCompany";
	public static readonly string LIBRARY_VERSION = "LibraryVersion";
	public static readonly string LIBRARY_NAMESPACE = "LibraryNamespace";
	public static readonly string CALCACTIVETRANSONLY = "CalcActiveTransOnly";
	private static readonly string USEDEFAULTS = "UseDefaults";
	/// <summary>
	/// Indexed by (int)Flags. Entry 12 is a placeholder that keeps indices 13 to 16 aligned with
	/// the enum, which skips 12. The 17 entries match Flags.Count.
	/// </summary>
	private static readonly string[] FLAGS_USE = new string[] {
	    "FlagUseEnableLimit", "FlagUseInit", "FlagUseReset", "FlagUseQuitError", "FlagUsePause",
	    "FlagUseError", "FlagUseTrans", "FlagUseErrorStep", "FlagUseErrorPOU", "FlagUseCurrentStep",
	    "FlagUseTip", "FlagUseTipMode", "DUMMY", "FlagUseSFCErrorAnalyzation", "FlagUseSFCErrorAnalyzationTable",
	    "FlagUseCurrentSteps", "FlagUseMetaSteps"
	};
	/// <summary>
	/// Same layout as FLAGS_USE, so one Flags value selects matching "Use" and "Declare" key names.
	/// </summary>
	private static readonly string[] FLAGS_DECLARE = new string[] {
	    "FlagDeclareEnableLimit", "FlagDeclareInit", "FlagDeclareReset", "FlagDeclareQuitError", "FlagDeclarePause",
	    "FlagDeclareError", "FlagDeclareTrans", "FlagDeclareErrorStep", "FlagDeclareErrorPOU", "FlagDeclareCurrentStep",
	    "FlagDeclareTip", "FlagDeclareTipMode", "DUMMY", "FlagDeclareSFCErrorAnalyzation", "FlagDeclareSFCErrorAnalyzationTable",
	    "FlagDeclareCurrentSteps", "FlagDeclareMetaSteps"
	};
	public static readonly bool DEFAULT_CALCACTIVETRANSONLY = false;
	public static readonly bool DEFAULT_USEDEFAULTS = true;
	public static readonly string SUB_KEY = "{F66C7017-BDD8-4114-926C-81D6D687E35F}";
	public static readonly Guid GUID_WORKSPACE_OBJECT = new Guid("{6470A90F-B7CB-43ac-9AE5-94B2338B4573}");

	// Properties
	public static string LibraryTitle {
	    get {
		// A value stored with a type other than string counts as absent, so the library default is
		// returned instead of failing the cast.
		if (OptionKey.HasValue(LIBRARY_TITLE, typeof(string))) {
		    return (string)OptionKey[LIBRARY_TITLE];
		}
		return IecSfcLibHelper.Title;
	    }
	    set { OptionKey[LIBRARY_TITLE] = value; }
	}

	public static string LibraryCompany {
	    get {
		if (OptionKey.HasValue(LIBRARY_COMPANY, typeof(string))) {
		    return (string)OptionKey[LIBRARY_COMPANY];
		}
		return IecSfcLibHelper.Company;
	    }
	    set { OptionKey[LIBRARY_COMPANY] = value; }
	}

	public static string LibraryVersion {
	    get {
		if (OptionKey.HasValue(LIBRARY_VERSION, typeof(string))) {
		    return (string)OptionKey[LIBRARY_VERSION];
		}
		return IecSfcLibHelper.Version;
	    }
	    set { OptionKey[LIBRARY_VERSION] = value; }
	}

	public static string LibraryNamespace {
	    get {
		if (OptionKey.HasValue(LIBRARY_NAMESPACE, typeof(string))) {
		    return (string)OptionKey[LIBRARY_NAMESPACE];
		}
		return IecSfcLibHelper.DefaultNamespace;
	    }
	    set { OptionKey[LIBRARY_NAMESPACE] = value; }
	}

	public static bool CalcActiveTransOnly {
	    get {
		if (OptionKey.HasValue(CALCACTIVETRANSONLY, typeof(bool))) {
		    return (bool)OptionKey[CALCACTIVETRANSONLY];
		}
		return DEFAULT_CALCACTIVETRANSONLY;
	    }
	    set { OptionKey[CALCACTIVETRANSONLY] = value; }
	}

	public static bool UseDefaults {
	    get {
		if (OptionKey.HasValue(USEDEFAULTS, typeof(bool))) {
		    return (bool)OptionKey[USEDEFAULTS];
		}
		return DEFAULT_USEDEFAULTS;
	    }
	    set { OptionKey[USEDEFAULTS] = value; }
	}

	/// <summary>
	/// Calls GetRootKey on the project root twice: once to test for SUB_KEY and once to obtain it.
	/// </summary>
	private static IOptionKey OptionKey {
	    get {
		if (APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).HasSubKey(SUB_KEY)) {
		    return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Project).CreateSubKey(SUB_KEY);
		}
		return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Plugin).CreateSubKey(SUB_KEY);
	    }
	}

	// Methods
	public static bool GetFlagUse(global::PELTELOR.ElreVia.SFCObject.Flags flag) {
	    // A missing or non-bool entry reads as false, so a flag is not used unless it was
	    // explicitly set to true.
	    return OptionKey.HasValue(FLAGS_USE[(int)flag], typeof(bool)) && (bool)OptionKey[FLAGS_USE[(int)flag]];
	}

	public static void SetFlagUse(global::PELTELOR.ElreVia.SFCObject.Flags flag, bool bValue) {
	    OptionKey[FLAGS_USE[(int)flag]] = bValue;
	}

	public static bool GetFlagDeclare(global::PELTELOR.ElreVia.SFCObject.Flags flag) {
	    // Reversed default compared with GetFlagUse: a missing or non-bool entry reads as true. A
	    // fresh store therefore reports Declare = true and Use = false for every flag.
	    return !OptionKey.HasValue(FLAGS_DECLARE[(int)flag], typeof(bool)) || (bool)OptionKey[FLAGS_DECLARE[(int)flag]];
	}

	public static void SetFlagDeclare(global::PELTELOR.ElreVia.SFCObject.Flags flag, bool bValue) {
	    OptionKey[FLAGS_DECLARE[(int)flag]] = bValue;
	}

	/// <summary>
	/// Adds the workspace object at the top level (parent Guid.Empty) named "Project Settings" only
	/// when the project lacks it, so repeated calls reuse one object.
	/// </summary>
	public static IMetaObject GetOptionsObjectToModify(int nProjectHandle) {
	    if (!APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, GUID_WORKSPACE_OBJECT)) {
		IWorkspaceObject workspaceObject = APEnvironment.CreateWorkspaceObject();
		APEnvironment.ObjectMgr.AddObject(nProjectHandle, Guid.Empty, GUID_WORKSPACE_OBJECT, (IObject)workspaceObject, "Project Settings", -1);
	    }
	    return APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, GUID_WORKSPACE_OBJECT);
	}

	// Nested Types
	public enum Flags {
	    EnableLimit = 0,
	    Init = 1,
	    Reset = 2,
	    QuitError = 3,
	    Pause = 4,
	    Error = 5,
	    Trans = 6,
	    ErrorStep = 7,
	    ErrorPOU = 8,
	    CurrentStep = 9,
	    Tip = 10,
	    TipMode = 11,
	    SFCErrorAnalyzation = 13,
	    SFCErrorAnalyzationTable = 14,
	    CurrentSteps = 15,
	    MetaSteps = 16,
	    Count = 17
	}
    }
}
