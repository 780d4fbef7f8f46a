namespace PELTELOR.ElreVia.ProfinetIO.IOLink
{
	internal static class IOLinkConstants
	{
		/// <summary>
		/// The API of the IO-Link profile (16#4E01).
		/// </summary>
		internal const uint IOL_Profile = 0x4E01;
	}
}
