/*
 * Checks whether an MQTT broker answers by connecting and then pinging with MQTTnet on a worker
 * thread. The caller blocks for at most five seconds and gets false on a timeout or on a
 * communication error reported by the client.
 */
using System;
using System.Threading.Tasks;
using MQTTnet;
using MQTTnet.Client;
using MQTTnet.Exceptions;

namespace MqttWizard
{
	internal static class ConnectionTester
	{
		internal static bool TestConnection(string host, int port)
		{
			int timeOutValueMilliseconds = 5_000;
			Task<bool> task = Task.Run(async () => await PingMqttBroker(host, port).ConfigureAwait(false));
			// Wait returns after the timeout without cancelling the task, so the connection
			// attempt may keep running in the background.
			task.Wait(timeOutValueMilliseconds);

			if (!task.IsCompleted || !task.Result)
			{
				return false;
			}

			return true;
		}

		internal static async Task<bool> PingMqttBroker(string host, int port)
		{
			MqttFactory mqttFactory = new MqttFactory();

			using (IMqttClient mqttClient = mqttFactory.CreateMqttClient())
			{
				try
				{
					MqttClientOptions mqttClientOptions = new MqttClientOptionsBuilder()
						.WithTcpServer(host, port)
						.Build();

					await mqttClient.ConnectAsync(mqttClientOptions, System.Threading.CancellationToken.None).ConfigureAwait(false);

					await mqttClient.PingAsync(System.Threading.CancellationToken.None).ConfigureAwait(false);
				}
				catch (MqttCommunicationException)
				{
					return false;
				}

				return true;
			}
		}
	}
}
