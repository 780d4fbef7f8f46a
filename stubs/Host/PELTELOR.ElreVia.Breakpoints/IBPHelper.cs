// Stands in for the host framework's IBPHelper.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPHelper
	{
	}
}
