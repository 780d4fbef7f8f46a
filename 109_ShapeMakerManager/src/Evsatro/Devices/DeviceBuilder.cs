namespace Evsatro.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using PELTELOR.ElreVia.Core.Components;
    using DevicesShapeControllers.DevicesBase;
    using Evsatro.Devices.DeviceData;
    using Evsatro.Devices.DeviceData.DevicesBase;
    using Evsatro.Devices.ShapeControllers.DevicesBase;
    using Nevron.Diagram;

    /// <summary>
    /// Knows the device types of the diagram (the shape controllers of this assembly and of those
    /// added by the plug-ins) and creates a device for its data.
    /// </summary>
    public static class DeviceBuilder
    {
        /// <summary>
        /// The assemblies searched for device types.
        /// </summary>
        private static readonly List<Assembly> Assemblies = new List<Assembly> { typeof(DeviceBuilder).Assembly };

        /// <summary>
        /// The shape handler of the host, found on first use.
        /// </summary>
        private static IShapeHandler shapeHandler;

        /// <summary>
        /// Gets the shape handler that makes the shapes of the devices.
        /// </summary>
        public static IShapeHandler ShapeHandler
        {
            get
            {
                if (shapeHandler == null)
                {
                    Type type = ComponentManager.Singleton.FindImplementations(typeof(IShapeHandler)).First();
                    shapeHandler = (IShapeHandler)ComponentManager.Singleton.Instantiate(type);
                }

                return shapeHandler;
            }
        }

        /// <summary>
        /// Adds an assembly whose device types the builder knows from then on.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        public static void AddExternalAssembly(Assembly assembly)
        {
            lock (Assemblies)
            {
                if (!Assemblies.Contains(assembly))
                {
                    Assemblies.Add(assembly);
                }
            }
        }

        /// <summary>
        /// Creates the device for this data: one of the device type whose data type is the data's type;
        /// of several, the one with the identification id of the data's device object.
        /// </summary>
        /// <param name="deviceData">The device data.</param>
        /// <returns>The device, or null when no device type has this data type.</returns>
        public static DeviceBase CreateDeviceFromData(DeviceDataBase deviceData)
        {
            if (deviceData == null)
            {
                return null;
            }

            string deviceId = deviceData.DeviceObject?.DeviceIdentification?.Id;
            DeviceBase device = GetDevices().Where(candidate => candidate.DataType == deviceData.GetType()).OrderBy(candidate => candidate.DeviceId != deviceId).FirstOrDefault();

            if (device != null)
            {
                device.Data = deviceData;
            }

            return device;
        }

        /// <summary>
        /// Gets the device of the configuration that this shape draws.
        /// </summary>
        /// <param name="shape">The shape.</param>
        /// <param name="configuration">The configuration.</param>
        /// <returns>The device, or null.</returns>
        public static DeviceBase GetDevice(NShape shape, Configuration configuration)
        {
            return CreateDeviceFromData(configuration.GetDevice(shape.UniqueId));
        }

        /// <summary>
        /// Creates a device of the type with this identification id.
        /// </summary>
        /// <param name="deviceId">The identification id.</param>
        /// <returns>The device, or null when no device type has the id.</returns>
        public static DeviceBase FindDeviceById(string deviceId)
        {
            return GetDevices().FirstOrDefault(device => device.DeviceId == deviceId);
        }

        /// <summary>
        /// Gets one device of each type of the category (library band).
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns>The devices.</returns>
        public static IEnumerable<DeviceBase> GetDevicesByCategory(int category)
        {
            return GetDevices().Where(device => device.Category == category);
        }

        /// <summary>
        /// Creates one device of each known device type.
        /// </summary>
        /// <returns>The devices.</returns>
        private static IEnumerable<DeviceBase> GetDevices()
        {
            Assembly[] assemblies;

            lock (Assemblies)
            {
                assemblies = Assemblies.ToArray();
            }

            return assemblies.SelectMany(GetDeviceTypes)
                .Where(type => !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                .Select(type => (DeviceBase)Activator.CreateInstance(type));
        }

        /// <summary>
        /// Gets the device types of the assembly among those that load: under Mono the types built on WPF do not.
        /// </summary>
        /// <param name="assembly">The assembly.</param>
        /// <returns>The types.</returns>
        private static IEnumerable<Type> GetDeviceTypes(Assembly assembly)
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                types = ex.Types.Where(type => type != null).ToArray();
            }

            return types.Where(type =>
            {
                try
                {
                    return typeof(DeviceBase).IsAssignableFrom(type);
                }
                catch (TypeLoadException)
                {
                    return false;
                }
            });
        }
    }
}
