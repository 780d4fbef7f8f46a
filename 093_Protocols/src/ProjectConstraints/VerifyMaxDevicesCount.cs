namespace Protocols.ProjectConstraints
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase;
    using CodeBase.Extensions;
    using CodeBase.Messages;

    /// <summary>
    /// Class that verifies the maximun of a group of device.
    /// <remarks>
    /// This class uses the custom data <code>PLCDevice.CustomItems["Protocols"]</code>. The content is an xml with a context like the following:
    /// <code>
    /// &lt;Protocols&gt;
    ///     &lt;MaxDevicesCount&gt;
    ///         &lt;DevicesGroup Name=&quot;Serial Modbus Device&quot; MaxCount=&quot;5&quot;&gt;
    ///             &lt;Device DeviceId=&quot;ElreviaControl_I2_Modbus_RTU&quot; ModuleId=&quot;IoDrvModbusSerial&quot;/&gt;
    ///             &lt;Device DeviceId=&quot;ModbusSerialSlave_V2&quot;/&gt;
    ///         &lt;/DevicesGroup&gt;
    ///     &lt;/MaxDevicesCount&gt;
    /// &lt;/Protocols&gt;
    /// </code>
    /// where, DevicesGroup has the name of the group, maximum devices allowed and the allowed Device specified by ether
    /// only <code>DeviceId</code> and <code>ModuleId</code> or <code>DeviceId</code> only.
    /// </remarks>
    /// </summary>
    [TypeGuid("{5d858bbc-d3b9-4e0a-b2e3-a5685a6dae74}")]
    public class VerifyMaxDevicesCount : IProjectConstraintBeforeCompile
    {
        /// <inheritdoc />
        public void VerifyOnBeforeCompile(int projectHandle, CompileEventArgs compileEventArgs)
        {
            // Collecting every device in the project is deferred until the first group exists, so
            // projects without group data skip the scan.
            IDeviceIdentification[] GetDevicesIdentifications()
            {
                return Protocols.AP.Deps.ObjectMgr.GetAllDevicesAsStub(projectHandle).Select(stub => DeviceHelper.GetDeviceIdentification(stub)).ToArray();
            }

            IDeviceObject plcDevice = DeviceHelper.GetPlcDevice(projectHandle);

            if (plcDevice == null)
            {
                return;
            }

            IDeviceIdentification[] devicesIdentifications = null;

            foreach (DevicesCountGroup group in CreateDevicesCountGroups(plcDevice))
            {
                // Computed at most once and shared by all groups of this compile.
                devicesIdentifications = devicesIdentifications ?? GetDevicesIdentifications();
                int count = group.CountDevices(devicesIdentifications);

                // The limit is inclusive: with MaxCount 5, five matching devices pass and six
                // report an error.
                if (count <= group.MaxCount)
                {
                    continue;
                }

                string message = string.Format(CultureInfo.InvariantCulture, Protocols.Strings.ProjectConstraints_MaxDevicesCount, group.Name, group.MaxCount, count);
                // The error is attached to the PLC device object instead of the offending devices,
                // since a group can span many of them.
                var projectMessage = new Message(projectHandle, plcDevice.MetaObject.ObjectGuid, message, PELTELOR.ElreVia.Core.Messages.Severity.Error);
                CompilationMessageStore.AddMessage(projectMessage);
            }
        }

        private IEnumerable<DevicesCountGroup> CreateDevicesCountGroups(IDeviceObject plcDevice)
        {
            // Element names are looked up in this namespace, so custom data written without it
            // yields no groups, while attributes are read without a namespace.
            XNamespace ns = XNamespace.Get("http://www.3s-software.com/schemas/DeviceDescription-1.0.xsd");

            ICustomItem customItem = plcDevice.CustomItems.Cast<ICustomItem>().Where(c => c.Name == "Protocols").FirstOrDefault();
            string data = customItem?.Data;

            // A missing "Protocols" item or an item with null data yields no groups; malformed XML
            // makes Parse throw.
            if (data == null)
            {
                return Enumerable.Empty<DevicesCountGroup>();
            }

            XDocument doc = XDocument.Parse(customItem.Data);
            IEnumerable<XElement> devicesGroups = doc.Element(ns + "Protocols")?.Element(ns + "MaxDevicesCount")?.Elements(ns + "DevicesGroup")
                                                  ?? Enumerable.Empty<XElement>();

            // A missing Name or MaxCount attribute throws a NullReferenceException, and a
            // non-numeric MaxCount throws a FormatException; evaluation is deferred until the
            // caller enumerates.
            IEnumerable<DevicesCountGroup> groups = devicesGroups
                .Select(e => new { e, Name = e.Attribute("Name").Value })
                .Select(a => new { a, MaxCount = a.e.Attribute("MaxCount").Value })
                .Select(
                    a => new DevicesCountGroup(
                        a.a.Name,
                        int.Parse(a.MaxCount, CultureInfo.InvariantCulture),
                        CreateConstraints(a.a.e.Elements(ns + "Device")).ToArray()));

            return groups;
        }

        private static IEnumerable<Constraint> CreateConstraints(IEnumerable<XElement> devicesElements)
        {
            foreach (XElement deviceElement in devicesElements)
            {
                // DeviceId is required and a missing one throws, while a missing ModuleId is
                // passed as null, not the constructor default.
                var match = new Constraint(
                    deviceElement.Attribute("DeviceId").Value,
                    deviceElement.Attribute("ModuleId")?.Value);

                yield return match;
            }
        }

        /// <summary>
        /// Represent devices that have the same constraints.
        /// </summary>
        private class DevicesCountGroup
        {
            /// <summary>
            /// Array of constraints.
            /// </summary>
            private readonly Constraint[] _constraints;

            /// <summary>
            /// Initializes a new instance of the <see cref="DevicesCountGroup"/> class.
            /// </summary>
            /// <param name="name">The name of the devices group.</param>
            /// <param name="maxCount">The maxCount of devices for this group.</param>
            /// <param name="constraints">The constraints that RHS device should match.</param>
            public DevicesCountGroup(string name, int maxCount, IEnumerable<Constraint> constraints)
            {
                this.Name = name;
                this.MaxCount = maxCount;
                this._constraints = constraints.ToArray();
            }

            /// <summary>
            /// Gets the name of the device.
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// Gets the maximum amount of device for this group.
            /// </summary>
            public int MaxCount { get; private set; }

            /// <summary>
            /// Counts how many devices are in <paramref name="devicesIdentifications"/> that
            /// match with this constraint.
            /// </summary>
            /// <param name="devicesIdentifications">Devices identifications of a project.</param>
            /// <returns>The count of <paramref name="devicesIdentifications"/> matching with this constraint.</returns>
            public int CountDevices(IEnumerable<IDeviceIdentification> devicesIdentifications)
            {
                // A device is counted once even if it matches several constraints, so overlapping
                // Device entries do not double count.
                int count = devicesIdentifications.Count(
                    devIdentification => this._constraints.Any(deviceMatch => deviceMatch.IsMatch(devIdentification)));

                return count;
            }
        }

        private class Constraint
        {
            /// <summary>
            /// The empty-string default only applies when moduleId is omitted, and
            /// CreateConstraints always passes a value.
            /// </summary>
            public Constraint(string deviceId, string moduleId = "")
            {
                this.DeviceId = deviceId;
                this.ModuleId = moduleId;
            }

            /// <summary>
            /// Gets the device identifier or its preferred short identifier
            /// to match.
            /// </summary>
            public string DeviceId { get; private set; }

            /// <summary>
            /// Gets the module identifier to match with the device if the device has used_modules XML section.
            /// </summary>
            public string ModuleId { get; private set; }

            /// <summary>
            /// Verifies is a device identification matches with <see cref="DeviceId"/> and <see cref="ModuleId"/>.
            /// </summary>
            /// <param name="deviceIdentification">Device identification to match.</param>
            /// <returns>True if matches. Otherwise, false.</returns>
            public bool IsMatch(IDeviceIdentification deviceIdentification)
            {
                return CodeBase.DeviceHelper.IsMatch(deviceIdentification, this.DeviceId, this.ModuleId);
            }
        }
    }
}
