/*
 * Keeps a lazily built dictionary that maps device identifications to a value taken from each
 * installed device description, and keeps it in step with the device repository. The constructor
 * subscribes to the repository's install, uninstall and update events. The dictionary itself is
 * built only on the first LoadCache call or the first read through Cache. Until then the event
 * handlers do nothing, because the full scan in CreateCache will see any earlier changes. After
 * loading, each change to the dictionary raises CollectionChanged with Add, Replace or Remove.
 */
namespace CodeObject
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.DeviceObject;
    using NetExtensions;

    public class DeviceDescriptionValueCache<TValue> : INotifyCollectionChanged
    {
        #region Cmp

        /// <summary>
        /// Keys match on type, id, module id and version, all compared ignoring case. The version
        /// counts because the parameterless constructor does not set ignoreVersion.
        /// </summary>
        private static readonly DeviceIdentificationEqualityComparer Cmp = new();

        /// <summary>
        /// Decides for each description whether it gets an entry. Returning false leaves the device
        /// out of the cache, and the out value becomes the cached value.
        /// </summary>
        private readonly TryGetDeviceDescriptionValue<TValue> tryGetDeviceValue;

        /// <summary>
        /// Null means the cache is not loaded yet, and IsCacheLoaded relies on this.
        /// </summary>
        private IDictionary<IDeviceIdentification, TValue> cache;
        #endregion
        public DeviceDescriptionValueCache(TryGetDeviceDescriptionValue<TValue> tryGetDeviceValue)
        {
            Contracts.RequireArgNotNull(tryGetDeviceValue, "tryGetDeviceValue");

            this.tryGetDeviceValue = tryGetDeviceValue;
            AP.Deps.DeviceRepository.DescriptionInstalled += On_DeviceDescriptionInstalled;
            AP.Deps.DeviceRepository.DescriptionUninstalled += On_DeviceDescriptionUninstalled;
            AP.Deps.DeviceRepository.DescriptionUpdated += On_DeviceDescriptionUpdated;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public bool IsCacheLoaded
        {
            get { return cache != null; }
        }

        public IDeviceIdentification[] Devices
        {
            get { return Cache.Keys.ToArray(); }
        }

        /// <summary>
        /// Reading through this property forces the load, so Devices, HasValue, GetValue and
        /// TryGetValue all trigger the initial scan.
        /// </summary>
        private IDictionary<IDeviceIdentification, TValue> Cache
        {
            get
            {
                LoadCache();

                return cache;
            }
        }

        public bool LoadCache()
        {
            if (!IsCacheLoaded)
            {
                cache = CreateCache();
                // The initial load reports every key in a single Add notification.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, cache.Keys.ToList()));
                return true;
            }

            return false;
        }

        public bool HasValue(IDeviceIdentification deviceIdentification)
        {
            if (deviceIdentification == null)
            {
                return false;
            }

            return Cache.ContainsKey(deviceIdentification);
        }

        public TValue GetValue(IDeviceIdentification deviceIdentification)
        {
            // Unlike TryGetValue, this throws from the dictionary indexer when the key is missing.
            return Cache[deviceIdentification];
        }

        public bool TryGetValue(IDeviceIdentification deviceIdentification, out TValue value)
        {
            if (deviceIdentification == null)
            {
                value = default;
                return false;
            }
            else
            {
                return Cache.TryGetValue(deviceIdentification, out value);
            }
        }

        private void On_DeviceDescriptionInstalled(object sender, DeviceRepositoryEventArgs e)
        {
            UpdateCache(e.DeviceIdentification);
        }

        private void On_DeviceDescriptionUninstalled(object sender, DeviceRepositoryEventArgs e)
        {
            RemoveFromCache(e.DeviceIdentification);
        }

        private void On_DeviceDescriptionUpdated(object sender, DeviceRepositoryEventArgs e)
        {
            UpdateCache(e.DeviceIdentification);
        }

        private void UpdateCache(IDeviceIdentification deviceIdentification)
        {
            // Before loading, nothing is tracked, because the later CreateCache scan reads the
            // repository's current state.
            if (!IsCacheLoaded)
            {
                return;
            }

            var devDesc = AP.Deps.DeviceRepository.GetDevice(deviceIdentification);
            TValue value;
            // value is preset to default because the delegate is skipped when devDesc is null, and
            // value must still be assigned.
            value = default;
            bool newValueFound = (devDesc != null && this.tryGetDeviceValue(devDesc, out value));
            bool oldValueFound = this.Cache.TryGetValue(deviceIdentification, out TValue oldValue);
            // There are three outcomes: both values found and unequal gives Replace, only a new
            // value gives Add, and only an old value gives Remove. For example, a cached device
            // whose updated description now makes the delegate return false is removed.
            if (newValueFound && oldValueFound)
            {
                var valueChanged = !EqualityComparer<TValue>.Default.Equals(oldValue, value);
                if (valueChanged)
                {
                    this.Cache[deviceIdentification] = value;
                    CollectionChanged?.Invoke(
                        this,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, deviceIdentification, deviceIdentification));
                }
            }
            else if (newValueFound)
            {
                this.Cache[deviceIdentification] = value;
                CollectionChanged?.Invoke(
                    this,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, deviceIdentification));
            }
            else if (oldValueFound)
            {
                this.Cache.Remove(deviceIdentification);
                CollectionChanged?.Invoke(
                    this,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, deviceIdentification));
            }
        }

        private void RemoveFromCache(IDeviceIdentification deviceIdentification)
        {
            if (!IsCacheLoaded)
            {
                return;
            }

            // Remove returns false for devices that were never cached, so those raise no event.
            if (this.Cache.Remove(deviceIdentification))
            {
                CollectionChanged?.Invoke(
                    this,
                    new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, deviceIdentification));
            }
        }

        private IDictionary<IDeviceIdentification, TValue> CreateCache()
        {
            var allDevices = AP.Deps.DeviceRepository.GetAllDevices().OfType<IDeviceDescription>();
            var cache = new Dictionary<IDeviceIdentification, TValue>(Cmp);
            foreach (var devDesc in allDevices)
            {
                TValue value;
                if (this.tryGetDeviceValue(devDesc, out value))
                {
                    // Dictionary.Add throws on a duplicate key. Two descriptions whose
                    // identifications Cmp treats as equal, such as ones differing only in letter
                    // case, would make the scan fail.
                    cache.Add(devDesc.DeviceIdentification, value);
                }
            }

            return cache;
        }
    }
}
