using System.Globalization;
using System.Xml.Linq;
using PELTELOR.ElreVia.Core.Components;
using CdsObjectsHelper.Devices;

namespace DeviceService.Services
{
    /// <summary>
    /// Reads the device an element names as a device identification does, from its Type, Id and
    /// optional Version child elements; without a Version every version matches.
    /// </summary>
    [TypeGuid("{6f4dea25-0d18-464d-814a-76965fdaca21}")]
    public class CreateMatchDeviceCriteria : ICreateMatchDeviceCriteria
    {
        public MatchDeviceCriteria Execute(XElement element)
        {
            XNamespace ns = element.Name.Namespace;
            int type = int.Parse(element.Element(ns + "Type").Value, CultureInfo.InvariantCulture);
            string id = element.Element(ns + "Id").Value;
            XElement version = element.Element(ns + "Version");

            return version == null
                ? AP.Deps.MatchDeviceFactory.Create(type, id)
                : AP.Deps.MatchDeviceFactory.Create(type, id, version.Value);
        }
    }
}
