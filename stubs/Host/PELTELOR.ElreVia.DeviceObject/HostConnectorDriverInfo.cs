// Stands in for the host framework's driver information of a connector: its <DriverInfo> element, with the libraries the connector
// requires (<RequiredLib>).
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostConnectorDriverInfo : IDriverInfo8
	{
		private readonly XElement _element;

		public HostConnectorDriverInfo(XElement element)
		{
			_element = element;
		}

		public string BusCycleTask
		{
			get { return (string)_element.Attribute("BusCycleTask"); }
			set { _element.SetAttributeValue("BusCycleTask", value); }
		}

		public bool EnableDiagnosis
		{
			get { return (bool?)_element.Attribute("enableDiagnosis") ?? false; }
			set { _element.SetAttributeValue("enableDiagnosis", value); }
		}

		public IRequiredLibsList RequiredLibs => new HostRequiredLibsList(HostDeviceXml.Children(_element, "RequiredLib").Select(e => new HostRequiredLib(e)).ToArray());
	}
}
