// Stands in for the host framework's device object (the device object plug-in is not in the repository): it holds the identification,
// the settings and the parameters that are set on it; unplugging a device from it removes that device from the project. A device made
// from a description holds its own copy of the description's XML: its connectors, parameter set and custom items are read from and
// written to that copy, which is the value saved with the project.
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{225bfe47-7336-4dbc-9419-4105a7c831fa}")] // the device object's guid that 004 names (ObjectGuids.DeviceObjectGuid)
	public class HostDeviceObject : GenericObject2, IDeviceObject3, IDeviceObject11, IDeviceObject16, IIoProvider, ILogicalDevice
	{
		public HostDeviceObject(IDeviceIdentification deviceIdentification)
		{
			DeviceIdentification = deviceIdentification;
		}

		private HostDeviceObject()
		{
		}

		private XElement _description;

		/// <summary>
		/// The device's copy of its description's XML; setting it gives the device the connectors, parameters and custom items it holds.
		/// </summary>
		public XElement Description
		{
			get { return _description; }
			set
			{
				_description = value;
				HostDeviceXml.SetDevice(value, this);
				XElement device = HostDeviceDescription.DeviceElement(value);
				Connectors = new HostConnectorCollection(device, this);
				CustomItems = new HostCustomItemList(device);
				// The description's functional attributes (e.g. those that mark a device made for a DTM) are the device's attributes.
				foreach (XElement attribute in device.Elements().Where(e => e.Name.LocalName == "FunctionalAttribute"))
					Attributes[(string)attribute.Attribute("name")] = attribute.Value;
				XElement parameterSet = HostDeviceXml.Child(device, "DeviceParameterSet");
				if (parameterSet == null)
				{
					parameterSet = new XElement("DeviceParameterSet");
					device.Add(parameterSet);
				}
				DeviceParameterSet = new HostParameterSet(parameterSet);
			}
		}

		/// <summary>
		/// The identification and the description's XML as they are saved with the project, and copied with the device.
		/// </summary>
		[DefaultSerialization("DeviceDescription")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		private string SerializedDescription
		{
			get
			{
				if (_description == null)
					return null;
				XElement saved = new XElement(_description);
				IModuleIdentification module = DeviceIdentification as IModuleIdentification;
				saved.SetAttributeValue("deviceType", DeviceIdentification?.Type);
				saved.SetAttributeValue("deviceId", DeviceIdentification?.Id);
				saved.SetAttributeValue("deviceVersion", DeviceIdentification?.Version);
				saved.SetAttributeValue("moduleId", module?.ModuleId);
				return saved.ToString(SaveOptions.DisableFormatting);
			}
			set
			{
				if (value == null)
					return;
				XElement saved = XElement.Parse(value);
				int nType = (int)saved.Attribute("deviceType");
				string stModuleId = (string)saved.Attribute("moduleId");
				DeviceIdentification = stModuleId == null
					? new HostDeviceIdentification(nType, (string)saved.Attribute("deviceId"), (string)saved.Attribute("deviceVersion"))
					: new HostModuleIdentification(nType, (string)saved.Attribute("deviceId"), (string)saved.Attribute("deviceVersion"), stModuleId);
				saved.Attributes().Where(a => a.Name.LocalName.StartsWith("device", StringComparison.Ordinal) || a.Name.LocalName == "moduleId").Remove();
				Description = saved;
				// A device read back or copied has the information of its installed description (its additional files included), else
				// the information its description gives.
				XElement info = saved.Descendants().FirstOrDefault(e => e.Name.LocalName == "DeviceInfo");
				if (DeviceInfo == null)
					DeviceInfo = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>()?.GetDevice(DeviceIdentification)?.DeviceInfo;
				if (DeviceInfo == null && info != null)
					DeviceInfo = new HostDeviceInfo { Name = HostDeviceXml.Text(HostDeviceXml.Child(info, "Name")), Description = HostDeviceXml.Text(HostDeviceXml.Child(info, "Description")),
						Vendor = HostDeviceXml.Text(HostDeviceXml.Child(info, "Vendor")), OrderNumber = HostDeviceXml.Text(HostDeviceXml.Child(info, "OrderNumber")) };
			}
		}

		private IMetaObject _metaObject;

		/// <summary>
		/// The meta object of a device carries the device property that names its device.
		/// </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set
			{
				_metaObject = value;
				_metaObject?.AddProperty(new HostDeviceProperty(this));
			}
		}

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public IEmbeddedObject[] EmbeddedObjects => null;

		public bool CanRename => true;

		public string GetPositionText(long nPosition) => string.Empty;

		public bool AcceptsParentObject(IObject parentObject) => true;

		public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

		public IDeviceIdentification DeviceIdentification { get; set; }

		public IDeviceIdentification DeviceIdentificationNoSimulation => DeviceIdentification;

		public IDeviceInfo DeviceInfo { get; set; }

		public IConnectorCollection Connectors { get; set; }

		public ICustomItemList CustomItems { get; set; }

		public bool AllowsDirectCommunication { get; set; }

		public ICommunicationSettings CommunicationSettings { get; set; } = new HostCommunicationSettings();

		public NameValueCollection Attributes { get; } = new NameValueCollection();

		public bool Disable { get; set; }

		/// <summary>
		/// A device whose description lists mapped devices (<MappedDevices><MappedDevice>name</MappedDevice>…) is a physical device
		/// that logical devices are mapped onto; the names are kept in the device's copy of its description.
		/// </summary>
		public bool IsPhysical => MappedDevices.Length > 0;

		public IMappedDevice[] MappedDevices =>
			HostDeviceXml.Children(HostDeviceXml.Child(_description == null ? null : HostDeviceDescription.DeviceElement(_description), "MappedDevices"), "MappedDevice")
				.Select(e => (IMappedDevice)new HostMappedDevice(e, this)).ToArray();

		private IDriverInfo _driverInfo;

		/// <summary>
		/// A PLC (a device of the PLC types 0x10nn) has a driver info naming its I/O application.
		/// </summary>
		public IDriverInfo DriverInfo
		{
			get
			{
				if (_driverInfo == null && DeviceIdentification != null && DeviceIdentification.Type >> 8 == 0x10)
					_driverInfo = new HostDriverInfo(this);
				return _driverInfo;
			}
			set { _driverInfo = value; }
		}

		public bool SimulationMode { get; set; }

		public bool CreateBitChannels { get; set; }

		public IParameterSet DeviceParameterSet { get; set; }

		public string UserManagement { get; set; }

		public bool AllowSymbolicVarAccessInSyncWithIecCycle { get; set; }

		/// <summary>
		/// The interfaces that may be inserted at the index; the stand-in's devices have no child connectors.
		/// </summary>
		/// <summary>
		/// The interfaces of the device's parent connectors, at any index (the stand-in's devices have no slots).
		/// </summary>
		public string[] GetPossibleInterfacesForInsert(int nIndex) =>
			Connectors == null ? new string[0] : Connectors.Cast<IConnector>().Where(c => c.ConnectorRole == ConnectorRole.Parent).Select(c => c.Interface).Distinct().ToArray();

		public void UnplugDeviceFromSlot(Guid objectGuid)
		{
			ComponentManager.Singleton.GetSystemInstance<IObjectManager>().RemoveObject(MetaObject.ProjectHandle, objectGuid);
		}

		public void UpdateScanInformation(IScanInformation scanInformation)
		{
			((HostCommunicationSettings)CommunicationSettings).ScanInformation = scanInformation;
		}

		public int TypeId => DeviceIdentification.Type;

		/// <summary>
		/// The parameters of the device as an I/O provider: its device parameter set.
		/// </summary>
		public IParameterSet ParameterSet => DeviceParameterSet;

		/// <summary>
		/// The devices below this one in the project, in their order.
		/// </summary>
		public IIoProvider[] Children
		{
			get
			{
				IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				return MetaObject.SubObjectGuids.Select(g => objectManager.GetObjectToRead(MetaObject.ProjectHandle, g).Object).OfType<IIoProvider>().ToArray();
			}
		}

		public IMetaObject GetMetaObject() => MetaObject;

		/// <summary>
		/// The device above this one in the project, or null when there is none.
		/// </summary>
		public IIoProvider Parent
		{
			get
			{
				IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				Guid parentGuid = MetaObject == null ? Guid.Empty : objectManager.GetMetaObjectStub(MetaObject.ProjectHandle, MetaObject.ObjectGuid).ParentObjectGuid;
				return parentGuid == Guid.Empty ? null : objectManager.GetObjectToRead(MetaObject.ProjectHandle, parentGuid).Object as IIoProvider;
			}
		}

		/// <summary>
		/// The cycle time in µs of the device's bus cycle task: the task that the device's driver info or one of its connectors' names,
		/// else the one its parent device names; 0 where none is named, the project holds no task of that name or the task is not cyclic.
		/// </summary>
		public void GetBusTask(out long lCycleTime)
		{
			lCycleTime = 0;
			for (HostDeviceObject device = this; device != null && device.MetaObject != null; device = device.Parent as HostDeviceObject)
			{
				string stTask = new[] { device.DriverInfo }.Concat(device.Connectors?.OfType<IConnector2>().Select(c => c.DriverInfo) ?? Enumerable.Empty<IDriverInfo>())
					.Select(d => d?.BusCycleTask).FirstOrDefault(name => !string.IsNullOrEmpty(name));
				if (stTask == null)
					continue;
				IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
				ITaskObject task = objectManager.GetAllObjects(MetaObject.ProjectHandle, stTask)
					.Select(g => objectManager.GetObjectToRead(MetaObject.ProjectHandle, g).Object).OfType<ITaskObject>().FirstOrDefault();
				if (task != null && task.KindOf == KindOfTask.Cyclic)
				{
					string stInterval = task.Interval.Trim();
					lCycleTime = stInterval.StartsWith("t#", StringComparison.OrdinalIgnoreCase)
						? new HostConverterFromIEC().GetDuration(stInterval) * 1000
						: long.Parse(stInterval, System.Globalization.CultureInfo.InvariantCulture) * (task.IntervalUnit.Trim() == "ms" ? 1000 : 1);
				}
				return;
			}
		}

		public void GetModuleAddress(out uint nModuleType, out uint nInstance)
		{
			nModuleType = (uint)TypeId;
			nInstance = 0;
		}

		/// <summary>
		/// The stand-in's devices map their I/O to no application.
		/// </summary>
		public IMetaObject GetApplication() => null;

		/// <summary>
		/// The object holds no text content.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			return string.Empty;
		}
	}
}
