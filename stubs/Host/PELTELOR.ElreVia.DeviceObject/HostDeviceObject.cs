// Stands in for the host framework's device object (the device object plug-in is not in the repository): it holds the identification,
// the settings and the parameters that are set on it; unplugging a device from it removes that device from the project.
using System;
using System.Collections.Specialized;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDeviceObject : IDeviceObject8, IDeviceObject15
	{
		public HostDeviceObject(IDeviceIdentification deviceIdentification)
		{
			DeviceIdentification = deviceIdentification;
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

		public IDriverInfo DriverInfo { get; set; }

		public bool SimulationMode { get; set; }

		public IParameterSet DeviceParameterSet { get; set; }

		public string UserManagement { get; set; }

		public bool AllowSymbolicVarAccessInSyncWithIecCycle { get; set; }

		/// <summary>
		/// The interfaces that may be inserted at the index; the stand-in's devices have no child connectors.
		/// </summary>
		public string[] GetPossibleInterfacesForInsert(int nIndex) => new string[0];

		public void UnplugDeviceFromSlot(Guid objectGuid)
		{
			ComponentManager.Singleton.GetSystemInstance<IObjectManager>().RemoveObject(MetaObject.ProjectHandle, objectGuid);
		}

		public void UpdateScanInformation(IScanInformation scanInformation)
		{
			((HostCommunicationSettings)CommunicationSettings).ScanInformation = scanInformation;
		}
	}
}
