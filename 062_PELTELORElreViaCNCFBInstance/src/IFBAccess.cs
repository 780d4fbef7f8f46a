/*
 * IFBAccess is the entry point for building the block pieces: it exposes the factory and creates
 * the simulator, the persistor, IFBInterpolator instances, sources and counters. IFBAccess2 adds
 * CreateInterpolator2, which takes the same arguments plus dJerkMax, and Version reports the
 * implementation's version.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCFBInstance
{
    [ReleasedInterface]
    public interface IFBAccess
    {
        IFBFactory Factory
        {
            get;
        }
        IFBSimulator CreateSimulator();
        IFBConfigPersistor CreatePersistor();
        IFBInterpolator CreateInterpolator(
            System.Int64 lIPOTimeMikros,
            IpoVelocityMode velMode);
        IFBSource CreateSource(
            IEnumerable<IGeoData> queue,
            Int32 iQueueCapacity);
        IFBCount CreateCounter(Int32 iQueueCapacity);
        System.Version Version { get; }
    }

    [ReleasedInterface]
    public interface IFBAccess2 : IFBAccess
    {
        IFBInterpolator CreateInterpolator2(
            System.Int64 lIPOTimeMikros,
            IpoVelocityMode velMode,
            Double dJerkMax);
    }
}
