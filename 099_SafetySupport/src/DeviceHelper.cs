namespace SafetySupport
{
    using System;
    using System.Linq;
    using Evsatro.Devices.ShapeControllers.Modules;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Matches objects by the identification held in their device property.
    /// </summary>
    internal static class DeviceHelper
    {
        public static bool IsDevice(IMetaObjectStub deviceStub, string deviceId)
        {
            var isDevice = IsDevice(deviceStub.Properties, deviceId);
            return isDevice;
        }

        public static bool IsDevice(IObjectProperty[] properties, int type)
        {
            var isDevice = IsDevice(properties, p => p.DeviceIdentification.Type == type);
            return isDevice;
        }

        /// <summary>
        /// Ids compare ordinally and ignore case, so "ab" matches "AB".
        /// </summary>
        public static bool IsDevice(this IObjectProperty[] properties, string id)
        {
            var compare = StringComparer.OrdinalIgnoreCase;
            var isDevice = IsDevice(properties, p => compare.Equals(p.DeviceIdentification.Id, id));
            return isDevice;
        }

        /// <summary>
        /// With no filter, this returns true for any object that has at least one IDeviceProperty.
        /// Other property kinds are ignored, and an empty array gives false. OfType throws on a
        /// null array.
        /// </summary>
        public static bool IsDevice(IObjectProperty[] properties, Predicate<IDeviceProperty> filter = null)
        {
            filter = filter ?? (p => true);

            var candidates = properties.OfType<IDeviceProperty>()
                .Where(deviceProperty => filter(deviceProperty));

            // Any stops at the first matching property.
            var any = candidates.Any();

            return any;
        }

        public static bool IsSafetyCpuDevice(IMetaObjectStub stub)
        {
            var isSafetyCpuDevice = IsDevice(stub, NX3810.DeviceIdentificationId);
            return isSafetyCpuDevice;
        }

        public static bool IsSafetyCpuDevice(IDeviceObject deviceObject)
        {
            var isSafetyCpuDevice = IsDevice(deviceObject.MetaObject.Properties, NX3810.DeviceIdentificationId);
            return isSafetyCpuDevice;
        }
    }
}
