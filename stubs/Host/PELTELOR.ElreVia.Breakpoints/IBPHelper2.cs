// Stands in for the host framework's IBPHelper2.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPHelper2 : IBPHelper
	{
	}
}
