// Stands in for the host framework's logical GVL object: a GVL whose variables are exchanged with a logical device; like a physical
// device it is mapped onto that device, whose name is kept as the text of its <MappedDevice> element and saved with the project.
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostLogicalGVLObject : HostGVLObject, ILogicalGVLObject, ILogicalDevice
	{
		private readonly XElement _mappedDevice = new XElement("MappedDevice");

		[DefaultSerialization("MappedDevice")]
		[DefaultDuplication(DuplicationMethod.ByValue)]
		private string SerializedMappedDevice
		{
			get { return _mappedDevice.Value; }
			set { _mappedDevice.Value = value ?? string.Empty; }
		}

		public bool IsPhysical => true;

		public IMappedDevice[] MappedDevices => new IMappedDevice[] { new HostMappedDevice(_mappedDevice, this) };
	}
}
