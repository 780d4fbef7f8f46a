// Stands in for the host framework's IChangeForceValueService2.
using System;

namespace PELTELOR.ElreVia.OnlineUI
{
	public interface IChangeForceValueService2 : IChangeForceValueService
	{
	}
}
