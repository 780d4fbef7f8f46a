// Stands in for the MQTTnet library's MqttClientOptions; the served MQTTnet (5.x) does not restore for net48.
namespace MQTTnet.Client
{
	/// <summary>
	/// Where and how a client connects: the broker's TCP endpoint and the client's session values.
	/// </summary>
	public class MqttClientOptions
	{
		public string Host { get; internal set; }

		public int Port { get; internal set; } = 1883;

		public string ClientId { get; internal set; }

		/// <summary>
		/// Seconds the broker waits for a packet before it drops the client; 0 turns the check off.
		/// </summary>
		public ushort KeepAliveSeconds { get; internal set; } = 15;
	}
}
