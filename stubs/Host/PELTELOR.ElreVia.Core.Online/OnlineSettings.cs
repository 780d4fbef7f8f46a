// Stands in for the host framework's OnlineSettings: creates the class a device description names in one of its custom items (the
// item's text is the class's full name) to replace a standard online class.
using System;
using System.Xml.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Online
{
	public static class OnlineSettings
	{
		/// <summary>
		/// Null when the device names no class under the key; an OnlineSettingsException when the named class can't be created.
		/// </summary>
		public static object CreateCustomClassInstance(string stKey, IDeviceObject device)
		{
			if (device == null || device.CustomItems == null)
				return null;
			foreach (ICustomItem item in device.CustomItems)
			{
				if (item.Name != stKey)
					continue;
				string stClass = XElement.Parse(item.Data).Value.Trim();
				foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type type = assembly.GetType(stClass, false);
					if (type != null)
						return Activator.CreateInstance(type);
				}
				throw new OnlineSettingsException(device, "The class '" + stClass + "' is not found.");
			}
			return null;
		}
	}
}
