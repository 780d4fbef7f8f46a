namespace CodeObject
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CodeDependency;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Utilities for device object.
    /// </summary>
    [Obsolete("Static class is an incorrect approach for this case. Use 'IDevicer'.")]
    public static class Devicer
    {
        /// <summary>
        /// Name of the communication link; kept as a constant so every caller in this assembly
        /// matches the same literal.
        /// </summary>
        internal const string StdCommunicationLink = @"StdCommunicationLink";

        /// <summary>
        /// Created on first access through the dependency manager, so no cache manager exists until
        /// a caller needs one.
        /// </summary>
        private static readonly LazyResettable<DeviceObjectCacheManager> LazyManager =
            DependencyManager.CreateLazyValue<DeviceObjectCacheManager>();

        internal static DeviceObjectCacheManager DeviceObjectCacheManager
        {
            get { return LazyManager.Value; }
        }

        /// <summary>
        /// Gets the stubs of the cached device objects.
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<IMetaObjectStub> GetDeviceStubs()
        {
            return DeviceObjectCacheManager.GetStubs();
        }

        /// <summary>
        /// Returns a value that indicates whether a device belongs to a PLC family.
        /// </summary>
        /// <param name="devDesc"></param>
        /// <returns></returns>
        public static bool IsPlcDevice(IDeviceDescription devDesc)
        {
            return IsPlcDevice(devDesc?.DeviceIdentification);
        }

        /// <summary>
        /// Returns a value that indicates whether a device belongs to a PLC family.
        /// </summary>
        /// <param name="deviceObject">The device object.</param>
        /// <returns>true if the device is PLC; otherwise, false.</returns>
        public static bool IsPlcDevice(IDeviceObject deviceObject)
        {
            return IsPlcDevice(deviceObject?.DeviceIdentification);
        }

        /// <summary>
        /// Returns a value that indicates whether a device belongs to a PLC family.
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static bool IsPlcDevice(DeviceObjectCacheInfo info)
        {
            return IsPlcDevice(info?.DeviceIdentification);
        }

        /// <summary>
        /// Returns a value that indicates whether a device belongs to a PLC family.
        /// </summary>
        /// <param name="stub">The device object stub.</param>
        /// <returns>true if the device is PLC; otherwise, false.</returns>
        public static bool IsPlcDevice(this IMetaObjectStub stub)
        {
            // The type check runs first, so a stub that is not a device object never has its
            // device property read.
            return stub.IsType<IDeviceObject>() && IsPlcDevice(GetDeviceIdentification(stub));
        }

        /// <summary>
        /// Returns a value that indicates whether a device belongs to a PLC family.
        /// </summary>
        /// <param name="devIdent">The device identification object.</param>
        /// <returns>true if the device is PLC; otherwise, false. (If <paramref name="devIdent"/> is null, then return false.</returns>
        public static bool IsPlcDevice(IDeviceIdentification devIdent)
        {
            // A null identification counts as not a PLC, so each overload can pass a possibly null
            // value straight through.
            return devIdent != null && IsPlcType(devIdent.Type);
        }

        public static bool IsPlcType(int type)
        {
            // Only these four device type codes count as a PLC; every other code, including zero
            // or a negative one, returns false.
            switch (type)
            {
                case 4096:
                case 4097:
                case 4098:
                case 4102:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Get a enumerable collection of explicit connectors.
        /// </summary>
        /// <param name="stub">The stub of device object.</param>
        /// <returns>A enumerable collection of explicit connector stub.</returns>
        public static IEnumerable<IMetaObjectStub> GetExplicitConnectors(IMetaObjectStub stub)
        {
            // Yields the direct children that are explicit connectors; deeper descendants are not
            // searched.
            return stub.GetChildren().WhereIsOfType<IExplicitConnector>();
        }

        /// <summary>
        /// Get a enumerable collection of explicit connectors.
        /// </summary>
        /// <param name="stub">The stub of the device object.</param>
        /// <param name="moduleType">The type of explicit connector.</param>
        /// <returns>A enumerable collection of explicit connector stub.</returns>
        public static IEnumerable<IMetaObjectStub> GetExplicitConnectors(IMetaObjectStub stub, int moduleType)
        {
            return GetExplicitConnectors(stub).WhereMatch(explicitConnStub => IsExplicitConnector(explicitConnStub, moduleType));
        }

        /// <summary>
        /// Gets the device identification of a device object.
        /// </summary>
        /// <param name="stub">The device object stub.</param>
        /// <returns>A device identification object which contains device type, id and version.</returns>
        public static IDeviceIdentification GetDeviceIdentification(this IMetaObjectStub stub)
        {
            // Null when the stub has no device property, for example a stub of a non-device
            // object.
            return stub.GetProperty<IDeviceProperty>()?.DeviceIdentification;
        }

        /// <summary>
        /// Gets the device description of a device object.
        /// </summary>
        /// <param name="deviceIdentification">The device identification which contains device type, id and version.</param>
        /// <returns>A device object.</returns>
        public static IDeviceDescription GetDeviceDescription(IDeviceIdentification deviceIdentification)
        {
            if (deviceIdentification == null)
            {
                return null;
            }

            // Null identifications are rejected above, so the repository is never asked for one.
            return AP.Deps.DeviceRepository.GetDevice(deviceIdentification);
        }

        /// <summary>
        /// Gets the device description of a device object.
        /// </summary>
        /// <param name="stub">The device object stub.</param>
        /// <returns>A device object.</returns>
        public static IDeviceDescription GetDeviceDescription(IMetaObjectStub stub)
        {
            return GetDeviceDescription(GetDeviceIdentification(stub));
        }

        /// <summary>
        /// Gets the device information object of a device object.
        /// </summary>
        /// <param name="deviceIdentification">The device identification which contains device type, id and version.</param>
        /// <returns>A device information object.</returns>
        public static IDeviceInfo GetDeviceInfo(IDeviceIdentification deviceIdentification)
        {
            return GetDeviceDescription(deviceIdentification)?.DeviceInfo;
        }

        /// <summary>
        /// Gets the device information object of a device object.
        /// </summary>
        /// <param name="stub">The device object stub.</param>
        /// <returns>A device information object.</returns>
        public static IDeviceInfo GetDeviceInfo(IMetaObjectStub stub)
        {
            return GetDeviceInfo(GetDeviceIdentification(stub));
        }

        public static bool IsDevice(IDeviceIdentification deviceIdentification, int type)
        {
            // Module identifications are excluded even when their type matches; use IsModule for
            // those.
            if (deviceIdentification == null || deviceIdentification is IModuleIdentification)
            {
                return false;
            }

            return deviceIdentification.Type == type;
        }

        public static bool IsDevice(IDeviceIdentification deviceIdentification, params int[] types)
        {
            return IsDevice(deviceIdentification, (IEnumerable<int>)types);
        }

        public static bool IsDevice(IDeviceIdentification deviceIdentification, IEnumerable<int> types)
        {
            if (deviceIdentification == null || deviceIdentification is IModuleIdentification)
            {
                return false;
            }

            // An empty set of types always returns false.
            return types.Contains(deviceIdentification.Type);
        }

        public static bool IsDevice(IMetaObjectStub stub, params int[] types)
        {
            return IsDevice(stub, (IEnumerable<int>)types);
        }

        public static bool IsDevice(IMetaObjectStub stub, IEnumerable<int> types)
        {
            return IsDevice(GetDeviceIdentification(stub), types);
        }

        public static bool IsDevice(IDeviceIdentification deviceIdentification, IMetaObjectStub stub)
        {
            // The stub's identification is not checked for being a module here; the overload
            // called next does that.
            if (deviceIdentification == null || stub == null)
            {
                return false;
            }

            return IsDevice(stub, deviceIdentification.Type, deviceIdentification.Id);
        }

        public static bool IsDevice(IDeviceIdentification deviceIdentification, int type, string id)
        {
            if (deviceIdentification == null || deviceIdentification is IModuleIdentification)
            {
                return false;
            }

            // Type must match exactly, the id ignores case, and the version plays no part.
            return DeviceIdentificationEqualityComparer.Equals(deviceIdentification.Type, deviceIdentification.Id, type, id);
        }

        public static bool IsDevice(IDeviceIdentification deviceIdentification, int type, params string[] ids)
        {
            return IsDevice(deviceIdentification, type, (IEnumerable<string>)ids);
        }

        public static bool IsDevice(IDeviceIdentification deviceIdentification, int type, IEnumerable<string> ids)
        {
            if (deviceIdentification == null || deviceIdentification is IModuleIdentification)
            {
                return false;
            }

            // Unlike the single-id overload, this id lookup uses the default string comparison, so
            // it is case-sensitive.
            return deviceIdentification.Type == type && ids.Contains(deviceIdentification.Id);
        }

        public static bool IsModule(IDeviceIdentification deviceIdentification, int type, string id, string moduleId)
        {
            // Only module identifications can match; a plain device identification returns false.
            if (!(deviceIdentification is IModuleIdentification moduleIdentification))
            {
                return false;
            }

            return DeviceIdentificationEqualityComparer.Equals(moduleIdentification.Type, moduleIdentification.Id, moduleIdentification.ModuleId, type, id, moduleId);
        }

        public static bool IsDevice(IMetaObjectStub stub, int type)
        {
            return IsDevice(GetDeviceIdentification(stub), type);
        }

        public static bool IsDevice(IMetaObjectStub stub, int type, string id)
        {
            return IsDevice(GetDeviceIdentification(stub), type, id);
        }

        public static bool IsDevice(IMetaObjectStub stub, int type, params string[] ids)
        {
            return IsDevice(stub, type, (IEnumerable<string>)ids);
        }

        public static bool IsDevice(IMetaObjectStub stub, int type, IEnumerable<string> ids)
        {
            return IsDevice(GetDeviceIdentification(stub), type, ids);
        }

        public static bool HasDevice(IMetaObjectStub parentStub, params int[] types)
        {
            // The search includes the parent itself and follows the options given for the PLC.
            return parentStub.GetDescendants(ParentOptions.IncludeStart | ParentOptions.UsePlc)
                .Where(s => IsDevice(s, types)).Any();
        }

        public static bool IsModule(IMetaObjectStub stub, int type, string id, string moduleId)
        {
            return IsModule(GetDeviceIdentification(stub), type, id, moduleId);
        }

        /// <summary>
        /// Returns a value that indicates whether an object is an explicit connector by a certain module type.
        /// </summary>
        /// <param name="stub">The device object stub.</param>
        /// <param name="moduleType">The type of explicit connector.</param>
        /// <returns>true if the device is an explicit connector by the type; otherwise, false.</returns>
        public static bool IsExplicitConnector(IMetaObjectStub stub, int moduleType)
        {
            // The type check on the stub comes first, so the object is only loaded for stubs of
            // the right type.
            if (!stub.IsType<IExplicitConnector>())
            {
                return false;
            }

            // The stub is cast to a meta object here; if that cast fails, it throws instead of
            // returning null.
            var deviceObject = ((IMetaObject)stub)?.Object as IExplicitConnector;
            return deviceObject != null && deviceObject.ModuleType == moduleType;
        }
    }
}
