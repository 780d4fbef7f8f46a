internal static class Versions
{

    // General versions of ElreVia ---------
    public const string V360 = "3.60.300.00";
    /// <summary>
    /// Host version strings share the same build and revision suffix except the newest entry.
    /// </summary>
    public const string V361 = "3.61.300.00";
    public const string V362 = "3.62.300.00";
    public const string V363 = "3.63.300.00";
    public const string V370 = "3.70.300.00";
    public const string V371 = "3.71.300.00";
    public const string V375 = "3.75.300.00";
    public const string V376 = "3.76.300.00";
    public const string V377 = "3.77.201.00";

    // InternalPoints Device versions -------
    public const string V400_Version = "4.0.0.20";
    /// <summary>
    /// Current version, stage and target are aliases, so a new release changes only the V400
    /// constants or these pointers.
    /// </summary>
    public const string V400_Stage = "beta";
    public const string V400_Target = V400_Version;

    public const string CurrentVersion = V400_Version;
    public const string CurrentStage = V400_Stage;
    public const string CurrentTarget = V400_Target;
}
