using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;

namespace Evsatro.DiagramEditor
{
    [TypeGuid("{6B1E0C52-3F7A-4D1B-9E58-2C4A7D90B613}")]
    internal class DeviceFilterFactory : IDeviceFilterFactory
    {
        /// <summary>
        /// The filter accepts a description whose device type is one of the given types.
        /// </summary>
        public IDeviceFilter Create(int[] deviceTypes) => new DeviceTypeFilter(deviceTypes);

        private class DeviceTypeFilter : IDeviceFilter
        {
            private readonly int[] deviceTypes;

            public DeviceTypeFilter(int[] deviceTypes) => this.deviceTypes = deviceTypes;

            public bool Match(IDeviceDescription deviceDescription) => deviceTypes.Contains(deviceDescription.DeviceIdentification.Type);
        }
    }
}
