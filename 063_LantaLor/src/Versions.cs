using Evsatro.Utilities;

/// <summary>
/// Release Versions
/// </summary>
internal static class Versions
{
    public const string V360 = "3.60.300.00";

    public const string V361 = "3.61.300.00";

    public const string V362 = "3.62.300.00";

    public const string V363 = "3.63.300.00";

    public const string V370 = "3.70.300.00";

    public const string V371 = "3.71.300.00";

    public const string V375 = "3.75.300.00";
    
    public const string V376 = "3.76.300.00";

    public const string V377 = "3.77.201.00";

    /// <summary>
    /// Only the V400 constants feed the Current values below; the other versions are not referenced
    /// in this class. Moving to a new release means repointing CurrentVersion, CurrentStage and
    /// CurrentTarget.
    /// </summary>
    public const string V400_Version = "4.0.0.20";

    public const string V400_Stage = "beta";

    public const string V400_Target = "4.0.0.20";

    /// <summary>
    /// Current version of type: Evsatro.Utilities.Version.
    /// </summary>
    public const string CurrentVersion = V400_Version;

    /// <summary>
    /// Current stage of type: Evsatro.Utilities.Version.
    /// </summary>
    public const string CurrentStage = V400_Stage;

    /// <summary>
    /// Target moment to version and release of type: Evsatro.Utilities.Version.
    /// </summary>
    public const string CurrentTarget = V400_Target;
}
