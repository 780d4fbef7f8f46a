/// <summary>
/// 版本号定义
/// </summary>
static class Versions
{
    //版本号定义示例:1.00.02.图标日期，
    //1.0版本，第二个成熟的算法库或第二次迭代的版本
    //02子版本，包含1.00.01，1.00.02
    //图标日期，由统一的程序决定
    //其他版本，默认见3.60.300.00版本。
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
    /// <summary>
    /// The stage label is kept apart from the version string, so the number itself carries no
    /// prerelease suffix.
    /// </summary>
    public const string V400_Stage = "beta";
    public const string V400_Target = "4.0.0.20";

    /// <summary>
    /// The three Current constants point at the V400 entries, so moving to another release means
    /// repointing all three. Being const, their values are built into any code that reads them, so
    /// that code must be rebuilt too.
    /// </summary>
    public const string CurrentVersion = V400_Version;
    public const string CurrentStage = V400_Stage;
    public const string CurrentTarget = V400_Target;
}
