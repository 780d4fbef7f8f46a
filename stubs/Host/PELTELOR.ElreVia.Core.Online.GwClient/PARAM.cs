// Stands in for the host framework's PARAM: the value of one gateway driver parameter.

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public struct PARAM
	{
		public uint dwParamId;

		public object value;
	}
}
