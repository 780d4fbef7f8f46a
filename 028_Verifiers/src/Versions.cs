/// <summary>
/// Release version strings. The four parts of the older releases follow the pattern 3.xx.300.00,
/// except V377.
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
    /// The 4.0 release and its target ELREVIA version use the same number string.
    /// </summary>
    public const string V400_Version = "4.0.0.20";
    public const string V400_Stage = "beta";
    public const string V400_Target = "4.0.0.20";

    /// <summary>
    /// Gets the current release version.
    /// </summary>
    public const string CurrentVersion = V400_Version;

    /// <summary>
    /// Gets the current release stage.
    /// </summary>
    public const string CurrentStage = V400_Stage;

    /// <summary>
    /// Gets the Target ELREVIA Version
    /// </summary>
    public const string CurrentTarget = V400_Target;
}
