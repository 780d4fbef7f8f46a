using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;

namespace CodeBase.Utils
{
    /// <summary>
    /// Util functions for device management.
    /// </summary>
    public static class DeviceUtil
    {
        /// <summary>
        /// Returns all parameters of all connectors.
        /// </summary>
        /// <param name="deviceObject"> The device object. </param>
        /// <returns> A sequence of parameters. </returns>
        public static IEnumerable<IParameter> GetParameters(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                return Enumerable.Empty<IParameter>();
            }

            // Parameters are flattened across all connectors, so the same id may appear once per
            // connector.
            return from IConnector connector in deviceObject.Connectors
                   from IParameter parameter in connector.HostParameterSet
                   select parameter;
        }

        /// <summary>
        /// Gets the I/O parameters.
        /// </summary>
        /// <param name="deviceObject"> The device object. </param>
        /// <returns> All IO mappings of the device. </returns>
        public static IEnumerable<IParameter> GetIoParameters(IDeviceObject deviceObject)
        {
            // Only input and output channels count as I/O, and all other channel types are
            // excluded.
            return (from parameter in GetParameters(deviceObject)
                    select new { parameter, channelType = parameter.ChannelType }
                    into c
                    where c.channelType == ChannelType.Input ||
                          c.channelType == ChannelType.Output
                    select c.parameter);
        }
    }
}
