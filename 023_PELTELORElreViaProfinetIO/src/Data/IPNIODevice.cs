using System;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// A station of a PROFINET network (a master or a device) as station names are given out
    /// among the stations of one controller.
    /// </summary>
    internal interface IPNIODevice
    {
        Guid ObjectGuid { get; }
        string StationName { get; }
    }
}
