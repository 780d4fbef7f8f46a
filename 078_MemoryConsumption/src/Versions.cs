using System;

/// <summary>
/// Versions class containing the versions of Memoryconsumption.
/// </summary>
static class Versions
{
    /// <summary>
    /// Version 3.60.300.00.
    /// </summary>
    public const string V360 = "3.60.300.00";
    /// <summary>
    /// Version 3.61.300.00.
    /// </summary>
    public const string V361 = "3.61.300.00";
    /// <summary>
    /// Version 3.62.300.00.
    /// </summary>
    public const string V362 = "3.62.300.00";
    /// <summary>
    /// Version 3.63.300.00.
    /// </summary>
    public const string V363 = "3.63.300.00";
    /// <summary>
    /// Version 3.70.300.00.
    /// </summary>
    public const string V370 = "3.70.300.00";
    /// <summary>
    /// Version 3.71.300.00.
    /// </summary>
    public const string V371 = "3.71.300.00";
    /// <summary>
    /// Version 3.75.300.00.
    /// </summary>
    public const string V375 = "3.75.300.00";
    /// <summary>
    /// Version 3.76.300.00.
    /// </summary>
    public const string V376 = "3.76.300.00";
    /// <summary>
    /// Version 3.77.201.00.
    /// </summary>
    public const string V377 = "3.77.201.00";
    /// <summary>
    /// Version 4.0.0.20.
    /// </summary>
    public const string V400_Version = V400_Target;
    /// <summary>
    /// Version stage beta.
    /// </summary>
    public const string V400_Stage = "beta";
    /// <summary>
    /// Version 4.0.0.20.
    /// </summary>
    public const string V400_Target = "4.0.0.20";
    /// <summary>
    /// Current version.
    /// </summary>
    public const string CurrentVersion = V400_Version;
    /// <summary>
    /// Stage of Development.
    /// </summary>
    public const string CurrentStage = V400_Stage;
    /// <summary>
    /// Target version.
    /// </summary>
    public const string CurrentTarget = V400_Target;
}
