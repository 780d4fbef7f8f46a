// Stands in for the host framework's CreateSystemInstancesCallback.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
	public delegate void CreateSystemInstancesCallback(PlugInName plugInName, Guid typeGuid, int nCurrentType, int nTotalTypes);
}
