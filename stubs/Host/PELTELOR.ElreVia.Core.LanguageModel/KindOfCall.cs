// Stands in for the host framework's KindOfCall.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum KindOfCall
	{
		Function,
		FunctionBlock,
		Method,
		Program,
		VirtualFunction,
		VirtualMethod
	}
}
