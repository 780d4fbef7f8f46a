using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;
using PELTELOR.ElreVia.ProfinetIO.Util;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The communication settings of a device: RT class, send clock (in 31.25 us), reduction ratio
    /// and data hold factor. The defaults are 1 ms cycles of RT class 1 with a data hold factor of
    /// 3.
    /// </summary>
    internal class CommunicationModel
    {
        internal int RTClass { get; private set; }
        internal ushort SendClock { get; private set; }
        internal ushort Reduction { get; private set; }
        internal ushort DataholdFactor { get; private set; }

        /// <summary>
        /// A send clock or reduction ratio of 0 gives no cycle and must be adjusted.
        /// </summary>
        internal static bool NeedAdjustComSettings(MasterConfig masterConfig, ushort sendClock, ushort reductionRatio)
        {
            return sendClock == 0 || reductionRatio == 0;
        }

        /// <summary>
        /// The RT classes, send clocks and reduction ratios the device access point's interface
        /// supports; without an interface submodule (or where it gives none) RT class 1 with a
        /// send clock of 1 ms and the reduction ratios 1 to 512.
        /// </summary>
        internal List<RT_Class> SupportedRTClasses { get; private set; }
        internal TimingProperties Timings { get; private set; }
        internal RT_Class3TimingProperties TimingsIRT { get; private set; }

        internal void Init(DeviceAccessPointItemT dap)
        {
            InterfaceSubmoduleItemT item = dap.SystemDefinedSubmoduleList == null ? null : dap.SystemDefinedSubmoduleList.InterfaceSubmoduleItem;
            SupportedRTClasses = new List<RT_Class>();
            string classes = item == null || string.IsNullOrEmpty(item.SupportedRT_Classes) ? "RT_CLASS_1" : item.SupportedRT_Classes;
            foreach (string rtClass in classes.Split(new[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                RT_Class value;
                if (Enum.TryParse(rtClass, true, out value))
                {
                    SupportedRTClasses.Add(value);
                }
            }
            Timings = new TimingProperties(item == null ? null : item.TimingProperties);
            TimingsIRT = new RT_Class3TimingProperties(item == null ? null : item.RT_Class3TimingProperties);
        }

        internal void UpdateDefaults()
        {
            RTClass = 1;
            SendClock = 32;
            Reduction = 1;
            DataholdFactor = 3;
        }

        internal void AdjustDefaultComSettings(MasterConfig masterConfig)
        {
            if (DataholdFactor < 3)
            {
                DataholdFactor = 3;
            }
        }
    }

    /// <summary>
    /// The real-time classes of PROFINET communication.
    /// </summary>
    internal enum RT_Class
    {
        RT_Class_1,
        RT_Class_2,
        RT_Class_3,
        RT_Class_UDP
    }

    /// <summary>
    /// The send clocks (in 31.25 us) and reduction ratios a device supports.
    /// </summary>
    internal class TimingProperties
    {
        internal ushort[] SendClocks { get; private set; }
        internal ushort[] ReductionRatios { get; private set; }

        internal TimingProperties(TimingPropertiesT properties)
        {
            SendClocks = Read(properties == null ? null : properties.SendClock, "32");
            ReductionRatios = Read(properties == null ? null : properties.ReductionRatio, "1 2 4 8 16 32 64 128 256 512");
        }

        private static ushort[] Read(string list, string defaultList)
        {
            return ValueList<ushort>.Create(string.IsNullOrEmpty(list) ? defaultList : list, TypeCode.UInt16).GetValues(x => x).ToArray();
        }
    }

    /// <summary>
    /// The send clocks and reduction ratios a device supports in RT class 3 (IRT).
    /// </summary>
    internal class RT_Class3TimingProperties : TimingProperties
    {
        internal RT_Class3TimingProperties(TimingPropertiesT properties)
            : base(properties)
        {
        }
    }
}
