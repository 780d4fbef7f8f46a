using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// A communication channel to one device behind the connection's gateway.
	/// </summary>
	internal class Channel : IChannel
	{
		internal Channel(DefaultGatewayConnection connection, IDeviceAddress address)
		{
			_connection = connection;
			_address = address;
		}

		private readonly DefaultGatewayConnection _connection;
		private readonly IDeviceAddress _address;
	}
}
