// Stands in for the host framework's IBPManager7.
using System;

namespace PELTELOR.ElreVia.Breakpoints
{
	public interface IBPManager7 : IBPManager
	{
	}
}
