// Stands in for the host framework's CodeAccessSecurity: the check that the licence key grants the calling component a feature flag. No key is present, so every flag is refused.
namespace PELTELOR.ElreVia
{
	public static class CodeAccessSecurity
	{
		public static bool AssertCallerHasKeyFlag(string stKeyFlag)
		{
			return false;
		}
	}
}
