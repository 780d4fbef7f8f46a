/*
 * Keeps, for each device object in the primary project, a value computed by a caller-supplied
 * TryGetDeviceObjectValue delegate, and leaves out devices for which the delegate returns false.
 * The first access through UpdatedCache fills the dictionary from the stubs of
 * Devicer.DeviceObjectCacheManager and subscribes to its update, removal and project-closed
 * events. Every later access calls Flush, whose events update this dictionary before it is
 * returned. All public queries go through UpdatedCache, so each one sees current data at the cost
 * of a flush.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using NetExtensions;
using NetExtensions.Collections.Generic;
using NetExtensions.Object;

namespace CodeObject
{

    public class DeviceObjectValueCache<TValue>
    {
        public DeviceObjectValueCache(TryGetDeviceObjectValue<TValue> tryGetDeviceArgValue)
        {
            tryGetDeviceArgValue.RequireArgNotNull("tryGetDeviceArgValue");

            this.tryGetDeviceArgValue = tryGetDeviceArgValue;
            cache = new Dictionary<ObjectRef, TValue>();
        }


        public IEnumerable<IMetaObjectStub> GetStubs()
        {
            return Stubber.ToStubs(UpdatedCache.Keys);
        }

        public IEnumerable<IMetaObjectStub> GetStubsOf(IMetaObjectStub topStub)
        {
            return GetStubs().WhereAreDescendantsOf(topStub);
        }

        public bool ContainsDevice(IMetaObjectStub stub)
        {
            if (stub == null)
                return false;

            return UpdatedCache.ContainsKey(ObjectRef.ToObjectRef(stub));
        }

        public TValue GetValue(IMetaObjectStub stub)
        {
            stub.RequireArgNotNull("stub");

            // Throws KeyNotFoundException when the stub is not a cached device; ContainsDevice or
            // TryGetValue avoid this.
            return UpdatedCache[ObjectRef.ToObjectRef(stub)];
        }

        public bool TryGetValue(IMetaObjectStub stub, out TValue value)
        {
            if (stub == null)
            {
                value = default(TValue);
                return false;
            }

            return UpdatedCache.TryGetValue(ObjectRef.ToObjectRef(stub), out value);
        }


        private IDictionary<ObjectRef, TValue> UpdatedCache
        {
            get
            {
                var manager = Devicer.DeviceObjectCacheManager;
                if (firstRequest)
                {
                    // GetStubs flushes the manager first, so the events it raises fire before the
                    // handlers below are attached, and the initial fill comes from the returned
                    // stubs instead.
                    var stubs = manager.GetStubs();
                    foreach (var stub in stubs)
                    {
                        // The manager records only device stubs, which the DeviceObjectCacheInfo
                        // constructor requires.
                        var deviceCacheInfo = new DeviceObjectCacheInfo(stub);
                        UpdateCache(deviceCacheInfo);
                    }

                    manager.DeviceUpdated += OnDeviceUpdated;
                    manager.DeviceRemoved += OnDeviceRemoved;
                    manager.ProjectClosed += OnProjectClosed;

                    // Cleared only after the subscriptions, so an exception during the fill leaves
                    // it true and the next access repeats the fill.
                    firstRequest = false;
                }
                else
                {
                    // Flush raises its events synchronously to the handlers below, so the
                    // dictionary is current when it is returned.
                    manager.Flush();
                }

                return cache;
            }
        }


        private void OnDeviceUpdated(object sender, DeviceObjectCacheEventArgs e)
        {
            UpdateCache(e.Info);
        }

        private void OnDeviceRemoved(object sender, ObjectRef e)
        {
            cache.Remove(e);
        }

        private void OnProjectClosed(object sender, System.EventArgs e)
        {
            cache.Clear();
        }


        private void UpdateCache(DeviceObjectCacheInfo info)
        {
            TValue value;
            if (tryGetDeviceArgValue(info, out value))
            {
                cache[info.ObjectRef] = value;
            }
            else
            {
                // A device whose value can no longer be computed is removed, so a modified device
                // can leave the cache as well as enter it.
                cache.Remove(info.ObjectRef);
            }
        }


        private readonly TryGetDeviceObjectValue<TValue> tryGetDeviceArgValue;
        private readonly IDictionary<ObjectRef, TValue> cache;
        private bool firstRequest = true;
    }
}
