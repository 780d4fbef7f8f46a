// Stands in for the CANopen nodes on a controller's CAN bus (devices, not rebuilt): each node keeps the object values it is given or
// that an SDO write sends it, answers an SDO read from them, keeps the last NMT command it got and sends the emergency messages it is
// given to the one that subscribed to them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostCANopenNodes
	{
		/// <summary>
		/// The service types of a request (its first byte) and the SDO commands.
		/// </summary>
		private const byte ServiceNmt = 0, ServiceEmergency = 1, ServiceSdo = 2;

		private const byte SdoRead = 0, SdoWrite = 1, SdoAbort = 2, SdoError = 3, SdoReadResponse = 4, SdoWriteResponse = 5, SdoAbortResponse = 6;

		/// <summary>
		/// The SDO abort code "object does not exist in the object dictionary".
		/// </summary>
		public const uint AbortNoObject = 0x06020000;

		private readonly Dictionary<Tuple<byte, ushort, byte>, byte[]> _objects = new Dictionary<Tuple<byte, ushort, byte>, byte[]>();

		/// <summary>
		/// By node id, the one waiting for the node's next emergency message.
		/// </summary>
		private readonly Dictionary<byte, Action<byte[]>> _emergencySubscribers = new Dictionary<byte, Action<byte[]>>();

		/// <summary>
		/// The last NMT command each node got, by node id.
		/// </summary>
		public Dictionary<byte, byte> NmtCommands { get; } = new Dictionary<byte, byte>();

		/// <summary>
		/// The ids of the nodes that hold objects, in order.
		/// </summary>
		public IEnumerable<byte> NodeIds => _objects.Keys.Select(key => key.Item1).Distinct().OrderBy(byNodeId => byNodeId);

		public void SetObject(byte byNodeId, ushort usIndex, byte bySubIndex, byte[] value)
		{
			_objects[Tuple.Create(byNodeId, usIndex, bySubIndex)] = value;
		}

		/// <summary>
		/// Null when the node has no such object.
		/// </summary>
		public byte[] GetObject(byte byNodeId, ushort usIndex, byte bySubIndex)
		{
			byte[] value;
			return _objects.TryGetValue(Tuple.Create(byNodeId, usIndex, bySubIndex), out value) ? value : null;
		}

		/// <summary>
		/// The node sends an emergency message (error code, error register, five manufacturer-specific bytes) to the one waiting for the
		/// node's emergencies; with no one waiting, it is lost.
		/// </summary>
		public void SendEmergency(byte byNodeId, ushort usErrorCode, byte byErrorRegister, byte[] manufacturer)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(ServiceEmergency);
			writer.Write(byNodeId);
			writer.Write(usErrorCode);
			writer.Write(byErrorRegister);
			writer.Write(manufacturer);
			Action<byte[]> subscriber;
			lock (_emergencySubscribers)
			{
				if (_emergencySubscribers.TryGetValue(byNodeId, out subscriber))
					_emergencySubscribers.Remove(byNodeId);
			}
			subscriber?.Invoke(stream.ToArray());
		}

		/// <summary>
		/// Takes a subscription to a node's emergency messages (service 1, then the node id): the answer is the next message the node sends.
		/// False for any other request.
		/// </summary>
		public bool Subscribe(byte[] request, Action<byte[]> answer)
		{
			if (request.Length < 2 || request[0] != ServiceEmergency)
				return false;
			lock (_emergencySubscribers)
				_emergencySubscribers[request[1]] = answer;
			return true;
		}

		/// <summary>
		/// Answers a request as the fieldbus service writes it (the command and the subindex each followed by one fill byte).
		/// </summary>
		public byte[] Answer(byte[] request)
		{
			BinaryReader reader = new BinaryReader(new MemoryStream(request));
			byte byService = reader.ReadByte();
			byte byNodeId = reader.ReadByte();
			if (byService == ServiceNmt)
			{
				NmtCommands[byNodeId] = reader.ReadByte();
				return new byte[0];
			}
			if (byService != ServiceSdo)
				return null;
			reader.ReadBytes(4);
			byte byCommand = reader.ReadByte();
			reader.ReadByte();
			ushort usIndex = reader.ReadUInt16();
			byte bySubIndex = reader.ReadByte();
			reader.ReadByte();
			ushort usComplete = reader.ReadUInt16();
			ushort usOffset = reader.ReadUInt16();
			byte[] data = reader.ReadBytes(reader.ReadByte());
			Tuple<byte, ushort, byte> key = Tuple.Create(byNodeId, usIndex, bySubIndex);
			byte[] value;
			switch (byCommand)
			{
				case SdoRead:
					if (!_objects.TryGetValue(key, out value))
						return Reply(SdoError, usIndex, bySubIndex, 0, BitConverter.GetBytes(AbortNoObject));
					int nCount = Math.Min(255, value.Length - usOffset);
					byte[] packet = new byte[nCount];
					Buffer.BlockCopy(value, usOffset, packet, 0, nCount);
					return Reply(SdoReadResponse, usIndex, bySubIndex, usOffset, packet, (ushort)value.Length);
				case SdoWrite:
					if (usOffset == 0 || !_objects.TryGetValue(key, out value) || value.Length != usComplete)
						_objects[key] = value = new byte[usComplete];
					Buffer.BlockCopy(data, 0, value, usOffset, data.Length);
					return Reply(SdoWriteResponse, usIndex, bySubIndex, usOffset, new byte[0], usComplete);
				case SdoAbort:
					return Reply(SdoAbortResponse, usIndex, bySubIndex, 0, new byte[0]);
			}
			return null;
		}

		private static byte[] Reply(byte byCommand, ushort usIndex, byte bySubIndex, ushort usOffset, byte[] data, ushort usComplete = 0)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			writer.Write(byCommand);
			writer.Write((byte)0);
			writer.Write(usIndex);
			writer.Write(bySubIndex);
			writer.Write((byte)0);
			writer.Write(byCommand == SdoError ? (ushort)data.Length : usComplete);
			writer.Write(usOffset);
			writer.Write((byte)data.Length);
			writer.Write(data);
			return stream.ToArray();
		}
	}
}
