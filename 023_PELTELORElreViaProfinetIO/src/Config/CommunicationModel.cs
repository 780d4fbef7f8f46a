using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.GSDML_Schema;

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

        internal void Init(DeviceAccessPointItemT dap)
        {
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
}
