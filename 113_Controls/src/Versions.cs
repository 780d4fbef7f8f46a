/// <summary> Static information about plugin version. </summary>
internal static class Versions
{
    /// <summary> AC versions. </summary>
    public const string V360        = "3.60.300.00";
    public const string V361        = "3.61.300.00";
    public const string V362        = "3.62.300.00";
    public const string V363        = "3.63.300.00";
    public const string V370        = "3.70.300.00";
    public const string V371        = "3.71.300.00";
    public const string V375        = "3.75.300.00";
    public const string V376        = "3.76.300.00";
    public const string V377        = "3.77.201.00";
    public const string V400_Version = "4.0.0.20";
    public const string V400_Stage = "beta";
    /// <summary>
    /// The target is defined as the version constant itself, so both always hold the same text.
    /// </summary>
    public const string V400_Target = V400_Version;

    /// <summary>
    /// These constants point at the 4.0 entries, so changing the current release means repointing
    /// all three together; otherwise version, stage and target disagree.
    /// </summary>
    public const string CurrentVersion = V400_Version;
    public const string CurrentStage = V400_Stage;
    public const string CurrentTarget = V400_Target;
}
