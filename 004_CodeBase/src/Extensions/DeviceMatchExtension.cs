namespace CodeBase.Extensions
{
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase.Helper;
    using DeviceBinding;

    /// <summary>Defines the <see cref="DeviceMatchExtension" /> class used to customize standard ELREVIA <see cref="IDeviceMatch"/> object.</summary>
    public static class DeviceMatchExtension
    {
        /// <summary>
        /// Check if matches withs <see cref="DeviceIdentification"/> of the <see cref="IMetaObjectStub"/>.
        /// </summary>
        /// <returns>
        /// true if the references match the device description of the Mos; otherwise, false.
        /// </returns>
        /// <param name="deviceMatch">An instance of <see cref="IDeviceMatch"/>.</param>
        /// <param name="mos">The mos.</param>
        public static bool IsMatch(this IDeviceMatch deviceMatch, IMetaObjectStub mos)
        {
            // Only stubs whose object type is a device are checked; null or non-device stubs give
            // false.
            if (mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                // FirstOrDefault returns null when no IDeviceProperty is present, and the next
                // line then dereferences it.
                var deviceIdentification = mos.Properties.OfType<IDeviceProperty>().FirstOrDefault();
                return deviceMatch.IsMatch(deviceIdentification.DeviceIdentification);
            }

            return false;
        }

        /// <summary>
        /// Check if matches withs <see cref="DeviceIdentification"/> of the <see cref="IDeviceObject"/>
        /// .
        /// </summary>
        /// <returns>
        /// true if the references match the device description of the meta object; otherwise, false.
        /// </returns>
        /// <param name="deviceMatch">An instance of<see cref="IDeviceMatch"/>.</param>
        /// <param name="meta">The MetaObject.</param>
        public static bool IsMatch(this IDeviceMatch deviceMatch, IMetaObject meta)
        {
            // A meta object whose device object is null gives false through the IDeviceObject
            // overload.
            return meta != null && deviceMatch.IsMatch(DeviceBindHelper.GetDeviceObject(meta));
        }

        /// <summary>
        /// Check if matches withs <see cref="DeviceIdentification"/> of the <see cref="IDeviceObject"/>.
        /// </summary>
        /// <returns>
        /// true if the references match the device description of the device object; otherwise, false.
        /// </returns>
        /// <param name="deviceMatch">An instance of<see cref="IDeviceMatch"/>.</param>
        /// <param name="deviceObject">The Device Object.</param>
        public static bool IsMatch(this IDeviceMatch deviceMatch, IDeviceObject deviceObject)
        {
            return deviceObject != null && deviceMatch.IsMatch(deviceObject.DeviceIdentification);
        }

        /// <summary>Looks for a connector of an <see cref="IDeviceObject"/> referenced by an <see cref="IDeviceMatch"/>.</summary>
        /// <param name="deviceMatch">An instance of <see cref="IDeviceMatch"/>.</param>
        /// <param name="metaObject">MetaObject with connectors.</param>
        /// <returns>Instance of <see cref="IConnector" /> or NULL if not matched.</returns>
        /// <example>
        /// IConnector parentPlcConnector = deviceMatch.FindConnector(ancestorPlcDeviceMetaObject);
        /// </example>
        public static IConnector FindConnector(this IDeviceMatch deviceMatch, IMetaObject metaObject)
        {
            // A metaObject that is not a matching device gives null right away.
            if (!deviceMatch.IsMatch(metaObject))
            {
                return null;
            }

            // An explicit connector object is accepted only when the match supports IDeviceMatch2
            // and that check approves it.
            if (metaObject.Object is IExplicitConnector explicitConnector)
            {
                return deviceMatch is IDeviceMatch2 deviceMatch2 &&
                    deviceMatch2.IsValidConnector(explicitConnector) ? explicitConnector : null;
            }

            // On a device, the matching connector is searched among its connectors.
            IConnector connector = deviceMatch.FindConnector(metaObject.Cast<IDeviceObject>().Connectors);

            // Explicit connectors found here are rejected; they are only returned through the
            // branch above.
            return connector != null && !connector.IsExplicit ? connector : null;
        }
    }
}
