/*
 * Translates a device version into an older software version string for one specific device id,
 * using a fixed lookup table. It returns an empty string when either the id or the version is not
 * in the table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using CodeBase;
using CodeBase.Device;
using CodeBase.Extensions;
using CodeBase.Objects;
using CodeObject;
using Evsatro.DiagramEditor;

namespace Hadron
{
    [TypeGuid("{0EE00A0B-FA05-48DC-BA77-AA4E427BEC48}")]
    internal class MappingOldDevicesVersions : IMappingDeviceVersions
    {
        /// <summary>
        /// Keys are device versions; values are the software version strings returned for them.
        /// </summary>
        public static readonly Dictionary<string, string> HX3X4X = new Dictionary<string, string>
        {
            {
                "1.0.0.85", "1.09.300.00"
            },
            {
                "1.0.0.140", "2.03.300.00"
            },
            {
                "1.0.0.152", "2.11.300.00"
            },
            {
                "1.0.0.162", "2.12.300.00"
            },
            {
                "1.0.0.163", "2.13.300.00"
            },
            {
                "1.0.0.164", "2.14.300.00"
            },
            {
                "1.0.0.168", "2.15.300.00"
            },
            {
                "1.2.20.2", "2.20.300.00"
            }
        };

        public string GetOldSoftwareVersion(string deviceId, string deviceVersion)
        {
            // Any other device id, compared ignoring case, yields an empty string.
            if (deviceId.Equals("160E B040", StringComparison.InvariantCultureIgnoreCase))
            {
                foreach (string key in HX3X4X.Keys)
                {
                    // The keys hold only digits and dots, so a version that matches a key ignoring
                    // case is the key itself, and the indexer below finds it.
                    if (key.Equals(deviceVersion, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return HX3X4X[deviceVersion];
                    }
                }
            }

            return string.Empty;
        }
    }
}
