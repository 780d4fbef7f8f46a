// Stands in for the MQTTnet library's MQTT client; the served MQTTnet (5.x) does not restore for net48.
namespace MQTTnet.Client
{
	using System;
	using System.IO;
	using System.Net.Sockets;
	using System.Text;
	using System.Threading;
	using System.Threading.Tasks;
	using MQTTnet.Exceptions;

	/// <summary>
	/// An MQTT 3.1.1 client over plain TCP that opens a clean session and pings the broker.
	/// </summary>
	internal class MqttClient : IMqttClient
	{
		private const byte ConnectPacket = 0x10;
		private const byte ConnAckPacket = 0x20;
		private const byte PingReqPacket = 0xC0;
		private const byte PingRespPacket = 0xD0;
		private const byte DisconnectPacket = 0xE0;

		private TcpClient tcpClient;
		private NetworkStream stream;
		private bool connected;

		/// <summary>
		/// Returns a plain Task, unlike the MQTTnet client, whose ConnectAsync yields a connect
		/// result object; callers here learn of a refusal only through the thrown exception.
		/// </summary>
		public async Task ConnectAsync(MqttClientOptions options, CancellationToken cancellationToken)
		{
			if (options == null)
			{
				throw new ArgumentNullException(nameof(options));
			}

			cancellationToken.ThrowIfCancellationRequested();
			tcpClient = new TcpClient();
			try
			{
				await tcpClient.ConnectAsync(options.Host, options.Port).ConfigureAwait(false);
			}
			catch (SocketException ex)
			{
				throw new MqttCommunicationException($"The broker {options.Host}:{options.Port} could not be reached.", ex);
			}

			stream = tcpClient.GetStream();

			// Variable header: protocol name "MQTT", level 4 (3.1.1), clean session flag, keep alive.
			var body = new MemoryStream();
			WriteString(body, "MQTT");
			body.WriteByte(0x04);
			body.WriteByte(0x02);
			body.WriteByte((byte)(options.KeepAliveSeconds >> 8));
			body.WriteByte((byte)options.KeepAliveSeconds);
			WriteString(body, options.ClientId ?? string.Empty);
			await SendAsync(ConnectPacket, body.ToArray(), cancellationToken).ConfigureAwait(false);

			byte[] connAck = await ReceiveAsync(ConnAckPacket, cancellationToken).ConfigureAwait(false);
			if (connAck.Length != 2)
			{
				throw new MqttCommunicationException("The broker sent a malformed CONNACK packet.");
			}

			if (connAck[1] != 0)
			{
				throw new MqttCommunicationException($"The broker refused the connection (return code {connAck[1]}).");
			}

			// No keep-alive loop starts here, unlike the MQTTnet client, which sends PINGREQ on
			// its own while connected; under MQTT 3.1.1 the broker drops this session after one
			// and a half times KeepAliveSeconds without a packet, so a nonzero keep-alive needs
			// PingAsync called in time.
			connected = true;
		}

		public async Task PingAsync(CancellationToken cancellationToken)
		{
			if (!connected)
			{
				throw new InvalidOperationException("The client is not connected.");
			}

			await SendAsync(PingReqPacket, new byte[0], cancellationToken).ConfigureAwait(false);
			await ReceiveAsync(PingRespPacket, cancellationToken).ConfigureAwait(false);
		}

		public void Dispose()
		{
			// Only an accepted session is closed with DISCONNECT; a refused one is just dropped.
			if (connected)
			{
				try
				{
					stream.Write(new byte[] { DisconnectPacket, 0x00 }, 0, 2);
				}
				catch (IOException)
				{
					// The broker has already closed the connection.
				}

				connected = false;
			}

			stream = null;
			tcpClient?.Close();
			tcpClient = null;
		}

		private static void WriteString(Stream target, string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			target.WriteByte((byte)(bytes.Length >> 8));
			target.WriteByte((byte)bytes.Length);
			target.Write(bytes, 0, bytes.Length);
		}

		private async Task SendAsync(byte packetType, byte[] body, CancellationToken cancellationToken)
		{
			var packet = new MemoryStream();
			packet.WriteByte(packetType);

			// The remaining length is written seven bits a byte, low bits first.
			int length = body.Length;
			do
			{
				byte digit = (byte)(length % 128);
				length /= 128;
				packet.WriteByte(length > 0 ? (byte)(digit | 0x80) : digit);
			}
			while (length > 0);

			packet.Write(body, 0, body.Length);
			try
			{
				await stream.WriteAsync(packet.ToArray(), 0, (int)packet.Length, cancellationToken).ConfigureAwait(false);
			}
			catch (IOException ex)
			{
				throw new MqttCommunicationException("The connection to the broker was lost.", ex);
			}
		}

		/// <summary>
		/// Reads one packet and returns its body; a packet of another type than expected is a
		/// protocol error.
		/// </summary>
		private async Task<byte[]> ReceiveAsync(byte expectedType, CancellationToken cancellationToken)
		{
			byte[] header = await ReadExactlyAsync(1, cancellationToken).ConfigureAwait(false);
			if ((header[0] & 0xF0) != expectedType)
			{
				throw new MqttCommunicationException($"The broker sent packet type {header[0] >> 4} where {expectedType >> 4} was expected.");
			}

			int length = 0;
			int multiplier = 1;
			byte digit;
			do
			{
				if (multiplier > 128 * 128 * 128)
				{
					throw new MqttCommunicationException("The broker sent a malformed remaining length.");
				}

				digit = (await ReadExactlyAsync(1, cancellationToken).ConfigureAwait(false))[0];
				length += (digit & 0x7F) * multiplier;
				multiplier *= 128;
			}
			while ((digit & 0x80) != 0);

			return await ReadExactlyAsync(length, cancellationToken).ConfigureAwait(false);
		}

		private async Task<byte[]> ReadExactlyAsync(int count, CancellationToken cancellationToken)
		{
			var buffer = new byte[count];
			int offset = 0;
			try
			{
				while (offset < count)
				{
					int read = await stream.ReadAsync(buffer, offset, count - offset, cancellationToken).ConfigureAwait(false);
					if (read == 0)
					{
						throw new MqttCommunicationException("The broker closed the connection.");
					}

					offset += read;
				}
			}
			catch (IOException ex)
			{
				throw new MqttCommunicationException("The connection to the broker was lost.", ex);
			}

			return buffer;
		}
	}
}
