// Stands in for the host framework's VarRefFlag.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum VarRefFlag
	{
		ConstWhenInWatchList,
		Byte,
		Constant,
		Initializing,
		IsSystemVariable,
		ReachedOnly
	}
}
