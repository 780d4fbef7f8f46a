// Stands in for the host framework's PromptResult.

namespace PELTELOR.ElreVia.Core
{
	public enum PromptResult
	{
		OK, Cancel, Yes, No,
		Ok = OK
	}
}
