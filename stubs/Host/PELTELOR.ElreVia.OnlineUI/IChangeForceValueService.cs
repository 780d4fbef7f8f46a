// Stands in for the host framework's IChangeForceValueService.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public interface IChangeForceValueService
	{
	}
}
