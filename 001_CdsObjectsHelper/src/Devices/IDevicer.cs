/*
 * Answers questions about devices without changing them. It looks up a device's description,
 * identification and info, lists device stubs and explicit connectors, and tests whether a device
 * matches given types, ids or module ids or counts as a PLC. Most questions come as pairs, one
 * taking an IDeviceIdentification and one an IMetaObjectStub, so a caller can ask with whichever
 * it holds. Type and id lists come both as params arrays and as IEnumerable, so callers can pass
 * literals or existing collections.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CdsObjectsHelper.Devices
{
    /// <summary>
    /// Device questions about identifications, stubs and descriptions, as an injectable service.
    /// </summary>
    public interface IDevicer
    {
        IDeviceDescription GetDeviceDescription(IDeviceIdentification deviceIdentification);

        IDeviceDescription GetDeviceDescription(IMetaObjectStub stub);

        IDeviceIdentification GetDeviceIdentification(IMetaObjectStub stub);

        IDeviceInfo GetDeviceInfo(IDeviceIdentification deviceIdentification);

        IDeviceInfo GetDeviceInfo(IMetaObjectStub stub);

        IEnumerable<IMetaObjectStub> GetDeviceStubs();

        IEnumerable<IMetaObjectStub> GetExplicitConnectors(IMetaObjectStub stub);

        IEnumerable<IMetaObjectStub> GetExplicitConnectors(IMetaObjectStub stub, int moduleType);

        bool HasDevice(IMetaObjectStub parentStub, params int[] types);

        bool IsDevice(IDeviceIdentification deviceIdentification, int type);

        bool IsDevice(IDeviceIdentification deviceIdentification, params int[] types);

        bool IsDevice(IDeviceIdentification deviceIdentification, IEnumerable<int> types);

        bool IsDevice(IMetaObjectStub stub, params int[] types);

        bool IsDevice(IMetaObjectStub stub, IEnumerable<int> types);

        /// <summary>
        /// Compares an identification with the device that a stub stands for, instead of with a
        /// type number.
        /// </summary>
        bool IsDevice(IDeviceIdentification deviceIdentification, IMetaObjectStub stub);

        bool IsDevice(IDeviceIdentification deviceIdentification, int type, string id);

        bool IsDevice(IDeviceIdentification deviceIdentification, int type, params string[] ids);

        bool IsDevice(IDeviceIdentification deviceIdentification, int type, IEnumerable<string> ids);

        bool IsDevice(IMetaObjectStub stub, int type);

        bool IsDevice(IMetaObjectStub stub, int type, string id);

        bool IsDevice(IMetaObjectStub stub, int type, params string[] ids);

        bool IsDevice(IMetaObjectStub stub, int type, IEnumerable<string> ids);

        bool IsExplicitConnector(IMetaObjectStub stub, int moduleType);

        bool IsModule(IDeviceIdentification deviceIdentification, int type, string id, string moduleId);

        bool IsModule(IMetaObjectStub stub, int type, string id, string moduleId);

        bool IsPlcDevice(IDeviceDescription devDesc);

        bool IsPlcDevice(IDeviceObject deviceObject);

        bool IsPlcDevice(IMetaObjectStub stub);

        bool IsPlcDevice(IDeviceIdentification devIdent);

        /// <summary>
        /// Takes a bare type number, so no identification, stub or object is needed; the
        /// IsPlcDevice overloads accept each of the four device forms instead.
        /// </summary>
        bool IsPlcType(int type);
    }
}
