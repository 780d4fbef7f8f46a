/*
 * Answers whether a property array contains a device property that meets a condition. Every
 * overload ends in the predicate version, which keeps the `IDeviceProperty` entries that pass the
 * filter and reports whether any remain. The id and type overloads build that predicate, and the
 * safety CPU checks compare against `NX3810.DeviceIdentificationId`.
 */
namespace SafetySupport
{
    using System;
    using System.Linq;
    using Evsatro.Devices.ShapeControllers.Modules;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    internal static class DeviceHelper
    {
        public static bool IsDevice(IMetaObjectStub deviceStub, string deviceId)
        {
            return IsDevice(deviceStub.Properties, deviceId);
        }

        public static bool IsDevice(IObjectProperty[] properties, int type)
        {
            return IsDevice(properties, p => p.DeviceIdentification.Type == type);
        }

        public static bool IsDevice(this IObjectProperty[] properties, string id)
        {
            // Ids are compared ordinally and ignoring case, so "ab" matches "AB" whatever the
            // current culture.
            var compare = StringComparer.OrdinalIgnoreCase;
            return IsDevice(properties, p => compare.Equals(p.DeviceIdentification.Id, id));
        }

        public static bool IsDevice(IObjectProperty[] properties, Predicate<IDeviceProperty> filter = null)
        {
            // A null filter accepts every device property, so the call then asks only whether any
            // device property exists; an empty array gives false.
            filter = filter ?? (p => true);

            var candidates = properties.OfType<IDeviceProperty>()
                .Where(deviceProperty => filter(deviceProperty));

            var any = candidates.Any();

            return any;
        }

        public static bool IsSafetyCpuDevice(IMetaObjectStub stub)
        {
            return IsDevice(stub, NX3810.DeviceIdentificationId);
        }

        public static bool IsSafetyCpuDevice(IDeviceObject deviceObject)
        {
            return IsDevice(deviceObject.MetaObject.Properties, NX3810.DeviceIdentificationId);
        }
    }
}
