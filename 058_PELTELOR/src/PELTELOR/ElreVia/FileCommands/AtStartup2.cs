namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// What the environment shows when it starts, chosen on the load and save options page or with
	/// the start page's check box.
	/// </summary>
	public enum AtStartup2
	{
		LoadLastLoadedProject,
		ShowOpenProjectDialogBox,
		ShowNewProjectDialogBox,
		ShowEmptyEnvironment,
		ShowStartPage,
		DoNothing
	}
}
