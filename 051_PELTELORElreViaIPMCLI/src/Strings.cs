namespace PELTELOR.ElreVia.IPMCLI
{
	/// <summary>
	/// Names the installer's string table (Strings.resx) for its ResourceManager.
	/// </summary>
	internal class Strings
	{
	}
}
