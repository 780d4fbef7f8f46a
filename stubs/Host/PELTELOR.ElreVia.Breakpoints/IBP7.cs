// Stands in for the host framework's IBP7.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBP7 : IBP4
	{
		bool StepIntoBreakpoint { get; set; }
	}
}
