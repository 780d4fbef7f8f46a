// Stands in for the host framework's VarRefState.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum VarRefState
	{
		Unknown,

		QueryingData,

		Pending,

		Good,

		OK = Good,
		Normal = Good,
		Ok = Good,
		Valid = Good,
		Invalid,
		Suspended
	}
}
