using System.Xml.Linq;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;

using CdsObjectsHelper.Devices.Services;
using CodeObject;
using CommunityToolkit.Diagnostics;

using Utility.Xml;

namespace TargetWizard.Services
{
    /// <summary>
    /// Adds the device a wizard element names, as the wizard pages write it: its Name is the base
    /// name, its Type, Id and Version the device identification.
    /// </summary>
    [TypeGuid("{20974BC1-8B95-44F6-B019-96E27EB960E3}")]
    internal class AddDevice : IAddDevice
    {
        private readonly IAddNewDeviceToProject addNewDevice;

        public AddDevice()
            : this(AP.Deps.AddNewDeviceToProject)
        {
        }

        public AddDevice(IAddNewDeviceToProject addNewDevice)
        {
            Guard.IsNotNull(addNewDevice, nameof(addNewDevice));

            this.addNewDevice = addNewDevice;
        }

        public ObjectRef Execute(ObjectRef parentRef, XElement deviceXml)
        {
            Guard.IsNotNull(deviceXml, nameof(deviceXml));

            return addNewDevice.Execute(parentRef, XmlReader.GetAttributeString(deviceXml, "Name", null),
                XmlReader.GetAttributeInt(deviceXml, "Type"), XmlReader.GetAttributeString(deviceXml, "Id"), XmlReader.GetAttributeString(deviceXml, "Version"));
        }

        public ObjectRef Execute(ObjectRef parentRef, XElement deviceXml, IDeviceIdentification deviceIdentification)
        {
            Guard.IsNotNull(deviceXml, nameof(deviceXml));

            return addNewDevice.Execute(parentRef, XmlReader.GetAttributeString(deviceXml, "Name", null), deviceIdentification);
        }
    }
}
