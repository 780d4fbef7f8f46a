/*
 * Groups the device helpers, the device, definition and set repositories, and a factory for
 * definition providers behind one interface.
 */
using PELTELOR.ElreVia.DeviceObject;
using CdsObjectsHelper.Devices;
using System.Collections.Generic;

namespace NextoSet
{
    internal interface IDependencies
    {
        IDevicer Devicer { get; }
        IDeviceRepository DeviceRepository { get; }
        INextoSetDefinitionRepository NextoSetDefinitionRepo { get; }
        INextoSetRepository NextoSetRepository { get; }

        IEnumerable<INextoSetDefinitionProvider> TryCreateNextoPlcDefinitionProviders();
    }
}
