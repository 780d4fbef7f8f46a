/*
 * Reports whether the project's PLC device, located through the finder and fetched as an
 * IDeviceObject4, has simulation mode switched on. No result is stored in the class, so each call
 * repeats the lookup.
 */
namespace CdsObjectsHelper.Devices.Services
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.DeviceObject;

    using CdsObjectsHelper.Objects;
    using CdsObjectsHelper.Objects.Services;

    using CommunityToolkit.Diagnostics;
    using CodeObject;

    internal class SimulationMode
        : ISimulationMode
    {
        private readonly IFinder finder;
        private readonly IGetObject getObject;

        public SimulationMode(IFinder finder, IGetObject getObject)
        {
            Guard.IsNotNull(finder, nameof(finder));
            Guard.IsNotNull(getObject, nameof(getObject));
            this.finder = finder;
            this.getObject = getObject;
        }

        public bool IsActivated()
        {
            ObjectRef plcRef = this.finder.PlcDeviceRef;
            IDeviceObject4 plcDevice = this.getObject.Execute<IDeviceObject4>(plcRef);
            // When the lookup yields null, the answer is false rather than an exception.
            if (plcDevice == null)
            {
                return false;
            }

            return plcDevice.SimulationMode;
        }
    }
}
