/*
 * Holds version, stage and target strings as compile-time constants. The Current* constants point
 * at the V400 entries, so changing which release is reported means repointing those three lines.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;

internal static class Versions {
    public const string V360 = "3.60.300.00";
    public const string V361 = "3.61.300.00";
    public const string V362 = "3.62.300.00";
    public const string V363 = "3.63.300.00";
    public const string V370 = "3.70.300.00";
    public const string V371 = "3.71.300.00";
    public const string V375 = "3.75.300.00";
    public const string V376 = "3.76.300.00";
    public const string V377 = "3.77.201.00";
    public const string V400_Version = "4.0.0.20";
    public const string V400_Stage = "beta";
    public const string V400_Target = "4.0.0.20";
    /// <summary>
    /// Because these are const, the compiler copies their values into the code that references
    /// them, so a change takes effect only after that code is rebuilt.
    /// </summary>
    public const string CurrentVersion = V400_Version;
    public const string CurrentStage = V400_Stage;
    public const string CurrentTarget = V400_Target;
}
