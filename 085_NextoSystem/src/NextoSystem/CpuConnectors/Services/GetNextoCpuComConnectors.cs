/*
 * Resolves the explicit connectors on the CPU device into objects. The finder supplies the CPU
 * stub, and the devicer lists that stub's explicit connectors filtered by module type 60_002. The
 * object getter then turns each connector stub into an object.
 */
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Diagnostics;
using CdsObjectsHelper.Devices;
using CdsObjectsHelper.Objects.Services;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using NextoSet;

namespace NextoSystem.CpuConnectors.Services
{
    internal class GetNextoCpuComConnectors : IGetNextoCpuComConnectors
    {
        public const int ComConnectorModuleType = 60_002;
        private readonly IDevicer devicer;
        private readonly IGetObject getObject;
        private readonly INextoFinder nextoFinder;

        public GetNextoCpuComConnectors(
            IDevicer devicer,
            IGetObject getObject,
            INextoFinder nextoFinder
        )
        {
            // Guard.IsNotNull throws ArgumentNullException, so a missing dependency fails here
            // rather than on the first Execute call.
            Guard.IsNotNull(devicer, nameof(devicer));
            Guard.IsNotNull(getObject, nameof(getObject));
            Guard.IsNotNull(nextoFinder, nameof(nextoFinder));

            this.devicer = devicer;
            this.getObject = getObject;
            this.nextoFinder = nextoFinder;
        }

        public IEnumerable<IExplicitConnector> Execute()
        {
            var cpu = nextoFinder.GetCpuDeviceStub();

            // With no CPU found the result is an empty sequence, not null.
            if (cpu == null)
            {
                return Enumerable.Empty<IExplicitConnector>();
            }

            // ToList resolves every stub once, during this call, so enumerating the result again
            // does not repeat the object lookups.
            return devicer
                .GetExplicitConnectors(cpu, ComConnectorModuleType)
                .Select(stub => getObject.Execute<IExplicitConnector>(stub))
                .ToList();
        }
    }
}
