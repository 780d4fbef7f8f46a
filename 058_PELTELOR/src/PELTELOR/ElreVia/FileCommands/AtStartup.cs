namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// The start-up choice as older option files store it. Its values are those of AtStartup2,
	/// which OptionsHelper casts it to.
	/// </summary>
	public enum AtStartup
	{
		LoadLastLoadedProject,
		ShowOpenProjectDialogBox,
		ShowNewProjectDialogBox,
		ShowEmptyEnvironment,
		ShowStartPage
	}
}
