/*
 * Keeps the CANOPEN_ compiler defines in an application's build property in step with a set of CAN
 * features. TryUpdateCompilerDefines reads the application object and parses its current defines
 * with ParseCompilerDefines into features plus the defines it does not recognise. Only when the
 * parsed features differ from the requested ones does it open the object for modification and
 * write the string produced by GenerateCompilerDefines. The project handle and application Guid
 * passed to the constructor select the object for every update.
 */
using System;
using System.Collections.Generic;
using System.Text;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceIdentification;
using PELTELOR.ElreVia.CANopenCommon;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
  // CANFeatures: see CanFeatures.cs.

  /// <summary>
  /// Manages all required actions to update the compiler defines of a application.
  /// </summary>
  public class CompilerDefinesManager
  {
    /// <summary>
    /// Prefix to the compiler defines.
    /// </summary>
    public static readonly string COMPILER_DEFINES_PREFIX = "CANOPEN_";

    /// <summary>
    /// Disables syncronzation.
    /// </summary>
    public static readonly string COMPILE_NOSYNC = COMPILER_DEFINES_PREFIX + "NO_SYNC";

    /// <summary>
    /// Disables sync producing synch. PDOs.
    /// </summary>
    public static readonly string COMPILE_NOSYNCPDOS = COMPILER_DEFINES_PREFIX + "NO_SYNCPDOS";

    /// <summary>
    ///  Disables cyclic producing async PDOs.
    /// </summary>
    public static readonly string COMPILE_NOASYNCPDOS = COMPILER_DEFINES_PREFIX + "NO_ASYNCPDOS";

    /// <summary>
    /// Disables heartbeat producing.
    /// </summary>
    public static readonly string COMPILE_NOHEARTBEATPRODUCING = COMPILER_DEFINES_PREFIX + "NO_HEARTBEATPRODUCING";

    /// <summary>
    /// Disables heart consuming.
    /// </summary>
    public static readonly string COMPILE_NOHEARTBEAT = COMPILER_DEFINES_PREFIX + "NO_HEARTBEAT";

    /// <summary>
    /// Disables nodeguarding.
    /// </summary>
    public static readonly string COMPILE_NONODEGUARDING = COMPILER_DEFINES_PREFIX + "NO_NODEGUARDING";

    /// <summary>
    /// Disables modular device support.
    /// </summary>
    public static readonly string COMPILE_NOMODULARDEVICES = COMPILER_DEFINES_PREFIX + "NO_MODULARDEVICES";

    /// <summary>
    /// Disables device scanning.
    /// </summary>
    public static readonly string COMPILE_NODEVICESCAN = COMPILER_DEFINES_PREFIX + "NO_DEVICESCAN";

    /// <summary>
    /// Disables diagstring scanning.
    /// </summary>
    public static readonly string COMPILE_NODIAGSTRINGS = COMPILER_DEFINES_PREFIX + "NO_DIAGSTRINGS";

    /// <summary>
    /// Disables time producing.
    /// </summary>
    public static readonly string COMPILE_NOTIME = COMPILER_DEFINES_PREFIX + "NO_TIMEPRODUCING";

    /// <summary>
    /// Enables redundancy.
    /// </summary>
    public static readonly string COMPILE_REDUNDANCY = COMPILER_DEFINES_PREFIX + "REDUNDANCY";

    /// <summary>
    /// Both identifiers are fixed at construction, and each TryUpdateCompilerDefines call opens the
    /// object afresh from them.
    /// </summary>
    private readonly int _nProjectHandle;
    private readonly Guid _ApplicationGuid;
    private readonly List<string> lstAvailableDefines;

    /// <summary>
    /// Initializes a new instance of the <see cref="CompilerDefinesManager"/> class.
    /// </summary>
    /// <param name="nProjectHandle">Projecthandle.</param>
    /// <param name="ApplicationGuid">Guid of the application.</param>
    public CompilerDefinesManager(int nProjectHandle, Guid ApplicationGuid) {
      _nProjectHandle = nProjectHandle;
      _ApplicationGuid = ApplicationGuid;

      lstAvailableDefines = new List<string>();
      lstAvailableDefines.Add(COMPILE_NOSYNC);
      lstAvailableDefines.Add(COMPILE_NOSYNCPDOS);
      lstAvailableDefines.Add(COMPILE_NOASYNCPDOS);
      lstAvailableDefines.Add(COMPILE_NOHEARTBEATPRODUCING);
      lstAvailableDefines.Add(COMPILE_NOHEARTBEAT);
      lstAvailableDefines.Add(COMPILE_NONODEGUARDING);
      lstAvailableDefines.Add(COMPILE_NOMODULARDEVICES);
      lstAvailableDefines.Add(COMPILE_NODEVICESCAN);
      lstAvailableDefines.Add(COMPILE_NODIAGSTRINGS);
      lstAvailableDefines.Add(COMPILE_NOTIME);
      lstAvailableDefines.Add(COMPILE_REDUNDANCY);
    }

    /// <summary>
    /// Tries the update compiler defines.
    /// </summary>
    /// <param name="features">CAN features.</param>
    /// <param name="errorText">The error text.</param>
    /// <returns>Returns false if failed otherwise true.</returns>
    public bool TryUpdateCompilerDefines(CANFeatures features, out string errorText) {
      // On any exception the result stays false and errorText carries the exception message; on
      // success errorText is empty.
      errorText = string.Empty;
      bool bReturn = false;
      IMetaObject metaApplication = null;
      try
      {
        metaApplication = APEnvironment.ObjectMgr.GetObjectToRead(_nProjectHandle, _ApplicationGuid);

        // When the application has no build property yet, a new one is created, and it is added to
        // the object only if a write turns out to be needed.
        IBuildProperty build = metaApplication.GetProperty(APEnvironment.BuildPropertyTypeGuid) as IBuildProperty;
        if (build == null) {
          build = APEnvironment.CreateBuildProperty();
        }

        List<string> currentDefines;
        // Unrecognised defines come back in currentDefines, so they are kept in the rewritten
        // string ahead of the generated CANOPEN_ ones.
        CANFeatures currentCANFeatures = ParseCompilerDefines(build.CompilerDefines, out currentDefines);

        if (!features.bConditionalCompile || !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 0, 0)) {
          features.EnableAllFeatures();
        }

        // The object is opened for modification only when something changes, so an unchanged set
        // of defines leaves the application untouched and still reports success.
        if (!currentCANFeatures.Equals(features)) {
          // The build property taken from the read copy is updated and attached to the modifiable
          // object.
          metaApplication = APEnvironment.ObjectMgr.GetObjectToModify(_nProjectHandle, _ApplicationGuid);
          build.CompilerDefines = GenerateCompilerDefines(features, currentDefines);
          metaApplication.AddProperty(build);
          bReturn = true;
        } else {
          bReturn = true;
        }
      }
      catch (Exception ex)
      {
        errorText = ex.Message;
      }
      finally
      {
        // Commits the object whenever it was opened for modification, including when an exception
        // was thrown after GetObjectToModify.
        if (metaApplication != null && metaApplication.IsToModify)
        {
          APEnvironment.ObjectMgr.SetObject(metaApplication, true);
        }
      }
      return bReturn;
    }
   
    /// <summary>
    /// Parse a given string for compiler defines.
    /// </summary>
    /// <param name="stCompilerDefines">Defines to parse.</param>
    /// <param name="lstCurrentDefines">The user defined defines.</param>
    /// <returns>A <see cref="CANFeatures"/> object with all parsed features.</returns>
    public CANFeatures ParseCompilerDefines(string stCompilerDefines, out List<string> lstCurrentDefines)
    {
      CANFeatures features = new CANFeatures();
      List<string> lstUnknownDefines = new List<string>();

      // Parsing starts from all features enabled; each recognised define switches one feature off,
      // except CANOPEN_REDUNDANCY, which switches redundancy on.
      features.EnableAllFeatures();

      // Example: " canopen_no_sync, MyDef ,," splits into "canopen_no_sync", " MyDef ", "" and "".
      // The first matches COMPILE_NOSYNC after upper-casing and clears bSyncProducing, "MyDef" is
      // kept as an unknown define in its original case, and the empty entries are dropped. A null
      // string throws here, which TryUpdateCompilerDefines turns into a false result carrying the
      // exception message.
      string[] arrDefines = stCompilerDefines.Trim().Split(',');
      foreach (string define in arrDefines) {
        // Matching ignores case and surrounding spaces because each entry is trimmed and
        // upper-cased before it is compared with the upper-case constants.
        string testdefine = define.Trim().ToUpperInvariant();
        if (testdefine.Equals(COMPILE_NODEVICESCAN)) {
          features.bDeviceScan = false;
        } else if (testdefine.Equals(COMPILE_NOHEARTBEAT)) {
          features.bHeartbeat = false;
        } else if (testdefine.Equals(COMPILE_NOHEARTBEATPRODUCING)) {
          features.bHeartbeatProducing = false;
        } else if (testdefine.Equals(COMPILE_NOMODULARDEVICES)) {
          features.bModularDevices = false;
        } else if (testdefine.Equals(COMPILE_NONODEGUARDING)) {
          features.bNodeguarding = false;
        } else if (testdefine.Equals(COMPILE_NOSYNCPDOS)) {
          features.bSyncPDOs = false;
        } else if (testdefine.Equals(COMPILE_NOASYNCPDOS)) {
          features.bAsyncPDOs = false;
        } else if (testdefine.Equals(COMPILE_NOSYNC)) {
          features.bSyncProducing = false;
        } else if (testdefine.Equals(COMPILE_NODIAGSTRINGS)) {
          features.bDiagStrings = false;
        } else if (testdefine.Equals(COMPILE_NOTIME)) {
          features.bTimeProducing = false;
        } else if (testdefine.Equals(COMPILE_REDUNDANCY)) {
          features.bRedundancy = true;
        } else {
          if (!string.IsNullOrWhiteSpace(testdefine)) {
            lstUnknownDefines.Add(define.Trim());
          }
        }
      }

      lstCurrentDefines = lstUnknownDefines;
      return features;
    }
    
    /// <summary>
    /// Generates the compiler defines string.
    /// </summary>
    /// <param name="features">CAN features.</param>
    /// <param name="lstAdditionalDefines">Additional defines to add to the CANOPEN ones.</param>
    /// <returns>System.String.</returns>
    public string GenerateCompilerDefines(CANFeatures features, List<string> lstAdditionalDefines)
    {
      // The list passed in is extended in place with the CANOPEN_ defines, so afterwards the
      // caller's list holds them too.
      StringBuilder strBuilder = new StringBuilder(string.Empty);

      // After the additional defines, the generated ones follow a fixed order: device scan,
      // heartbeat, heartbeat producing, modular devices, nodeguarding, sync PDOs, async PDOs,
      // sync, diag strings, time, and then redundancy.
      if (!features.bDeviceScan) {
        lstAdditionalDefines.Add(COMPILE_NODEVICESCAN);
      }
      if (!features.bHeartbeat) {
        lstAdditionalDefines.Add(COMPILE_NOHEARTBEAT);
      }
      if (!features.bHeartbeatProducing) {
        lstAdditionalDefines.Add(COMPILE_NOHEARTBEATPRODUCING);
      }
      if (!features.bModularDevices) {
        lstAdditionalDefines.Add(COMPILE_NOMODULARDEVICES);
      }
      if (!features.bNodeguarding) {
        lstAdditionalDefines.Add(COMPILE_NONODEGUARDING);
      }
      if (!features.bSyncPDOs) {
        lstAdditionalDefines.Add(COMPILE_NOSYNCPDOS);
      }
      if (!features.bAsyncPDOs) {
        lstAdditionalDefines.Add(COMPILE_NOASYNCPDOS);
      }
      if (!features.bSyncProducing) {
        lstAdditionalDefines.Add(COMPILE_NOSYNC);
      }
      if (!features.bDiagStrings) {
        lstAdditionalDefines.Add(COMPILE_NODIAGSTRINGS);
      }
      if (!features.bTimeProducing) {
        lstAdditionalDefines.Add(COMPILE_NOTIME);
      }

      if (features.bRedundancy) {
        lstAdditionalDefines.Add(COMPILE_REDUNDANCY);
      }

      // Example: additional defines ["MyDef"] with bSyncProducing false, bRedundancy true and the
      // other features on give "MyDef, CANOPEN_NO_SYNC, CANOPEN_REDUNDANCY"; an empty list with
      // all features on and redundancy off gives an empty string.
      foreach (string str in lstAdditionalDefines) {
        if (strBuilder.Length > 0) {
          strBuilder.Append(", ");
        }
        strBuilder.Append(str);
      }
      return strBuilder.ToString();
    }
  }
}
