// Stands in for the host framework's mapping of a physical device (or a logical GVL) onto a logical device: the name of the logical
// device, kept as the text of a <MappedDevice> element in the physical device's copy of its description.
using System;
using System.Linq;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostMappedDevice : IMappedDevice
	{
		private readonly XElement _element;

		private readonly IObject _device;

		public HostMappedDevice(XElement element, IObject device)
		{
			_element = element;
			_device = device;
		}

		public bool IsMapped => !string.IsNullOrEmpty(MappedDevice);

		/// <summary>
		/// The first other object of the device's project that has the mapped name, or an empty guid.
		/// </summary>
		public Guid GetMappedDevice
		{
			get
			{
				IMetaObject metaObject = _device.MetaObject;
				if (!IsMapped || metaObject == null)
					return Guid.Empty;
				return ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetAllObjects(metaObject.ProjectHandle, MappedDevice)
					.FirstOrDefault(g => g != metaObject.ObjectGuid);
			}
		}

		public string MappedDevice
		{
			get { return _element.Value; }
			set { _element.Value = value ?? string.Empty; }
		}
	}
}
