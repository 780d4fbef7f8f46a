namespace Evsatro.Devices.DeviceData
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using Evsatro.Devices.DeviceData.DevicesBase;
    using Evsatro.Devices.ShapeControllers.DevicesBase;

    /// <summary>
    /// The devices of one configuration diagram.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// The device data, in the order they were added.
        /// </summary>
        private readonly List<DeviceDataBase> devices = new List<DeviceDataBase>();

        /// <summary>
        /// The configuration of each project, by project handle.
        /// </summary>
        private static readonly Dictionary<int, Configuration> ProjectConfigurations = new Dictionary<int, Configuration>();

        /// <summary>
        /// Gets or sets the handle of the project whose devices this configuration holds.
        /// </summary>
        public int ProjectHandle { get; set; }

        /// <summary>
        /// Gets the devices of this configuration.
        /// </summary>
        public IEnumerable<DeviceDataBase> Devices
        {
            get { return this.devices; }
        }

        /// <summary>
        /// Adds a device; a device already in the configuration is not added twice.
        /// </summary>
        /// <param name="device">The device data.</param>
        public void Add(DeviceDataBase device)
        {
            if (!this.devices.Contains(device))
            {
                this.devices.Add(device);
            }
        }

        /// <summary>
        /// Gets the configuration of the project, made empty on first use.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The configuration.</returns>
        public static Configuration GetConfiguration(int projectHandle)
        {
            lock (ProjectConfigurations)
            {
                Configuration configuration;
                if (!ProjectConfigurations.TryGetValue(projectHandle, out configuration))
                {
                    configuration = new Configuration { ProjectHandle = projectHandle };
                    ProjectConfigurations.Add(projectHandle, configuration);
                }

                return configuration;
            }
        }

        /// <summary>
        /// Finds the data of a device object in its project's configuration.
        /// </summary>
        /// <param name="metaObject">The device object.</param>
        /// <returns>The device data, or null.</returns>
        public static DeviceDataBase FindDevice(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub metaObject)
        {
            return metaObject == null ? null : FindDevice(metaObject.ObjectGuid, metaObject.ProjectHandle);
        }

        /// <summary>
        /// Finds the data of a device in the project's configuration; a device object of the
        /// project that has none yet gets the data of its device type, added to the configuration.
        /// </summary>
        /// <param name="uniqueId">The device unique id (its object guid).</param>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The device data, or null when the object is no device of a known type.</returns>
        public static DeviceDataBase FindDevice(Guid uniqueId, int projectHandle)
        {
            Configuration configuration = GetConfiguration(projectHandle);
            return configuration.GetDevice(uniqueId) ?? configuration.AddDeviceOf(uniqueId);
        }

        /// <summary>
        /// Gets the devices whose device type is of the category (library band).
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns>The device data.</returns>
        public DeviceDataBase[] GetDevicesByCategory(int category)
        {
            return this.devices.Where(device => DeviceBuilder.CreateDeviceFromData(device)?.Category == category).ToArray();
        }

        /// <summary>
        /// Gets the configurations of the project: the stand-alone editor holds one per project.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>The configurations.</returns>
        public static IEnumerable<Configuration> GetAvailableConfigurations(int projectHandle)
        {
            return new[] { GetConfiguration(projectHandle) };
        }

        /// <summary>
        /// Gets the racks of this configuration, in the order added.
        /// </summary>
        /// <returns>The rack data.</returns>
        public RackDataBase[] GetRacks()
        {
            return this.devices.OfType<RackDataBase>().ToArray();
        }

        /// <summary>
        /// Gets the devices of the type, or of a type derived from it, in the order added.
        /// </summary>
        /// <param name="type">The data type.</param>
        /// <returns>The device data.</returns>
        public DeviceDataBase[] GetDevicesByType(Type type)
        {
            return this.devices.Where(type.IsInstanceOfType).ToArray();
        }

        /// <summary>
        /// Adds the data of the project's device object, by the device type its identification names.
        /// </summary>
        /// <param name="uniqueId">The object guid.</param>
        /// <returns>The device data, or null.</returns>
        private DeviceDataBase AddDeviceOf(Guid uniqueId)
        {
            IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

            IDeviceObject device = objectManager.ExistsObject(this.ProjectHandle, uniqueId) ? objectManager.GetObjectToRead(this.ProjectHandle, uniqueId).Object as IDeviceObject : null;
            DeviceBase deviceType = device?.DeviceIdentification != null ? DeviceBuilder.FindDeviceById(device.DeviceIdentification.Id) : null;

            return deviceType != null ? (DeviceDataBase)Activator.CreateInstance(deviceType.DataType, uniqueId, this) : null;
        }

        /// <summary>
        /// Gets the device with this unique id, or null.
        /// </summary>
        /// <param name="uniqueId">The device unique id.</param>
        /// <returns>The device data or null.</returns>
        public DeviceDataBase GetDevice(Guid uniqueId)
        {
            return this.devices.FirstOrDefault(device => device.UniqueId == uniqueId);
        }
    }
}
