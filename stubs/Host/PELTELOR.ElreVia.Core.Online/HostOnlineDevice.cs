// Stands in for the host framework's online device: a connection to a controller that the stand-in cannot reach. Services are built as usual, but executing them fails as with an unreachable device.
// Only a controller given an EtherCAT bus (EtherCATBus; at a shared connect, such as a login, the one its project holds) connects, and then answers the EtherCAT services from that bus. While its connection is shared (a script's device, a logged-in application) it transfers files to and from a folder of its own (FileFolder).
// The services it answers complete a moment after their Begin call has returned, as a controller's answer comes over the network; it tells the identification of the device it simulates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostOnlineDevice : IOnlineDevice16, IOnlineDevice10, IDeviceLog
	{
		private readonly List<object> _sharers = new List<object>();

		/// <summary>
		/// The entries of the device's log, oldest first.
		/// </summary>
		public List<ILogEntry> LogEntries { get; } = new List<ILogEntry>();

		/// <summary>
		/// The names of the runtime's components, by component id.
		/// </summary>
		public Dictionary<uint, string> ComponentNames { get; } = new Dictionary<uint, string>();

		public ILogEntry[] ReadLogEntries() => LogEntries.ToArray();

		/// <summary>
		/// Null for a component that the device does not know.
		/// </summary>
		public string GetComponentName(uint nCmpId)
		{
			string stName;
			return ComponentNames.TryGetValue(nCmpId, out stName) ? stName : null;
		}

		private bool _bConnected;

		/// <summary>
		/// The EtherCAT master and bus of the controller, when it has one.
		/// </summary>
		public HostEtherCATBus EtherCATBus { get; set; }

		/// <summary>
		/// The CANopen nodes on the controller's CAN bus, reached through the FDT communication while the device is connected.
		/// </summary>
		public HostCANopenNodes CANopenNodes { get; } = new HostCANopenNodes();

		/// <summary>
		/// The stations on the controller's PROFIBUS (devices, not rebuilt): their ident numbers by station address.
		/// </summary>
		public SortedDictionary<byte, ushort> ProfibusStations { get; } = new SortedDictionary<byte, ushort>();

		/// <summary>
		/// Connected with an EtherCAT bus, or while an application on it is logged in.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				lock (_sharers)
					return _bConnected || _sharers.OfType<HostOnlineApplication>().Any(a => a.IsLoggedIn);
			}
		}

		public uint SessionId
		{
			get { return 0; }
		}

		public void Connect()
		{
			_bConnected = EtherCATBus != null;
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

		/// <summary>
		/// The folder in which the simulated controller keeps its files.
		/// </summary>
		public string FileFolder
		{
			get { return _stFileFolder ?? Path.Combine(Path.GetTempPath(), "SimulatedController", DeviceObjectGuid.ToString("N")); }
			set { _stFileFolder = value; }
		}

		private string _stFileFolder;

		/// <summary>
		/// Files are transferred while someone shares the connection (a script's device or a logged-in application).
		/// </summary>
		public IFileUpload CreateFileUpload(Stream stream, string stRemoteFile)
		{
			CheckShared();
			return new HostFileTransfer(stream, FileFolder, stRemoteFile);
		}

		private void CheckShared()
		{
			lock (_sharers)
				if (_sharers.Count == 0 && !_bConnected)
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
			_bConnected = false;
		}

		/// <summary>
		/// A controller with no EtherCAT bus yet gets the one its project places below its EtherCAT master, if any.
		/// </summary>
		public void SharedConnect(object sharer)
		{
			EtherCATBus = EtherCATBus ?? HostEtherCATBus.FromProject(DeviceObjectGuid);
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
			return EndExecuteService(BeginExecuteService(writer, null, null));
		}

		/// <summary>
		/// The redundancy state of the simulated controller (as the redundancy services read it): RS_CYCLE_ACTIVE (2) at first.
		/// </summary>
		public short RedundancyState { get; set; } = 2;

		private const long REDUNDANCY_SERVICE_GROUP = 0x0120;

		/// <summary>
		/// Answers the redundancy services: the state is read (3) or switched from active to standby (4), standby to simulation (5),
		/// simulation to standalone (7) or to active (8); synchronizing (6) changes nothing. A switch from another state is refused,
		/// and the settings services are not supported.
		/// </summary>
		private HostServiceTagReader Redundancy(HostServiceWriter request)
		{
			short[][] switches = { new short[] { 4, 2, 3 }, new short[] { 5, 3, 6 }, new short[] { 7, 6, 4 }, new short[] { 8, 6, 2 } };
			HostServiceTagReader answer;
			if (request.ServiceId == 3)
				answer = new HostServiceTagReader(0x20, BitConverter.GetBytes(RedundancyState));
			else if (request.ServiceId == 6)
				answer = new HostServiceTagReader(0x21, new byte[0]);
			else
			{
				short[] change = switches.FirstOrDefault(c => c[0] == request.ServiceId);
				if (change == null)
					return new HostServiceTagReader(0, new HostServiceTagReader(0xFF, BitConverter.GetBytes((ushort)1)));
				bool bAllowed = change[1] == RedundancyState;
				if (bAllowed)
					RedundancyState = change[2];
				answer = new HostServiceTagReader(bAllowed ? 0x21 : 0x22, new byte[0]);
			}
			return new HostServiceTagReader(0, new HostServiceTagReader(0x81, answer));
		}

		public IFileDownload CreateFileDownload(Stream stream, string stRemoteFile)
		{
			CheckShared();
			return new HostFileTransfer(stream, FileFolder, stRemoteFile);
		}

		/// <summary>
		/// The redundancy services of a controller with a logged-in application and the EtherCAT services of one with a bus are answered
		/// a moment later, on a thread-pool thread, which then calls the callback: the result does not complete synchronously.
		/// </summary>
		public IAsyncResult BeginExecuteService(IServiceWriter writer, AsyncCallback callback, object asyncState)
		{
			if (!IsConnected)
				throw new DeviceNotConnectedException("No controller is connected.");
			HostServiceWriter request = (HostServiceWriter)writer;
			if (request.ServiceGroup == REDUNDANCY_SERVICE_GROUP)
				return new HostAsyncResult(asyncState, Redundancy(request), callback);
			if (EtherCATBus == null)
				throw new DeviceNotConnectedException("No controller is connected.");
			return new HostAsyncResult(asyncState, EtherCATBus.Execute(request), callback);
		}

		/// <summary>
		/// Waits for the answer.
		/// </summary>
		public IServiceReader EndExecuteService(IAsyncResult asyncResult)
		{
			asyncResult.AsyncWaitHandle.WaitOne();
			return ((HostAsyncResult)asyncResult).Answer;
		}

		private class HostAsyncResult : IAsyncResult
		{
			private readonly System.Threading.ManualResetEvent _completed = new System.Threading.ManualResetEvent(false);

			public HostAsyncResult(object asyncState, IServiceReader answer, AsyncCallback callback)
			{
				AsyncState = asyncState;
				Answer = answer;
				System.Threading.Tasks.Task.Delay(10).ContinueWith(task =>
				{
					_completed.Set();
					callback?.Invoke(this);
				});
			}

			public IServiceReader Answer { get; }

			public object AsyncState { get; }

			public System.Threading.WaitHandle AsyncWaitHandle => _completed;

			public bool CompletedSynchronously => false;

			public bool IsCompleted => _completed.WaitOne(0);
		}

		public void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
		{
			DeviceIdentification = deviceIdentification;
		}

		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; private set; }

		/// <summary>
		/// The address behind a gateway that the online device was made for (a device's name, which the gateway lists; bracketed as a typed address may be).
		/// </summary>
		public string Address { get; set; }

		/// <summary>
		/// The simulated controller tells the identification of the device it simulates: the device object, else the primary project's device
		/// that the address names (its name is the node name); with no such device, no controller answers.
		/// </summary>
		public PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetTargetIdent(out string stDescription, out string stAddress, out string stNodeName)
		{
			IProject project = ComponentManager.Singleton.GetSystemInstance<IEngine>().Projects.PrimaryProject;
			Objects.IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<Objects.IObjectManager>();
			Guid device = project == null ? Guid.Empty : DeviceObjectGuid != Guid.Empty ? DeviceObjectGuid : objectManager.GetAllObjects(project.Handle)
				.Select(guid => objectManager.GetMetaObjectStub(project.Handle, guid))
				.FirstOrDefault(stub => typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(stub.ObjectType) && stub.Name == Address?.Trim('[', ']'))?.ObjectGuid ?? Guid.Empty;
			if (device == Guid.Empty || !objectManager.ExistsObject(project.Handle, device))
				throw new DeviceNotConnectedException("No controller is connected.");
			Objects.IMetaObject metaObject = objectManager.GetObjectToRead(project.Handle, device);
			stNodeName = metaObject.Name;
			stAddress = Address ?? metaObject.Name;
			stDescription = metaObject.Name;
			return ((PELTELOR.ElreVia.DeviceObject.IDeviceObject)metaObject.Object).DeviceIdentification;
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
		internal class HostServiceWriter : ITaggedServiceWriter, IComplexNodeWriter
		{
			private readonly List<KeyValuePair<int, object>> _tags = new List<KeyValuePair<int, object>>();

			/// <summary>
			/// The tags by id: a data tag's writer, or a complex tag's writer of its sub-tags.
			/// </summary>
			public IList<KeyValuePair<int, object>> Tags => _tags;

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

		internal class HostDataNodeWriter : IDataNodeWriter
		{
			private readonly MemoryStream _data = new MemoryStream();

			public byte[] Data => _data.ToArray();

			public void Write(byte byValue)
			{
				_data.WriteByte(byValue);
			}

			public void Write(byte[] data)
			{
				_data.Write(data, 0, data.Length);
			}

			public void Write(byte[] data, int nOffset, int nCount)
			{
				_data.Write(data, nOffset, nCount);
			}

			public void Write(ushort usValue)
			{
				_data.Write(BitConverter.GetBytes(usValue), 0, 2);
			}

			public void Write(int nValue)
			{
				_data.Write(BitConverter.GetBytes(nValue), 0, 4);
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
