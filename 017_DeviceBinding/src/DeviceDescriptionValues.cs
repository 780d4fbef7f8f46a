/*
 * Memoises a value computed from a device description, keyed by device identification. The cache,
 * and its lookup of the system device repository, is created on the first GetValue call. It then
 * listens to the repository's install, uninstall and update events and drops the entry for the
 * affected device, so the next GetValue for that device recomputes it.
 */
namespace DeviceBinding
{
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Obsolete("MULTI-TARGET. Use CodeObject.DeviceDescriptionValueCache")]
    public class DeviceDescriptionValues<T>
    {
        /// <summary>
        /// Lazy defers resolving the repository through ComponentManager until a value is first
        /// requested; constructing this class touches nothing.
        /// </summary>
        private readonly Lazy<Cache> _lazyCache = new Lazy<Cache>(() => new Cache());
        private readonly Func<IDeviceDescription, T> _valueProvider;

        public DeviceDescriptionValues(Func<IDeviceDescription, T> valueProvider)
        {
            _valueProvider = valueProvider
                ?? throw new ArgumentNullException(nameof(valueProvider));
        }

        public T GetValue(IDeviceIdentification deviceIdentification)
        {
            return _lazyCache.Value.GetValue(deviceIdentification, _valueProvider);
        }

        private class Cache
        {
            private readonly IDictionary<IDeviceIdentification, T> _cache;
            private readonly IDeviceRepository3 _deviceRepository;

            public Cache()
            {
                _cache = new Dictionary<IDeviceIdentification, T>();
    
                _deviceRepository = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IDeviceRepository3>();

                // These handlers are the only way an entry leaves the cache.
                _deviceRepository.DescriptionInstalled += (s, e) => RemoveDeviceFromCache(e.DeviceIdentification);
                _deviceRepository.DescriptionUninstalled += (s, e) => RemoveDeviceFromCache(e.DeviceIdentification);
                _deviceRepository.DescriptionUpdated += (s, e) => RemoveDeviceFromCache(e.DeviceIdentification);
            }

            public T GetValue(
                IDeviceIdentification deviceIdentification,
                Func<IDeviceDescription, T> valueProvider)
            {
                // On a miss every installed device is scanned for an equal identification; if none
                // matches, the provider receives null and its result is cached just the same.
                if (!_cache.TryGetValue(deviceIdentification, out T value))
                {
                    var deviceDescription =
                        _deviceRepository
                        .GetAllDevices()
                        .Cast<IDeviceDescription>()
                        .Where(devDesc => devDesc.DeviceIdentification.Equals(deviceIdentification))
                        .FirstOrDefault();

                    value = valueProvider.Invoke(deviceDescription);

                    _cache[deviceIdentification] = value;
                }

                return value;
            }

            private void RemoveDeviceFromCache(IDeviceIdentification deviceIdentification)
            {
                _cache.Remove(deviceIdentification);
            }
        }
    }
}
