/*
 * Declares the adapter contract between device binding types and the stored device objects of a
 * project. Binding types are registered with AddDeviceBindType. The load, count and type lookup
 * members work from meta objects, stubs, or a project handle with object guids, and they hand back
 * bindings. Loaded bindings are checked through the Verifier members, VerifyDeviceProperties and
 * the master verifier. They are written back with SaveDevice or SaveDevices under a SaveMode, and
 * ReloadDevice and NotifyError act on a single binding.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using DeviceBinding.ParameterBinding;
using DeviceBinding.Verifiers;
using PELTELOR.ElreVia.Core.Device;

namespace DeviceBinding
{
    public interface IDeviceAdapter
    {
        /// <summary>
        /// Used to verify whole stubs, collections of bindings or single properties; see
        /// IDeviceMasterVerifier for its overloads.
        /// </summary>
        IDeviceMasterVerifier MasterVerifier { get; }
        /// <summary>
        /// Both overloads add binding types to the set the adapter works with; the params form
        /// takes one type or several in a single call.
        /// </summary>
        void AddDeviceBindType(params Type[] deviceBindTypes);
        void AddDeviceBindType(IEnumerable<Type> deviceBindTypes);
        /// <summary>
        /// Clears a binding type's parameter list, either on a meta object or through a device
        /// editor that is already open.
        /// </summary>
        void CleanParametersList(Type deviceBindingType, IMetaObject metaObject);
        void CleanParametersList(Type deviceBindingType, IDeviceEditorWrapper deviceEditor);
        int CountDevices(IEnumerable<IMetaObjectStub> stubs);
        int CountDevices(IMetaObjectStub stub);
        string GetCustomTag(IDeviceBinding deviceBinding, string customTagName);
        string GetCustomTag(Type deviceBindingType, IDeviceObject deviceObject, string customTagName);
        IDataElement GetDataElement(Type deviceBindingType, IMetaObject metaObject, IPropertyDescription propertyDescription);
        IConnector GetDeviceConnector(IDeviceBinding deviceBinding);
        IEnumerable<IMetaObjectStub> GetDeviceableObjectsFrom(IMetaObjectStub referenceStub);
        IEnumerable<Type> GetDeviceTypes();
        IEnumerable<Type> GetDeviceTypes(IDeviceIdentification deviceIdentification);
        IEnumerable<Type> GetDeviceTypes(int projectHandle, Guid objectGuid);
        IParametersListHeader GetParametersListHeader(IDeviceBinding deviceBinding);
        IParametersListHeader GetParametersListHeader(Type deviceBindingType, IMetaObject metaObject);
        [Obsolete("MULTI-TARGET.")]
        IEnumerable<ParameterReference2> GetParametersReferences(int projectHandle, Predicate<PropertyInfo> match);
        PositionIdAttribute GetPositionId(IDeviceBinding deviceBinding, string propertyName);
        /// <summary>
        /// Returns a property's position as one long value; IDeviceMessager.CreateError has an
        /// overload that takes such a combined position in place of a position and offset.
        /// </summary>
        long GetCombinedPosition(IDeviceBinding deviceBinding, string propertyName);
        IPropertyDescription GetPropertyDescription(IDeviceBinding deviceBinding, string propertyName);
        bool HasParameterListHeader(IDeviceObject deviceObject);
        bool IsValidDevice(IMetaObject metaObject);
        bool IsValidDevice(IMetaObjectStub mos);
        /// <summary>
        /// With only the handle given, isTryUseEditor is false and isReloadProperties is true; the
        /// guid and stub overloads share the same defaults.
        /// </summary>
        IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, bool isTryUseEditor = false, bool isReloadProperties = true);
        IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, Guid objectId, bool isTryUseEditor = false);
        IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, IEnumerable<Guid> objectGuids, bool isTryUseEditor = false);
        IEnumerable<IDeviceBinding> LoadDevices(IMetaObject metaObject);
        IEnumerable<IDeviceBinding> LoadDevices(IMetaObjectStub stub, bool isTryUseEditor = false, bool isReloadProperties = true);
        IEnumerable<IDeviceBinding> LoadDevices(IEnumerable<IMetaObjectStub> stubs, bool isTryUseEditor = false);
        IEnumerable<IDeviceBinding> LoadDevicesFrom(IMetaObjectStub referenceStub);
        /// <summary>
        /// errorMessageArgs is a params array, so a caller may pass a format with no arguments at
        /// all.
        /// </summary>
        void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessageFormat, params string[] errorMessageArgs);
        void ReloadDevice(IDeviceBinding deviceBinding);
        /// <summary>
        /// Without further arguments a save uses SaveMode.UseObjectManager and no group id;
        /// SaveDevices also defaults isSavingCompleteList to false.
        /// </summary>
        void SaveDevice(IDeviceBinding deviceBinding, SaveMode saveMode = SaveMode.UseObjectManager, int? groupId = null);
        void SaveDevices(IEnumerable<IDeviceBinding> deviceBindings, SaveMode saveMode = SaveMode.UseObjectManager, bool isSavingCompleteList = false, int? groupId = null);
        /// <summary>
        /// This overload checks a whole binding and by default inserts the resulting messages; the
        /// property overload instead returns one message for one property.
        /// </summary>
        bool Verifier(IDeviceBinding deviceBinding, bool isInsertMessage = true);
        Messages.IMessageEx Verifier(IDeviceBinding deviceBinding, string propertyName);
        /// <summary>
        /// Each result is an IPropertyMessage, so every message carries the name of the property it
        /// concerns.
        /// </summary>
        IEnumerable<IPropertyMessage> VerifyDeviceProperties(IDeviceBinding deviceBinding);
    }
}
