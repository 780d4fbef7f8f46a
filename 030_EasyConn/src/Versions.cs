/// <summary>
/// Software versions.
/// </summary>
internal static class Versions
{
    #region DVC controller's versions

    /// <summary>
    /// DVC v3.60.300.00
    /// </summary>
    public const string V360 = "3.60.300.00";

    /// <summary>
    /// DVC v3.61.300.00
    /// </summary>
    public const string V361 = "3.61.300.00";

    /// <summary>
    /// DVC v3.62.300.00
    /// </summary>
    public const string V362 = "3.62.300.00";

    /// <summary>
    /// DVC v3.63.300.00
    /// </summary>
    public const string V363 = "3.63.300.00";

    /// <summary>
    /// DVC v3.70.300.00
    /// </summary>
    public const string V370 = "3.70.300.00";

    /// <summary>
    /// DVC v3.71.300.00
    /// </summary>
    public const string V371 = "3.71.300.00";

    /// <summary>
    /// DVC v3.75.300.00
    /// </summary>
    public const string V375 = "3.75.300.00";

    /// <summary>
    /// DVC v3.76.300.00
    /// </summary>
    public const string V376 = "3.76.300.00";

    /// <summary>
    /// DVC v3.77.201.00
    /// </summary>
    public const string V377 = "3.77.201.00";

    #endregion

    #region EasyConn Application

    /// <summary>
    /// EasyConn v4.0.0.20
    /// </summary>
    public const string V400_Version = "4.0.0.20";

    /// <summary>
    /// EasyConn v4.0.0.20 [beta build]
    /// </summary>
    public const string V400_Stage = "beta";

    /// <summary>
    /// EasyConn v4.0.0.20 [target]
    /// </summary>
    public const string V400_Target = V400_Version;

    #endregion

    #region Current values

    /// <summary>
    /// Version used in this code.
    /// </summary>
    public const string CurrentVersion = V400_Version;

    /// <summary>
    /// Stage used in this code.
    /// </summary>
    public const string CurrentStage = V400_Stage;

    /// <summary>
    /// Target used in this code.
    /// </summary>
    public const string CurrentTarget = V400_Target;

    #endregion
}
