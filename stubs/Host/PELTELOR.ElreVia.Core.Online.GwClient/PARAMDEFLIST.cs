// Stands in for the host framework's PARAMDEFLIST: the parameter definitions of a gateway driver.

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct PARAMDEFLIST
	{
		public uint nNumParams;

		public PARAMDEF[] paramDefs;
	}
}
