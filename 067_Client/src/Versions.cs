/// <summary>
/// Version history.
/// </summary>
static class Versions
{
	/// <summary>
	/// CurrentVersion, CurrentStage and CurrentTarget copy the V400 entries, so repointing those
	/// three changes the current values together; since these are const, code using them needs
	/// recompiling to pick up changes.
	/// </summary>
	public const string
		V360									= "3.60.300.00",
		V361									= "3.61.300.00",
		V362									= "3.62.300.00",
		V363									= "3.63.300.00",
		V370									= "3.70.300.00",
		V371									= "3.71.300.00",
		V375									= "3.75.300.00",
		V376									= "3.76.300.00",
		V377									= "3.77.201.00",
		V400_Version							= "4.0.0.20",
		V400_Stage								= "beta",
		V400_Target								= "4.0.0.20",

		CurrentVersion							= V400_Version,
		CurrentStage							= V400_Stage,
		CurrentTarget							= V400_Target
	;
}
