/// <summary>
/// Version and stage strings; the Current members point at the 4.0 entries, so changing those moves
/// the current version.
/// </summary>
internal static class Versions
{
    /// <summary>
    /// Released version 3.60.300.00
    /// </summary>
    public const string V360 = "3.60.300.00";

    /// <summary>
    /// Released version 3.61.300.00
    /// </summary>
    public const string V361 = "3.61.300.00";

    /// <summary>
    /// Released version 3.62.300.00
    /// </summary>
    public const string V362 = "3.62.300.00";

    /// <summary>
    /// Released version 3.63.300.00
    /// </summary>
    public const string V363 = "3.63.300.00";

    /// <summary>
    /// Released version 3.70.300.00
    /// </summary>
    public const string V370 = "3.70.300.00";

    /// <summary>
    /// Released version 3.71.300.00
    /// </summary>
    public const string V371 = "3.71.300.00";

    /// <summary>
    /// Released version 3.75.300.00
    /// </summary>
    public const string V375 = "3.75.300.00";

    /// <summary>
    /// Released version 3.76.300.00
    /// </summary>
    public const string V376 = "3.76.300.00";

    /// <summary>
    /// Released version 3.77.201.00
    /// </summary>
    public const string V377 = "3.77.201.00";

    /// <summary>
    /// Future version
    /// </summary>
    public const string V400_Version = "4.0.0.20";

    /// <summary>
    /// Download platform stage: (alpha | beta | RC | RC2 |RC3 ...)
    /// </summary>
    public const string V400_Stage = "beta";

    /// <summary>
    /// Download platform target
    /// </summary>
    public const string V400_Target = "4.0.0.20";

    /// <summary>
    /// The current version.
    /// </summary>
    public const string CurrentVersion = V400_Version;

    /// <summary>
    /// The current platform stage: (dev | alpha | beta | RC | RC2 | RC3 ...)
    /// </summary>
    public const string CurrentStage = V400_Stage;

    /// <summary>
    /// The download platform target
    /// </summary> 
    public const string CurrentTarget = V400_Target;
}
