/*
 * Holds flags for which CANopen services a device supports, plus a map from baud rate to whether
 * that rate is supported, starting empty.
 */
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    public class SupportedFunctions
    {
        public bool bHeartbeatProducing { get; set; }
        public bool bHeartbeatConsuming { get; set; }
        public bool bNodeguarding { get; set; }
        public bool bEMCY { get; set; }
        public bool bTIME { get; set; }
        public bool bSyncProducing { get; set; }

        public Dictionary<UInt32, bool> dtBaudrateSupported { get; set; } = new Dictionary<UInt32, bool>();

    }
}
