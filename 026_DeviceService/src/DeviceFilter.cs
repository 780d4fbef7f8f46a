/*
 * Holds the device includes that decide which children a device relationship admits, plus an
 * optional MaxChildrenCount. A null include list falls back to the factory's include-any-device
 * default, and GetInclude returns the first include whose device matcher accepts the
 * identification.
 */
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;

namespace DeviceService
{
    public class DeviceFilter : IDeviceFilter
    {
        public DeviceFilter(IEnumerable<IDeviceInclude> includes, int? maxChildrenCount = null)
        {
            MaxChildrenCount = maxChildrenCount;
            Includes = includes != null
                ? includes.ToArray()
                : new[] {AP.Deps.DeviceConstraintsFactory.DefaultIncludeAnyDevice};
        }

        public int? MaxChildrenCount { get; private set; }
        public IEnumerable<IDeviceInclude> Includes { get; private set; }

        public IDeviceInclude GetInclude(IDeviceIdentification deviceIdentification)
        {
            // Includes with no MatchDevice, such as connector-only DeviceInclude instances, are
            // skipped rather than invoked.
            foreach (var i in Includes)
                if (i.MatchDevice != null && i.MatchDevice(deviceIdentification))
                    return i;
            return null;
        }
    }
}
