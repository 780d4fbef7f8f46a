// Stands in for the host framework's explicit connector: a <Connector explicit="true"> of a device's description, which the device lists
// among its connectors and the project holds as a child object of the device (see HostDeviceObjectFactory.ObjectCreated).
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostExplicitConnector : HostConnector, IExplicitConnector
	{
		public HostExplicitConnector(XElement element, IDeviceObject device) : base(element, device)
		{
		}

		public IMetaObject MetaObject { get; set; }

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
