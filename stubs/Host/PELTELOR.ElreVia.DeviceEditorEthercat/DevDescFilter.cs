// Stands in for the host framework's DevDescFilter: the device repository's EtherCAT slave descriptions (types 65 and 68, and 162/163).
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public static class DevDescFilter
	{
		public static LList<IDeviceDescription> EthercatSlaves
		{
			get
			{
				LList<IDeviceDescription> slaves = new LList<IDeviceDescription>();
				IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
				foreach (IDeviceDescription description in repository.GetAllDevices())
				{
					int nType = description.DeviceIdentification.Type;
					if (nType == 65 || nType == 68 || nType == 162 || nType == 163)
						slaves.Add(description);
				}
				return slaves;
			}
		}
	}
}
