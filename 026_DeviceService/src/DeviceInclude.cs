/*
 * Describes one include rule in either of two forms: a connector include holding only
 * MatchConnector, or a device include holding MatchDevice, an optional MaxCount and interface
 * names.
 */
using System;
using System.Collections.Generic;
using CdsObjectsHelper.Devices;

namespace DeviceService
{
    public class DeviceInclude : IDeviceInclude
    {
        public DeviceInclude(MatchConnectorCriteria matchConnector)
        {
            MatchConnector = matchConnector ?? throw new ArgumentNullException("matchConnector");
        }

        public DeviceInclude(IEnumerable<string> interfaces, MatchDeviceCriteria matchDevice, int? maxCount)
        {
            if (matchDevice == null)
                throw new ArgumentNullException("matchDevice");
            // A null maxCount compares false against 0, so it passes and means no cap. Zero is
            // allowed, and under a connector it admits no further children of that device.
            if (maxCount < 0)
                throw new ArgumentOutOfRangeException("maxCount", "Argument must be greater than or equals to zero.");

            MatchDevice = matchDevice;
            MaxCount = maxCount;
            Interfaces = interfaces;
        }

        public MatchDeviceCriteria MatchDevice { get; private set; }
        public MatchConnectorCriteria MatchConnector { get; private set; }
        public int? MaxCount { get; private set; }

        public IEnumerable<string> Interfaces { get; private set; }
    }
}
