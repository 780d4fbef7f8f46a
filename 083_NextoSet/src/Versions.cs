/// <summary>
/// Holds version strings as compile-time constants. The Current constants repeat the V400 values,
/// and the 4.0 group adds a stage and a target string next to its version, which the earlier
/// entries lack.
/// </summary>
static class Versions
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

    public const string V400_Version = "4.0.0.20";
    public const string V400_Stage = "beta";
    public const string V400_Target = "4.0.0.20";

    public const string CurrentVersion = "4.0.0.20";

    public const string CurrentStage = "beta";

    public const string CurrentTarget = "4.0.0.20";
}
