/*
 * Tracks the device stubs that satisfy a predicate, on top of a DeviceObjectValueCache<bool> that
 * stores only the devices the predicate accepts. DeviceObjectCacheInfo captures a device stub's
 * project handle, GUID, ObjectRef and identification once at construction, rejects stubs that are
 * not devices, and loads the IDeviceObject on first access. DeviceObjectCacheEventArgs carries
 * such an info in the update events raised by the cache manager.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using NetExtensions;
using NetExtensions.Collections.Generic;

namespace CodeObject
{
    public class DeviceObjectCache
    {
        public DeviceObjectCache(Func<DeviceObjectCacheInfo, bool> matchCriteria)
        {
            matchCriteria.RequireArgNotNull("matchCriteria");

            this.matchCriteria = matchCriteria;
            cache = new DeviceObjectValueCache<bool>(TryGetDeviceValue);
        }


        public IEnumerable<IMetaObjectStub> GetStubsOf(IMetaObjectStub topStub)
        {
            return cache.GetStubsOf(topStub);
        }

        public bool ContainsDevice(IMetaObjectStub stub)
        {
            return cache.ContainsDevice(stub);
        }


        public IEnumerable<IMetaObjectStub> GetStubs()
        {
            return cache.GetStubs();
        }


        private bool TryGetDeviceValue(DeviceObjectCacheInfo info, out bool value)
        {
            // Returning the match as the success flag makes the value cache remove a non-matching
            // device instead of storing false, so every stored value is true.
            var isDevice = matchCriteria(info);
            value = isDevice;
            return isDevice;
        }
        

        private readonly Func<DeviceObjectCacheInfo, bool> matchCriteria;
        private readonly DeviceObjectValueCache<bool> cache;
    }


    public class DeviceObjectCacheEventArgs : EventArgs
    {
        public DeviceObjectCacheEventArgs(DeviceObjectCacheInfo deviceCacheInfo)
        {
            deviceCacheInfo.RequireArgNotNull("deviceCacheInfo");

            Info = deviceCacheInfo;
        }

        public DeviceObjectCacheEventArgs(IMetaObjectStub stub)
        {
            stub.RequireArgNotNull("stub");

            // Throws ArgumentException for a stub that is not a device, through the
            // DeviceObjectCacheInfo constructor.
            Info = new DeviceObjectCacheInfo(stub);
        }


        public DeviceObjectCacheInfo Info { get; }
    }


    public class DeviceObjectCacheInfo
    {
        public DeviceObjectCacheInfo(IMetaObjectStub stub)
        {
            stub.RequireArgNotNull("stub");

            var identification = Devicer.GetDeviceIdentification(stub);
            // Both checks must pass: a stub with an identification that is not an IDeviceObject,
            // or the reverse, is rejected.
            if (identification == null || !stub.IsType<IDeviceObject>())
                throw new ArgumentException("The argument must be a device object.", "stub");


            ObjectRef = CodeObject.ObjectRef.ToObjectRef(stub);

            ProjectHandle = stub.ProjectHandle;
            ObjectGuid = stub.ObjectGuid;

            Stub = stub;
            DeviceIdentification = identification;
        }


        public int ProjectHandle { get; }
        public Guid ObjectGuid { get; }
        public ObjectRef ObjectRef { get; }

        public IDeviceIdentification DeviceIdentification { get; }

        public IMetaObjectStub Stub { get; }

        public IDeviceObject DeviceObject
        {
            // Loaded on the first read and reused afterwards; if To returns null, the load runs
            // again on the next read.
            get { return deviceObject ?? (deviceObject = Stub.To<IDeviceObject>(false)); }
        }


        private IDeviceObject deviceObject;
    }
}
