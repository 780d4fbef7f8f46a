/*
 * Ties a parent-device predicate to a child filter, so a parent the predicate accepts may hold a
 * child only when the filter has an include for it. A null filter defaults to the factory's
 * any-device filter.
 */
using System;
using CdsObjectsHelper.Devices;
using PELTELOR.ElreVia.Core.Device;

namespace DeviceService
{
    internal class DeviceRelationship : IDeviceRelationship
    {
        private readonly MatchDeviceCriteria _matchDevice;
        private readonly IDeviceFilter _filter;

        public DeviceRelationship(MatchDeviceCriteria matchDevice, IDeviceFilter filter)
        {
            if (matchDevice == null)
                throw new ArgumentNullException("matchDevice");

            _matchDevice = matchDevice;
            _filter = filter ?? AP.Deps.DeviceConstraintsFactory.DefaultFilterAnyDevice;
        }

        public IDeviceFilter Filter { get { return _filter; } }

        public bool MatchDevice(IDeviceIdentification deviceIdentification)
        {
            return _matchDevice(deviceIdentification);
        }

        public bool MatchChild(IDeviceIdentification childIdentification)
        {
            return Filter.GetInclude(childIdentification) != null;
        }

        /// <summary>
        /// Returns whether this relationship applies to the parent. A null parent or child
        /// identification, or a parent the predicate rejects, gives false and false. Otherwise the
        /// flag tells whether the filter has an include for the child.
        /// </summary>
        public bool VerifyParentChildRelationship(IDeviceIdentification parentIdentification,
            IDeviceIdentification childIdentification, out bool parentChildAcceptable)
        {
            if (parentIdentification == null || childIdentification == null)
            {
                parentChildAcceptable = false;
                return false;
            }

            if (_matchDevice(parentIdentification))
            {
                var deviceInclude = _filter.GetInclude(childIdentification);
                parentChildAcceptable = deviceInclude != null;
                return true;
            }

            parentChildAcceptable = false;
            return false;
        }
    }
}
