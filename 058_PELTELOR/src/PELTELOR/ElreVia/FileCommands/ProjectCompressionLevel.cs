namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// The compression level of saved projects, as the load and save options store it; OptionsHelper
	/// hands it on to the object manager.
	/// </summary>
	public enum ProjectCompressionLevel
	{
		Least,
		Medium,
		Most
	}
}
