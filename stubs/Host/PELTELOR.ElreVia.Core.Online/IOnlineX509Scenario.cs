// Stands in for the host framework's IOnlineX509Scenario: a use of a certificate on a controller.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineX509Scenario
	{
		ushort ID { get; }

		string Name { get; }

		string Component { get; }

		OnlineX509TrustLevel TrustLevel { get; }

		OnlineX509CertStates State { get; }

		byte[] PlcThumbprint { get; }

		byte[] AccessPlcThumbprint();
	}
}
