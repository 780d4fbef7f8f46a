namespace PELTELOR.ElreVia.ProfinetIO.Options
{
	/// <summary>
	/// The options of the GSDML import: logical devices are created for submodules where an
	/// external converter takes them.
	/// </summary>
	internal static class OptionsHelper
	{
		internal static bool CreateaLogicalDevices
		{
			get { return true; }
		}
	}
}
