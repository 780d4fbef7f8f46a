// Stands in for the host framework's AutoUpdateMode.

namespace PELTELOR.ElreVia.Core.External
{
	public enum AutoUpdateMode
	{
		None, Manual, AskUser
	}
}
