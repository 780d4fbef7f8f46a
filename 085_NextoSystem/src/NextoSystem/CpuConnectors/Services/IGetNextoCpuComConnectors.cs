using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace NextoSystem.CpuConnectors.Services
{
    /// <summary>
    /// Lists the communication-port connectors of the CPU found by the scope's finder.
    /// </summary>
    public interface IGetNextoCpuComConnectors
    {
        IEnumerable<IExplicitConnector> Execute();
    }
}
