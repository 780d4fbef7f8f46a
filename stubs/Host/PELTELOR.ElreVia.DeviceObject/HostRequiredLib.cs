// Stands in for the host framework's required library of a connector: a <RequiredLib> element (name, vendor, version, placeholder).
// The stand-in makes no function block instances of it.
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostRequiredLib : IRequiredLib3
	{
		private readonly XElement _element;

		public HostRequiredLib(XElement element)
		{
			_element = element;
		}

		public string LibName => (string)_element.Attribute("libname");

		public string Vendor => (string)_element.Attribute("vendor");

		public string Version => (string)_element.Attribute("version");

		public string Client => (string)_element.Attribute("client");

		public string PlaceHolderLib => (string)_element.Attribute("placeholderlib");

		public IFbInstanceList FbInstances => null;
	}
}
