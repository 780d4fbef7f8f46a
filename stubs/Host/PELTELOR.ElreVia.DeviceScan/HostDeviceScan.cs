// Stands in for the host framework's device scan (its dialog not drawn): for the device it is opened on it takes the scanner factory
// enabled for that device's type, reads the devices on the bus of the controller's online device (its EtherCAT slaves, or for a CANopen
// manager the CANopen nodes that tell their identity) with the scanner's additional columns,
// lets the scanner build the tree, passes selections and edits to the scanner and copies scanned devices into the project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceScan
{
	public class HostDeviceScan
	{
		/// <summary>
		/// The device type of an EtherCAT slave, and the ids under which the master tells a slave's station alias, auto-increment address
		/// and port status.
		/// </summary>
		public const int EtherCATSlaveType = 65;

		public const long ScanStationAlias = 6, ScanAutoIncrementAddress = 5, ScanPortStatus = 7;

		/// <summary>
		/// The device type of a CANopen manager and of a remote device, and the ids under which the scan tells a node's id and its
		/// device type (object 16#1000).
		/// </summary>
		public const int CANopenManagerType = 16, CANopenRemoteDeviceType = 18;

		public const long ScanNodeId = 100, ScanCANopenDeviceType = 0x01000000;

		private readonly int _nDeviceType;

		private readonly int _nProjectHandle;

		private readonly Guid _deviceGuid;

		/// <summary>
		/// The project's devices that scanned devices were matched with or copied to.
		/// </summary>
		private readonly HashSet<Guid> _taken = new HashSet<Guid>();

		public HostDeviceScan(int nProjectHandle, Guid deviceGuid)
		{
			_nProjectHandle = nProjectHandle;
			_deviceGuid = deviceGuid;
			IDeviceObject device = (IDeviceObject)ObjectManager.GetObjectToRead(nProjectHandle, deviceGuid).Object;
			_nDeviceType = device.DeviceIdentification.Type;
			foreach (Type type in ComponentManager.Singleton.FindImplementations(typeof(IDeviceScannerFactory)))
			{
				IDeviceScannerFactory factory = (IDeviceScannerFactory)ComponentManager.Singleton.Instantiate(type);
				bool bMatch;
				if (factory.Enabled(device.DeviceIdentification.Type, out bMatch))
				{
					Factory = factory;
					break;
				}
			}
		}

		private static IObjectManager ObjectManager => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

		/// <summary>
		/// The scanner enabled for the device, or null.
		/// </summary>
		public IDeviceScannerFactory Factory { get; }

		public List<Control> AdditionalControls => Factory.GetAdditionalControls(EtherCATSlaveType) ?? new List<Control>();

		/// <summary>
		/// The devices on the bus of the controller above the scanned device, as the scanner arranges them.
		/// </summary>
		public List<IScannedDevice> Scan()
		{
			IMetaObjectStub plc = ComponentManager.Singleton.GetSystemInstance<IDeviceManager10>().GetPlcDevice(_nProjectHandle, _deviceGuid);
			HostOnlineDevice online = ComponentManager.Singleton.GetSystemInstance<IOnlineManager>().GetOnlineDevice(plc.ObjectGuid) as HostOnlineDevice;
			if (_nDeviceType == CANopenManagerType)
				return ScanCANopen(online);
			HostEtherCATBus bus = online?.EtherCATBus;
			List<IScannedDevice> scanned = new List<IScannedDevice>();
			if (bus == null)
				return scanned;
			for (int i = 0; i < bus.Slaves.Count; i++)
			{
				HostEtherCATSlave slave = bus.Slaves[i];
				Dictionary<long, ushort> values = new Dictionary<long, ushort>
				{
					[ScanStationAlias] = slave.StationAlias,
					[ScanAutoIncrementAddress] = (ushort)(0x10000 - i),
					[ScanPortStatus] = slave.PortStatus,
				};
				HostScannedDevice device = new HostScannedDevice(EtherCATSlaveType, slave.Name, slave.VendorId, slave.ProductCode, slave.Revision);
				foreach (DeviceScanAdditionalParameters column in Factory.GetAdditionalParameters(EtherCATSlaveType) ?? new List<DeviceScanAdditionalParameters>())
				{
					ushort usValue;
					values.TryGetValue(column.lParameterID, out usValue);
					device.AdditionalParams.Add(new DeviceScanAdditionalParameters
					{
						stColumnName = column.stColumnName, bEditable = column.bEditable, bHidden = column.bHidden, alignment = column.alignment,
						nIndex = column.nIndex, nColumnIndex = column.nColumnIndex, lParameterID = column.lParameterID,
						stValue = usValue.ToString(CultureInfo.InvariantCulture),
					});
				}
				scanned.Add(device);
			}
			IDeviceScannerTree tree = Factory as IDeviceScannerTree;
			return tree != null ? tree.ScanDevicesToTree(scanned) : scanned;
		}

		/// <summary>
		/// The CANopen nodes on the controller's CAN bus that tell their identity (object 16#1018), while the controller is connected.
		/// </summary>
		private List<IScannedDevice> ScanCANopen(HostOnlineDevice online)
		{
			List<IScannedDevice> scanned = new List<IScannedDevice>();
			if (online == null || !online.IsConnected)
				return scanned;
			foreach (byte byNodeId in online.CANopenNodes.NodeIds)
			{
				Func<ushort, byte, uint?> read = (usIndex, bySubIndex) =>
				{
					byte[] value = online.CANopenNodes.GetObject(byNodeId, usIndex, bySubIndex);
					return value == null ? (uint?)null : BitConverter.ToUInt32(value.Concat(new byte[4]).Take(4).ToArray(), 0);
				};
				if (read(0x1018, 1) == null)
					continue;
				uint uiVendor = read(0x1018, 1).Value, uiProduct = read(0x1018, 2) ?? 0, uiRevision = read(0x1018, 3) ?? 0;
				uint? deviceType = read(0x1000, 0);
				HostScannedDevice device = new HostScannedDevice(CANopenRemoteDeviceType, string.Empty, uiVendor, uiProduct, uiRevision);
				foreach (DeviceScanAdditionalParameters column in Factory.GetAdditionalParameters(CANopenRemoteDeviceType) ?? new List<DeviceScanAdditionalParameters>())
				{
					device.AdditionalParams.Add(new DeviceScanAdditionalParameters
					{
						stColumnName = column.stColumnName, bEditable = column.bEditable, bHidden = column.bHidden, alignment = column.alignment,
						nIndex = column.nIndex, nColumnIndex = column.nColumnIndex, lParameterID = column.lParameterID, wType = column.wType, factory = column.factory,
						stValue = column.lParameterID == ScanNodeId ? byNodeId.ToString(CultureInfo.InvariantCulture)
							: column.lParameterID == ScanCANopenDeviceType && deviceType != null ? deviceType.Value.ToString(CultureInfo.InvariantCulture) : string.Empty,
					});
				}
				device.DeviceID = Factory.GetDeviceType(CANopenRemoteDeviceType, (int)uiVendor, (int)uiProduct, (int)uiRevision, device.AdditionalParams);
				scanned.Add(device);
			}
			IDeviceScannerTree tree = Factory as IDeviceScannerTree;
			return tree != null ? tree.ScanDevicesToTree(scanned) : scanned;
		}

		/// <summary>
		/// The user selects a device in the list.
		/// </summary>
		public void Select(IScannedDevice device)
		{
			Factory.DeviceSelectChanged(device.AdditionalParams);
		}

		/// <summary>
		/// The user enters a value in an editable column; the scanner may refuse it (true).
		/// </summary>
		public bool Edit(IScannedDevice device, long lParameterId, string stValue)
		{
			DeviceScanAdditionalParameters param = device.AdditionalParams.First(p => p.lParameterID == lParameterId);
			if (!param.bEditable || Factory.CheckInput(param, stValue))
				return false;
			param.stValue = stValue;
			return true;
		}

		/// <summary>
		/// The device below the parent that the scanned device is: the one the scanner matches by the device's own data, or else the
		/// first one in the project's order with its description that no other device of this scan was matched with or copied to (not
		/// the one at the scanner's index, which a slave skipped for want of a description shifts); else Guid.Empty.
		/// </summary>
		public Guid FindInProject(IScannedDevice device, Guid parentGuid)
		{
			Guid[] children = ObjectManager.GetMetaObjectStub(_nProjectHandle, parentGuid).SubObjectGuids;
			IScannerBusPositionIndependent independent = Factory as IScannerBusPositionIndependent;
			if (independent != null)
				return independent.FindMatchingDevice(new ScannerDeviceItem { DeviceType = device.DeviceID, iDeviceType = device.DeviceType, AdditionalParams = device.AdditionalParams },
					_nProjectHandle, children);
			Guid found = children.Except(_taken).FirstOrDefault(child => ObjectManager.GetObjectToRead(_nProjectHandle, child).Object is IDeviceObject held
				&& held.DeviceIdentification.Type == device.DevDesc.DeviceIdentification.Type && held.DeviceIdentification.Id == device.DevDesc.DeviceIdentification.Id);
			_taken.Add(found);
			return found;
		}

		/// <summary>
		/// Adds the device with its first description below the parent, under its name made unique among the parent's children (and the
		/// devices behind it below it), and lets the scanner save its column values in it.
		/// </summary>
		public Guid CopyToProject(IScannedDevice device, Guid parentGuid)
		{
			ICommand add = ComponentManager.Singleton.CreateInstance<ICommand>(new Guid("{B3FFC7BE-394A-4e9c-8E85-2FE445849EF6}"));
			PELTELOR.ElreVia.Core.Device.IDeviceIdentification id = device.DevDesc.DeviceIdentification;
			Guid[] before = ObjectManager.GetMetaObjectStub(_nProjectHandle, parentGuid).SubObjectGuids;
			Guid conflict;
			add.ExecuteBatch(_nProjectHandle.ToString(CultureInfo.InvariantCulture), parentGuid.ToString(), "-1", id.Type.ToString(CultureInfo.InvariantCulture), id.Id, id.Version,
				ObjectManager.GetUniqueName(_nProjectHandle, parentGuid, Guid.Empty, device.DeviceName, out conflict));
			Guid added = ObjectManager.GetMetaObjectStub(_nProjectHandle, parentGuid).SubObjectGuids.Except(before).Single();
			_taken.Add(added);
			IMetaObject metaObject = ObjectManager.GetObjectToModify(_nProjectHandle, added);
			IDeviceObject root = (IDeviceObject)ObjectManager.GetObjectToRead(_nProjectHandle, _deviceGuid).Object;
			Factory.SaveData(device.AdditionalParams, (IDeviceObject)metaObject.Object, root);
			ObjectManager.SetObject(metaObject, true);
			foreach (IScannedDevice sub in ((HostScannedDevice)device).SubDevices)
				CopyToProject(sub, added);
			return added;
		}
	}
}
