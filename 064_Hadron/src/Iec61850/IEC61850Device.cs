/*
 * Holds one IEC 61850 server stub's GUID and name, plus the logical device parsed from the XML in
 * its custom items. Parsing happens at once in the constructor through Helper.GetCustomItems.
 * LogicalDevice is null when there are no custom items.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Xml.Linq;

namespace Hadron.Iec61850
{
    public class IEC61850Device
    {
        public IEC61850Device(IMetaObjectStub iec61850Stub)
        {
            DeviceGuid = iec61850Stub.ObjectGuid;
            DeviceName = iec61850Stub.Name;

            LogicalDevice = GetLogicalDevice(iec61850Stub);
        }

        public Guid DeviceGuid { get; }
        public string DeviceName { get; }
        public LogicalDevice LogicalDevice { get; set; }

        private LogicalDevice GetLogicalDevice(IMetaObjectStub iec61850Stub)
        {
            var customItems = Helper.GetCustomItems(iec61850Stub);

            if (customItems == null)
                return null;

            // Only the first custom item is read, because the loop returns on its first pass; an
            // empty list falls through to null.
            foreach (var customItem in customItems)
            {
                var logicalDeviveElement = ToLogicalDeviceElement((ICustomItem)customItem);
               
                return new LogicalDevice(logicalDeviveElement);
            }

            return null;
        }

        private XElement ToLogicalDeviceElement(ICustomItem customItem)
        {
            // Parse throws on malformed XML. A missing element on the path gives a null element,
            // which LogicalDevice accepts as a null name and no nodes.
            return XDocument.Parse(customItem.Data)
                .Element("IEC61850ProjectDescription")
                ?.Element("Server")
                ?.Element("LogicalDevice");
        }
    }
}
