/*
 * Suppresses two analysis rules for the whole assembly and defines version strings as constants.
 * The Current constants point at the V400 values, so changing the current release means pointing
 * those three at other constants.
 */
using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Microsoft.Maintainability", "CA1507:UseNamesOfPlaceholdersDefinedInDocumentation", Justification = "Must be safe with difference culture.")]
[assembly: SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "Must be safe with difference culture.")]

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
    public const string V400_Version = "4.0.0.20";
    public const string V400_Stage = "beta";
    public const string V400_Target = "4.0.0.20";

    /// <summary>
    /// Version and target hold the same text, and the stage is a separate label.
    /// </summary>
    public const string CurrentVersion = V400_Version;
    public const string CurrentStage = V400_Stage;
    public const string CurrentTarget = V400_Target;
}
