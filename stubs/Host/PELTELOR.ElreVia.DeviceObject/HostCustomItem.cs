// Stands in for the host framework's custom item of a device or connector: one child of the description's <Custom> element, named by
// that child, whose data is the child's XML.
using System;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostCustomItem : ICustomItem
	{
		private readonly XElement _element;

		public HostCustomItem(XElement element)
		{
			_element = element;
		}

		public string Name => _element.Name.LocalName;

		public string Data => _element.ToString(SaveOptions.DisableFormatting);
	}
}
