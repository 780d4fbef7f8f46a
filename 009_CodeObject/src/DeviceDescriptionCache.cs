namespace CodeObject
{
    using System;
    using System.Collections.Specialized;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using NetExtensions;

    /// <summary>
    /// Keeps the installed device descriptions that satisfy one predicate, and passes on change
    /// notifications from the inner cache.
    /// </summary>
    public class DeviceDescriptionCache : INotifyCollectionChanged
    {
        private readonly Func<IDeviceDescription, bool> matchCriteria;
        private readonly DeviceDescriptionValueCache<bool> cache;

        public DeviceDescriptionCache(Func<IDeviceDescription, bool> matchCriteria)
        {
            Contracts.RequireArgNotNull(matchCriteria, "matchCriteria");

            this.matchCriteria = matchCriteria;
            // The inner cache stores only the matching devices; the stored bool is always true, so
            // only the keys matter.
            this.cache = new DeviceDescriptionValueCache<bool>(TryGetDeviceValue);

            this.cache.CollectionChanged += (s, e) =>
                {
                    // The sender is replaced with this wrapper, so handlers never see the inner
                    // cache.
                    this.CollectionChanged?.Invoke(this, e);
                };
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool IsCacheLoaded
        {
            get { return this.cache.IsCacheLoaded; }
        }

        public IDeviceIdentification[] Devices
        {
            get { return this.cache.Devices; }
        }

        /// <summary>
        /// Kind of a "quick action" to load the devices cache upfront. Otherwise it will be loaded when its data is first accessed.
        /// </summary>
        /// <returns>True if the cache has been <b>newly</b> loaded, i.e. if it has <b>not</b> been already loaded before.</returns>
        public bool LoadCache()
        {
            return this.cache.LoadCache();
        }

        public bool HasDeviceDecription(IDeviceIdentification deviceIdentification)
        {
            if (deviceIdentification == null)
            {
                return false;
            }

            // Loads the whole cache on first use if it is not loaded yet.
            return cache.HasValue(deviceIdentification);
        }

        private bool TryGetDeviceValue(IDeviceDescription devDesc, out bool value)
        {
            bool result = this.matchCriteria(devDesc);
            value = result;
            // Returning the match result means devices that fail the predicate are never added.
            return result;
        }
    }
}
