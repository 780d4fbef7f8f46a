// Stands in for the host framework's online device: a connection to a controller that the stand-in cannot reach. Services are built as usual, but executing them fails as with an unreachable device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostOnlineDevice : IOnlineDevice16, IOnlineDevice10
	{
		private readonly List<object> _sharers = new List<object>();

		public bool IsConnected
		{
			get { return false; }
		}

		public uint SessionId
		{
			get { return 0; }
		}

		public void Connect()
		{
		}

		/// <summary>
		/// The device object this online device belongs to.
		/// </summary>
		public Guid DeviceObjectGuid { get; set; }

		/// <summary>
		/// The name of the user logged on to the controller; with none connected, nobody is.
		/// </summary>
		public string LoggedOnUsername
		{
			get { return null; }
		}

		public bool HasProperty(TargetProperties property)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public IDeviceUserManagement CreateUserManagement()
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public IFileUpload CreateFileUpload(Stream stream, string stRemoteFile)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public object CreateDirFunctionService()
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void ResetOrigin()
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void Disconnect()
		{
		}

		public void SharedConnect(object sharer)
		{
			lock (_sharers)
				_sharers.Add(sharer);
		}

		public void SharedDisconnect(object sharer)
		{
			lock (_sharers)
				_sharers.Remove(sharer);
		}

		public ITaggedServiceWriter CreateService(long lServiceGroup, int nServiceId)
		{
			return new HostServiceWriter(lServiceGroup, nServiceId);
		}

		public IServiceReader ExecuteService(IServiceWriter writer)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public IFileDownload CreateFileDownload(Stream stream, string stRemoteFile)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public IAsyncResult BeginExecuteService(IServiceWriter writer, AsyncCallback callback, object asyncState)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public IServiceTagReader[] EndExecuteService(IAsyncResult asyncResult)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
		{
			DeviceIdentification = deviceIdentification;
		}

		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; private set; }

		/// <summary>
		/// No controller answers, so the target tells no identification.
		/// </summary>
		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetTargetIdent(out string stDescription, out string stAddress, out string stNodeName)
		{
			throw new DeviceNotConnectedException("No controller is connected.");
		}

		public void GetServiceStatus(IAsyncResult asyncResult, out int nErrorCode, out byte byStateOfComplex, out int nStatus0, out int nStatus1)
		{
			nErrorCode = 0;
			byStateOfComplex = 0;
			nStatus0 = 0;
			nStatus1 = 0;
		}

		/// <summary>
		/// Collects the tags of a service: each data tag keeps the bytes written to it.
		/// </summary>
		private class HostServiceWriter : ITaggedServiceWriter, IComplexNodeWriter
		{
			private readonly List<KeyValuePair<int, object>> _tags = new List<KeyValuePair<int, object>>();

			public HostServiceWriter(long lServiceGroup, int nServiceId)
			{
				ServiceGroup = lServiceGroup;
				ServiceId = nServiceId;
			}

			public long ServiceGroup { get; }

			public int ServiceId { get; }

			public IDataNodeWriter AddDataTag(int nTagId, ContentAlignment alignment)
			{
				HostDataNodeWriter writer = new HostDataNodeWriter();
				_tags.Add(new KeyValuePair<int, object>(nTagId, writer));
				return writer;
			}

			public IComplexNodeWriter AddComplexTag(int nTagId)
			{
				HostServiceWriter complex = new HostServiceWriter(ServiceGroup, ServiceId);
				_tags.Add(new KeyValuePair<int, object>(nTagId, complex));
				return complex;
			}
		}

		private class HostDataNodeWriter : IDataNodeWriter
		{
			private readonly MemoryStream _data = new MemoryStream();

			public void Write(ushort usValue)
			{
				_data.Write(BitConverter.GetBytes(usValue), 0, 2);
			}

			public void Write(uint uiValue)
			{
				_data.Write(BitConverter.GetBytes(uiValue), 0, 4);
			}

			public void Write(string stValue, Encoding encoding)
			{
				byte[] bytes = encoding.GetBytes(stValue ?? string.Empty);
				_data.Write(bytes, 0, bytes.Length);
			}

			public void AlignWithFillByte(byte byFill)
			{
				_data.WriteByte(byFill);
				while (_data.Length % 4 != 0)
					_data.WriteByte(byFill);
			}
		}
	}
}
