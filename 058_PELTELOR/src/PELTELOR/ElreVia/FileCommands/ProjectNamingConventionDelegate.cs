namespace PELTELOR.ElreVia.FileCommands
{
	/// <summary>
	/// The OEM customization value "FileCommands"/"ProjectNamingConvention" holds a delegate of this
	/// type. It returns the message to show for a project name that breaks the convention, or null
	/// when the name is accepted.
	/// </summary>
	public delegate string ProjectNamingConventionDelegate( string stLocation, string stName, string stTemplate );
}
