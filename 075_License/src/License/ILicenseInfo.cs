namespace License {
	/// <summary>
	/// The licence settings of this installation, shared by the plug-in's commands.
	/// </summary>
	public interface ILicenseInfo {
	}
}
