// Stands in for the host framework's device description: the identification and the information that a device description file gives,
// and the description's XML, whose connectors it reads and of which each device made from it gets a copy.
using System;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostDeviceDescription : IDeviceDescription6
	{
		public HostDeviceDescription(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo)
		{
			DeviceIdentification = deviceIdentification;
			DeviceInfo = deviceInfo;
		}

		public IDeviceIdentification DeviceIdentification { get; }

		public IDeviceInfo DeviceInfo { get; }

		public HostDeviceDescription(IDeviceIdentification deviceIdentification, IDeviceInfo deviceInfo, XElement root)
			: this(deviceIdentification, deviceInfo)
		{
			Root = root;
		}

		/// <summary>
		/// The <DeviceDescription> element, its parameters expanded into their sub-elements; null for a description made without one.
		/// </summary>
		public XElement Root { get; }

		/// <summary>
		/// A description hidden from the device catalogue says so in its device element (hideInCatalogue="true").
		/// </summary>
		public bool HideInCatalogue => Root != null && (string)DeviceElement(Root).Attribute("hideInCatalogue") == "true";

		public IConnectorCollection Connectors => Root == null ? null : new HostConnectorCollection(DeviceElement(Root), null);

		/// <summary>
		/// The version of the converter that made the description, as its builder wrote it; null for one that does not say.
		/// </summary>
		public Version ImportPluginVersion
		{
			get
			{
				Version version;
				return Root != null && Version.TryParse((string)Root.Attribute("importPluginVersion"), out version) ? version : null;
			}
		}

		/// <summary>
		/// A copy of the description's XML for a new device.
		/// </summary>
		public XElement CreateCopy()
		{
			return Root == null ? null : new XElement(Root);
		}

		public static XElement DeviceElement(XElement root)
		{
			return root.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "Device");
		}
	}
}
