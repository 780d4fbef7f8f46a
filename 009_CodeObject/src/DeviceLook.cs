/*
 * Decides whether identifications, stubs, device objects, project-structure nodes or device
 * manager infos match one predicate on IDeviceIdentification. Each IsDevice overload reduces its
 * input toward an identification and hands it to another overload, and a null anywhere along the
 * way gives false without reaching the predicate. GetDevicesFrom lists candidate stubs from a
 * reference stub through a pluggable source, by default Finder.GetPlcDevicesFrom, and keeps those
 * that pass IsDevice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using NetExtensions;
using NetExtensions.Collections.Generic;
using NetExtensions.Object;

namespace CodeObject
{
    public class DeviceLook : IDeviceLook
    {
        public DeviceLook(Func<IDeviceIdentification, bool> matchCriteria)
            : this(matchCriteria, null)
        {
        }

        public DeviceLook(Func<IDeviceIdentification, bool> matchCriteria,
            Func<IMetaObjectStub, IEnumerable<IMetaObjectStub>> getDevices)
        {
            matchCriteria.RequireArgNotNull("matchCriteria");

            this.matchCriteria = matchCriteria;
            this.getDevices = getDevices ?? Finder.GetPlcDevicesFrom;
        }


        public static DeviceLook CreateDeviceLook(int type, string id)
        {
            // Matches identifications of the given type and id as Devicer.IsDevice defines them.
            return new DeviceLook(identifcation => Devicer.IsDevice(identifcation, type, id));
        }


        // ----- IDeviceLook -----
        public bool IsDevice(IDeviceIdentification deviceIdentification)
        {
            if (deviceIdentification == null)
                return false;

            return matchCriteria(deviceIdentification);
        }

        public bool IsDevice(IMetaObjectStub stub)
        {
            var deviceIdentification = Devicer.GetDeviceIdentification(stub);
            return IsDevice(deviceIdentification);
        }

        public bool IsDevice(IDeviceObject device)
        {
            var identification = device?.DeviceIdentification;
            return IsDevice(identification);
        }

        public bool IsDevice(IPSNode node)
        {
            // A null node, or an object that is not an IDeviceObject, becomes null here and so
            // yields false.
            var device = node?.GetObject(false) as IDeviceObject;
            return IsDevice(device);
        }

        public bool IsDevice(IDeviceManagerInfo info)
        {
            if (info == null || !info.IsDevice)
                return false;

            // Only infos flagged IsDevice are checked further; an Object that is not an
            // IDeviceObject gives false.
            return IsDevice(info?.Object as IDeviceObject);
        }

        public bool HasDevice(IMetaObjectStub referenceStub)
        {
            return GetDevicesFrom(referenceStub).Any();
        }

        public IEnumerable<IMetaObjectStub> GetDevicesFrom(IMetaObjectStub referenceStub)
        {
            // A null reference gives an empty sequence without calling the source.
            if (referenceStub == null)
                return Enumerable.Empty<IMetaObjectStub>();

            return getDevices(referenceStub).WhereMatch(IsDevice);
        }
        

        private readonly Func<IDeviceIdentification, bool> matchCriteria;
        private readonly Func<IMetaObjectStub, IEnumerable<IMetaObjectStub>> getDevices;
    }
}
