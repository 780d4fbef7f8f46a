/// <summary>
/// Holds release version strings as compile-time constants. The assembly version and file version
/// attributes both read CurrentVersion, whose value, like CurrentStage and CurrentTarget, matches
/// the V400 entries, so changing the stamped version means editing the Current constants.
/// </summary>
internal static class Versions
{
    internal const string V360 = "3.60.300.00";
    internal const string V361 = "3.61.300.00";
    internal const string V362 = "3.62.300.00";
    internal const string V363 = "3.63.300.00";
    internal const string V370 = "3.70.300.00";
    internal const string V371 = "3.71.300.00";
    internal const string V375 = "3.75.300.00";
    internal const string V376 = "3.76.300.00";
    internal const string V377 = "3.77.201.00";

    internal const string V400_Version = "4.0.0.20";
    internal const string V400_Stage = "beta";
    internal const string V400_Target = "4.0.0.20";

    internal const string CurrentVersion = "4.0.0.20";
    internal const string CurrentStage = "beta";
    internal const string CurrentTarget = "4.0.0.20";
}
