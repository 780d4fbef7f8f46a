/// <summary>
/// Versions
/// </summary>
internal static class Versions
{
    /// <summary>
    /// Specifies V360
    /// </summary>
    public const string V360 = "3.60.300.00";

    /// <summary>
    /// Specifies V361
    /// </summary>
    public const string V361 = "3.61.300.00";

    /// <summary>
    /// Specifies V362
    /// </summary>
    public const string V362 = "3.62.300.00";

    /// <summary>
    /// Specifies V363
    /// </summary>
    public const string V363 = "3.63.300.00";

    /// <summary>
    /// Specifies V370
    /// </summary>
    public const string V370 = "3.70.300.00";

    /// <summary>
    /// Specifies V371
    /// </summary>
    public const string V371 = "3.71.300.00";

    /// <summary>
    /// Specifies V375
    /// </summary>
    public const string V375 = "3.75.300.00";

    /// <summary>
    /// Specifies V376
    /// </summary>
    public const string V376 = "3.76.300.00";

    /// <summary>
    /// Specifies V377
    /// </summary>
    public const string V377 = "3.77.201.00";

    /// <summary>
    /// Specifies version: 4.0.0.20
    /// </summary>
    public const string V400_Version = "4.0.0.20";

    /// <summary>
    /// Specifies stage: beta
    /// </summary>
    public const string V400_Stage = "beta";

    /// <summary>
    /// Specifies target: 4.0.0.20
    /// </summary>
    public const string V400_Target = "4.0.0.20";

    /// <summary>
    /// Specifies current version
    /// </summary>
    public const string CurrentVersion = "4.0.0.20";
    
    /// <summary>
    /// Specifies current stage
    /// </summary>
    public const string CurrentStage = "beta";
    
    /// <summary>
    /// Specifies current target
    /// </summary>
    public const string CurrentTarget = "4.0.0.20";
}
