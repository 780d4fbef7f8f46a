// Stands in for the host framework's ResetOption.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum ResetOption
	{
		Warm, Cold, Origin
	}
}
