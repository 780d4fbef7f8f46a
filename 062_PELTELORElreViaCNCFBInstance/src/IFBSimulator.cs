/*
 * Runs a configured chain as a whole: Init takes the block configs, queue capacity, start
 * position, input records and factory, and Run returns the records that come out.
 */
using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IFBSimulator
    {
        void Init(
            IEnumerable<IFBConfigData> fbCfg,
            int iQueueCapacity,
            IPosData piStartPosition,
            IEnumerable<IGeoData> queue,
            IFBFactory f);

        List<IGeoData> Run();
    }
}
