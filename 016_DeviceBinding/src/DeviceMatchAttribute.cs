/*
 * Class attribute naming the type used for device matching; the constructor accepts only classes
 * implementing IDeviceMatch or IDeviceMatchProvider, throwing ArgumentException otherwise.
 */
using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DeviceMatchAttribute : Attribute
    {
        public DeviceMatchAttribute(Type deviceMatchType)
        {
            if (!deviceMatchType.IsClass)
            {
                throw new ArgumentException("The argument must be a class.", nameof(deviceMatchType));
            }

            // Either interface is enough, and abstract classes pass both checks.
            if (!(typeof(IDeviceMatch).IsAssignableFrom(deviceMatchType) ||
                typeof(IDeviceMatchProvider).IsAssignableFrom(deviceMatchType)))
                                throw new ArgumentException($"\"{deviceMatchType.FullName}\" is not supported.", nameof(deviceMatchType));
            DeviceMatchType = deviceMatchType;
        }

        public Type DeviceMatchType { get; }
    }
}
