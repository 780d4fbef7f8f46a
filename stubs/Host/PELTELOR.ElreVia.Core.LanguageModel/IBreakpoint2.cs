// Stands in for the host framework's IBreakpoint2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IBreakpoint2 : IBreakpoint
	{
		int AreaGPRegister { get; set; }
		int OffsetGPRegister { get; set; }
	}
}
