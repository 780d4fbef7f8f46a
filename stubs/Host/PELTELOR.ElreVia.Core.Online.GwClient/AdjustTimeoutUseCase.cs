// Stands in for the host framework's AdjustTimeoutUseCase.

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
	public enum AdjustTimeoutUseCase
	{
		EnumDevices,
		ResolveAddress,
		ResolveName,
		ResolveBlkDrvAddr
	}
}
