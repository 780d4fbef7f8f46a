// Stands in for the host framework's InitializePlugInCacheCallback.

namespace PELTELOR.ElreVia.Core.Components
{
	public delegate void InitializePlugInCacheCallback(string stFileName, int nCurrentPlugIn, int nTotalPlugIns);
}
