// Stands in for the MQTTnet library's IMqttClient; the served MQTTnet (5.x) does not restore for net48.
namespace MQTTnet.Client
{
	using System;
	using System.Threading;
	using System.Threading.Tasks;

	/// <summary>
	/// A client session with one MQTT broker.
	/// </summary>
	public interface IMqttClient : IDisposable
	{
		Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken);

		Task PingAsync(CancellationToken cancellationToken);
	}
}
