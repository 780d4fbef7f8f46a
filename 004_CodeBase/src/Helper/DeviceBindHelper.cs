namespace CodeBase.Helper
{
    using System;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Reaches the device object and its connectors behind a meta object.
    /// </summary>
    public static class DeviceBindHelper
    {
        /// <summary>
        /// Gets the device object held by the meta object, or null when it holds another object.
        /// </summary>
        /// <param name="metaObject">The meta object.</param>
        /// <returns>The device object or null.</returns>
        public static IDeviceObject GetDeviceObject(this IMetaObject metaObject)
        {
            return metaObject?.Object as IDeviceObject;
        }

        /// <summary>
        /// Gets the first connector of the device that matches.
        /// </summary>
        /// <param name="metaObject">The meta object of the device.</param>
        /// <param name="match">The condition the connector must meet.</param>
        /// <returns>The connector or null.</returns>
        public static IConnector GetConnector(IMetaObject metaObject, Func<IConnector, bool> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException(nameof(match));
            }

            var deviceObject = GetDeviceObject(metaObject);
            if (deviceObject == null || deviceObject.Connectors == null)
            {
                return null;
            }

            return deviceObject.Connectors.OfType<IConnector>().FirstOrDefault(match);
        }
    }
}
