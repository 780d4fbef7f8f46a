// Stands in for the MQTTnet library's MqttCommunicationException; the served MQTTnet (5.x) does not restore for net48.
namespace MQTTnet.Exceptions
{
	using System;

	/// <summary>
	/// The broker could not be reached, refused the client or broke the protocol.
	/// </summary>
	public class MqttCommunicationException : Exception
	{
		public MqttCommunicationException(string message)
			: base(message)
		{
		}

		public MqttCommunicationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
