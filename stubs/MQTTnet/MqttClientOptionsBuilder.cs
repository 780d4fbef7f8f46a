// Stands in for the MQTTnet library's MqttClientOptionsBuilder; the served MQTTnet (5.x) does not restore for net48.
namespace MQTTnet.Client
{
	using System;

	/// <summary>
	/// Builds the options of a client; a client without an id gets a new unique one.
	/// </summary>
	public class MqttClientOptionsBuilder
	{
		private readonly MqttClientOptions options = new MqttClientOptions();

		public MqttClientOptionsBuilder WithTcpServer(string host, int port)
		{
			options.Host = host;
			options.Port = port;
			return this;
		}

		public MqttClientOptions Build()
		{
			if (string.IsNullOrEmpty(options.Host))
			{
				throw new InvalidOperationException("No broker address was given.");
			}

			if (string.IsNullOrEmpty(options.ClientId))
			{
				// MQTT 3.1.1 brokers must accept ids of up to 23 characters.
				options.ClientId = Guid.NewGuid().ToString("N").Substring(0, 23);
			}

			return options;
		}
	}
}
