/// <summary>
/// Versions are kept as strings. Each numbered entry has four parts so it can be parsed by Version.
/// </summary>
internal static class Versions {
	/// <summary>
	/// All version must be in 3 numbers format so windows & linux both can compare the versions.
	/// </summary>
	public const string V360 = "3.60.300.00";
	public const string V361 = "3.61.300.00";
	public const string V362 = "3.62.300.00";
	public const string V363 = "3.63.300.00";
	public const string V370 = "3.70.300.00";
	public const string V371 = "3.71.300.00";
	public const string V375 = "3.75.300.00";
	public const string V376 = "3.76.300.00";
	/// <summary>
	/// Unlike the earlier entries, the third part here is 201 rather than 300.
	/// </summary>
	public const string V377 = "3.77.201.00";

	/// <summary>
	/// SiteMonitor Version and Stage
	/// </summary>
	public const string V400_Version = "4.0.0.20";
	/// <summary>
	/// The release stage label is kept separate from the version number.
	/// </summary>
	public const string V400_Stage = "beta";

	/// <summary>
	/// SiteMonitor Version used as the target for signing and building the installers.
	/// </summary>
	public const string V400_Target = "4.0.0.20";

	/// <summary>
	/// The current version and release stage.
	/// </summary>
	public const string CurrentVersion = V400_Version;
	/// <summary>
	/// The Current constants point at the latest release entries, so a new release means repointing
	/// all three.
	/// </summary>
	public const string CurrentStage = V400_Stage;

	/// <summary>
	/// The current version used to build and sign with appveyor.
	/// </summary>
	public const string CurrentTarget = V400_Target;
}
