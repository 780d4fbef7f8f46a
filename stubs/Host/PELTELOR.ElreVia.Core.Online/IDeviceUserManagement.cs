// Stands in for the host framework's IDeviceUserManagement.
using System.Xml;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceUserManagement
	{
		IDeviceUserList UserList { get; }

		IDeviceGroupList GroupList { get; }

		void Load(XmlElement element);

		void Save(XmlWriter writer);

		void Upload();

		void Download();
	}
}
