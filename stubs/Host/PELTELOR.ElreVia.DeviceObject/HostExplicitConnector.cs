// Stands in for the host framework's explicit connector: a <Connector explicit="true"> of a device's description, which the device lists
// among its connectors and the project holds as a child object of the device (see HostDeviceObjectFactory.ObjectCreated). The project
// saves it by its connector id; read back and added under its device, it stands for the device's connector of that id.
using System;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[Serializable]
	public class HostExplicitConnector : HostConnector, IExplicitConnector
	{
		private readonly int _connectorId;

		[NonSerialized]
		private IMetaObject _metaObject;

		public HostExplicitConnector(XElement element, IDeviceObject device) : base(element, device)
		{
			_connectorId = ConnectorId;
		}

		/// <summary>
		/// A connector read back from a project takes the element and device of its parent device's connector once it is added, and that
		/// connector gets its meta object.
		/// </summary>
		public IMetaObject MetaObject
		{
			get { return _metaObject; }
			set
			{
				_metaObject = value;
				HostExplicitConnector connector = Element == null && value != null
					? ((ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetObjectToRead(value.ProjectHandle, value.ParentObjectGuid).Object as IDeviceObject)?.Connectors as IConnectorCollection2)?.GetById(_connectorId) as HostExplicitConnector
					: null;
				if (connector != null)
				{
					Bind(connector);
					connector._metaObject = value;
				}
			}
		}

		public IUniqueIdGenerator UniqueIdGenerator => null;

		public IEmbeddedObject[] EmbeddedObjects => null;

		public string GetPositionText(long nPosition) => string.Empty;

		public bool CanRename => true;

		public bool AcceptsParentObject(IObject parentObject) => parentObject is IDeviceObject;

		public bool CheckName(string stName) => !string.IsNullOrEmpty(stName);

		/// <summary>
		/// The connector holds no text content.
		/// </summary>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord) => string.Empty;

		/// <summary>
		/// A device of the connector's interface may be inserted at any index.
		/// </summary>
		public string[] GetPossibleInterfacesForInsert(int nIndex) => new[] { Interface };
	}
}
