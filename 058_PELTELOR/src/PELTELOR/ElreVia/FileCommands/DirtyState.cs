namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// What FileCommandHelper.GetDirtyState found: unsaved changes, none, or a view that refused
	/// to commit its changes while cancelling was allowed.
	/// </summary>
	internal enum DirtyState
	{
		Clean,
		Dirty,
		Cancelled
	}
}
