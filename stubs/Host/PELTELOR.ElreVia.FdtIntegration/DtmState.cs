// Stands in for the host framework's state of a device object's DTM.
namespace PELTELOR.ElreVia.FdtIntegration
{
	public enum DtmState
	{
		Offline,
		OnlineStarted,
		Online,
		GotOnlineAccess,
		TakenOnlineAccess,
		TakenOnlineProjectAccess,
		OnlineAccessBlocked,
		OnlineAccessRestricted
	}
}
