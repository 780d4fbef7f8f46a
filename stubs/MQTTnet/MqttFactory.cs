// Stands in for the MQTTnet library's MqttFactory; the served MQTTnet (5.x) does not restore for net48.
namespace MQTTnet
{
	using MQTTnet.Client;

	/// <summary>
	/// Creates the MQTT clients.
	/// </summary>
	public class MqttFactory
	{
		public IMqttClient CreateMqttClient()
		{
			return new MqttClient();
		}
	}
}
