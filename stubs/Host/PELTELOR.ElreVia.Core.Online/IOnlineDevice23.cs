// Stands in for the host framework's IOnlineDevice23.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice23 : IOnlineDevice19
	{
		InitialDeviceUserCredentialsCallback InitialDeviceUserCredentialsCallback { get; set; }
	}
}
