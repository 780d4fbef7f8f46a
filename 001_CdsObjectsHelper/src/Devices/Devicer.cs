/*
 * Forwards each IDevicer call, with its arguments unchanged, to the static method of the same name
 * on CodeObject.Devicer and returns that result. It adds no checks or logic of its own. The class
 * keeps no state, so instances are interchangeable and calls need no particular order. Because the
 * class is internal, other assemblies reach it only through IDevicer.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceObject.ContainerHelper;
using PELTELOR.ElreVia.Types;
using CodeObject;

namespace CdsObjectsHelper.Devices
{
    /// <summary>
    /// An adapter over the static device helper methods.
    /// </summary>
    [TypeGuid("{3AF2F9A3-B521-467C-AE3E-93AF54B95BAA}")]
    internal class Devicer : IDevicer
    {
        /// <summary>
        /// The type name is fully qualified because an unqualified Devicer inside this namespace
        /// binds to this class rather than the static one.
        /// </summary>
        public IDeviceDescription GetDeviceDescription(IDeviceIdentification deviceIdentification)
        {
            return CodeObject.Devicer.GetDeviceDescription(deviceIdentification);
        }

        public IDeviceDescription GetDeviceDescription(IMetaObjectStub stub)
        {
            return CodeObject.Devicer.GetDeviceDescription(stub);
        }

        public IDeviceIdentification GetDeviceIdentification(IMetaObjectStub stub)
        {
            return CodeObject.Devicer.GetDeviceIdentification(stub);
        }

        public IDeviceInfo GetDeviceInfo(IDeviceIdentification deviceIdentification)
        {
            return CodeObject.Devicer.GetDeviceInfo(deviceIdentification);
        }

        public IDeviceInfo GetDeviceInfo(IMetaObjectStub stub)
        {
            return CodeObject.Devicer.GetDeviceInfo(stub);
        }

        public System.Collections.Generic.IEnumerable<IMetaObjectStub> GetDeviceStubs()
        {
            return CodeObject.Devicer.GetDeviceStubs();
        }

        public System.Collections.Generic.IEnumerable<IMetaObjectStub> GetExplicitConnectors(IMetaObjectStub stub)
        {
            return CodeObject.Devicer.GetExplicitConnectors(stub);
        }

        public System.Collections.Generic.IEnumerable<IMetaObjectStub> GetExplicitConnectors(IMetaObjectStub stub, int moduleType)
        {
            return CodeObject.Devicer.GetExplicitConnectors(stub, moduleType);
        }

        /// <summary>
        /// With params, a call such as HasDevice(stub) passes an empty array, and HasDevice(stub,
        /// 3, 4) passes {3, 4}. What an empty list means is decided by the static method.
        /// </summary>
        public bool HasDevice(IMetaObjectStub parentStub, params int[] types)
        {
            return CodeObject.Devicer.HasDevice(parentStub, types);
        }

        public bool IsDevice(IDeviceIdentification deviceIdentification, int type)
        {
            return CodeObject.Devicer.IsDevice(deviceIdentification, type);
        }

        /// <summary>
        /// For a call with exactly one type, such as IsDevice(ident, 5), C# prefers the single-int
        /// overload above. This one is reached with zero or several types, or with an explicit
        /// array.
        /// </summary>
        public bool IsDevice(IDeviceIdentification deviceIdentification, params int[] types)
        {
            return CodeObject.Devicer.IsDevice(deviceIdentification, types);
        }

        /// <summary>
        /// A List&lt;int&gt; or other sequence binds here, while an int[] still binds to the params
        /// overload in its normal form.
        /// </summary>
        public bool IsDevice(IDeviceIdentification deviceIdentification, System.Collections.Generic.IEnumerable<int> types)
        {
            return CodeObject.Devicer.IsDevice(deviceIdentification, types);
        }

        /// <summary>
        /// The stub overloads mirror the identification ones, and IsDevice(stub, 5) picks the
        /// single-int stub overload further down.
        /// </summary>
        public bool IsDevice(IMetaObjectStub stub, params int[] types)
        {
            return CodeObject.Devicer.IsDevice(stub, types);
        }

        public bool IsDevice(IMetaObjectStub stub, System.Collections.Generic.IEnumerable<int> types)
        {
            return CodeObject.Devicer.IsDevice(stub, types);
        }

        public bool IsDevice(IDeviceIdentification deviceIdentification, IMetaObjectStub stub)
        {
            return CodeObject.Devicer.IsDevice(deviceIdentification, stub);
        }

        /// <summary>
        /// A single id binds here. Several ids, or a string[], go to the params overload, and other
        /// string sequences go to the IEnumerable one.
        /// </summary>
        public bool IsDevice(IDeviceIdentification deviceIdentification, int type, string id)
        {
            return CodeObject.Devicer.IsDevice(deviceIdentification, type, id);
        }

        public bool IsDevice(IDeviceIdentification deviceIdentification, int type, params string[] ids)
        {
            return CodeObject.Devicer.IsDevice(deviceIdentification, type, ids);
        }

        public bool IsDevice(IDeviceIdentification deviceIdentification, int type, System.Collections.Generic.IEnumerable<string> ids)
        {
            return CodeObject.Devicer.IsDevice(deviceIdentification, type, ids);
        }

        public bool IsDevice(IMetaObjectStub stub, int type)
        {
            return CodeObject.Devicer.IsDevice(stub, type);
        }

        public bool IsDevice(IMetaObjectStub stub, int type, string id)
        {
            return CodeObject.Devicer.IsDevice(stub, type, id);
        }

        public bool IsDevice(IMetaObjectStub stub, int type, params string[] ids)
        {
            return CodeObject.Devicer.IsDevice(stub, type, ids);
        }

        public bool IsDevice(IMetaObjectStub stub, int type, System.Collections.Generic.IEnumerable<string> ids)
        {
            return CodeObject.Devicer.IsDevice(stub, type, ids);
        }

        public bool IsExplicitConnector(IMetaObjectStub stub, int moduleType)
        {
            return CodeObject.Devicer.IsExplicitConnector(stub, moduleType);
        }

        /// <summary>
        /// Adds a module id to the type and device id check, and both overloads forward it
        /// unchanged.
        /// </summary>
        public bool IsModule(IDeviceIdentification deviceIdentification, int type, string id, string moduleId)
        {
            return CodeObject.Devicer.IsModule(deviceIdentification, type, id, moduleId);
        }

        public bool IsModule(IMetaObjectStub stub, int type, string id, string moduleId)
        {
            return CodeObject.Devicer.IsModule(stub, type, id, moduleId);
        }

        /// <summary>
        /// Four overloads accept a description, a device object, a stub or an identification, so
        /// callers can pass whichever form they already hold.
        /// </summary>
        public bool IsPlcDevice(IDeviceDescription devDesc)
        {
            return CodeObject.Devicer.IsPlcDevice(devDesc);
        }

        public bool IsPlcDevice(IDeviceObject deviceObject)
        {
            return CodeObject.Devicer.IsPlcDevice(deviceObject);
        }

        public bool IsPlcDevice(IMetaObjectStub stub)
        {
            return CodeObject.Devicer.IsPlcDevice(stub);
        }

        public bool IsPlcDevice(IDeviceIdentification devIdent)
        {
            return CodeObject.Devicer.IsPlcDevice(devIdent);
        }

        /// <summary>
        /// Takes a bare type code with no device context.
        /// </summary>
        public bool IsPlcType(int type)
        {
            return CodeObject.Devicer.IsPlcType(type);
        }
    }
}
