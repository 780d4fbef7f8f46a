using System;
using System.Linq;
using PELTELOR.ElreVia.FdtCommunicationManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Factory for creation of a CANopen protocol instance
    /// </summary>
    [TypeGuid("{50BCE0DA-D285-4c28-A8C4-A2AD1087589F}")]
    public class CANopenFactory : IFdtServiceFactory2, IFdtServiceFactory
    {
        /// <summary>
        /// Checks if the device object has a CAN or CANopen manager connector.
        /// </summary>
        /// <param name="device">The device object.</param>
        public bool GetMatch(IDeviceObject device)
        {
            bool bMatch = false;
            // A null device yields false rather than an exception.
            if (device != null)
            {
                // The loop does not stop at the first hit; any single CAN or CANopen manager
                // connector is enough to match.
                foreach (IConnector conn in device.Connectors)
                {
                    // At a logical level it is defined, that the protocol
                    // should be used in conjunction with a CAN connector
                    if (conn.ModuleType == CANConstants.CAN_TYPE || conn.ModuleType == CANConstants.CANOPEN_MANAGER)
                    {
                        bMatch = true;
                    }
                }
            }
            return bMatch;
        }

        /// <summary>
        /// Gets the supported protocol.
        /// </summary>
        /// <param name="busCategory">The bus category.</param>
        /// <param name="busCategoryName">Name of the bus category.</param>
        /// <param name="communicationType">Type of the communication.</param>
        public void GetSupportedProtocol(out Guid busCategory, out string busCategoryName, out string communicationType)
        {
            // All three outputs come from fixed values, so every call reports the same protocol.
            busCategory = GetBusCategory;
            busCategoryName = _busCategoryName;
            communicationType = _communicationType;
        }

        /// <summary>
        /// Creates the CANopen protocol instance.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <exception cref="System.InvalidOperationException">This factory does not support this constructor. Use the other overload from IFdtServiceFactory2!</exception>
        public IFdtComService CreateFdtService(IDeviceObject device)
        {
            // Only the overload taking a callback is supported; callers must use the
            // IFdtServiceFactory2 method.
            throw new InvalidOperationException("This factory does not support this constructor. Use the other overload from IFdtServiceFactory2!");
        }

        /// <summary>
        /// Creates the CANopen instance.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="callback">The callback.</param>
        public IFdtComService CreateFdtService(IDeviceObject device, IFdtComServiceCallback callback)
        {
            // The callback is passed to the service, which is why this overload is the one that
            // works.
            return new CANopenFDTService(device, callback);
        }

        /// <summary>
        /// This GUID identifies the CANopen bus category and is returned unchanged by
        /// GetBusCategory and GetSupportedProtocol.
        /// </summary>
        private Guid _busCategory = new Guid("5ACF9421-8950-4d76-845D-0DBA019A4944");
        private readonly string _busCategoryName = "CANopen";
        private readonly string _communicationType = "required";

        /// <summary>
        /// Gets the bus category.
        /// </summary>
        /// <value>
        /// The bus category.
        /// </value>
        public Guid GetBusCategory
        {
            get { return _busCategory; }
        }
    }
}
