// Stands in for the host framework's PARAMDEF: the definition of one parameter of a gateway driver.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct PARAMDEF
	{
		public uint dwParamId;

		public string pstName;

		public string pstDescription;

		public ParamType type;

		public object defaultValue;
	}
}
