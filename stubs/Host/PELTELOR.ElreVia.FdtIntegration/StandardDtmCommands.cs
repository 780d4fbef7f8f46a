// Stands in for the host framework's standard commands a DTM executes.
namespace PELTELOR.ElreVia.FdtIntegration
{
	public enum StandardDtmCommands
	{
		GetDtmChannelInfo,
		SetDtmChannelInfo
	}
}
