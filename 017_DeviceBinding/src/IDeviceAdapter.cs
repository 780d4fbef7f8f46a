namespace DeviceBinding
{
    using System;
    using System.Collections.Generic;
    using DeviceBinding.Messages;
    using DeviceBinding.ParameterBinding;
    using DeviceBinding.PropertyBindings;
    using DeviceBinding.Verifiers;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// Interface for the device adapter.
    /// </summary>
    public interface IDeviceAdapter
    {
        /// <summary>
        /// Gets the master verifier interface.
        /// </summary>
        IDeviceMasterVerifier MasterVerifier { get; }

        /// <summary>
        /// Adds the device bind types.
        /// </summary>
        /// <param name="deviceTypes">The device bind types.</param>
        void AddDeviceBindType(params Type[] deviceTypes);

        /// <summary>
        /// Adds the device bind types.
        /// </summary>
        /// <param name="deviceTypes">The device bind types.</param>
        void AddDeviceBindType(IEnumerable<Type> deviceTypes);

        /// <summary>
        /// Counts the number of parameters or devices contidaned in the <see cref="IConnector"/>s
        /// of the <see cref="IDeviceBinding"/>s that will be loaded from <paramref name="stubs"/>.
        /// </summary>
        /// <param name="stubs">The <see cref="IDeviceObject"/>s or <see cref="IExplicitConnector"/>s.</param>
        /// <returns>The number of parameters or devices contidaned in the <see cref="IConnector"/>s.</returns>
        /// <remarks>This method is usefull for progress bar code.</remarks>
        int CountDevices(IEnumerable<IMetaObjectStub> stubs);

        /// <summary>
        /// Counts the number of parameters or devices contidaned in the <see cref="IConnector"/>s
        /// of the <see cref="IDeviceBinding"/>s that will be loaded from <paramref name="stub"/>.
        /// </summary>
        /// <param name="stub">The <see cref="IDeviceObject"/> or <see cref="IExplicitConnector"/>.</param>
        /// <returns>The number of parameters or devices contidaned in the <see cref="IConnector"/>s.</returns>
        /// <remarks>This method is usefull for progress bar code.</remarks>
        int CountDevices(IMetaObjectStub stub);

        /// <summary>
        /// Gets the (distincted) device types a present.
        /// </summary>
        /// <returns>The collection of device types.</returns>
        IEnumerable<Type> GetDeviceTypes();

        /// <summary>
        /// Gets the device types (binds) from <paramref name="objectGuid"/> that is inside <paramref name="projectHandle"/>.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuid">The object guid.</param>
        /// <returns>The collection of device types.</returns>
        IEnumerable<Type> GetDeviceTypes(int projectHandle, Guid objectGuid);

        /// <summary>
        /// Gets the device types (binds) from <paramref name="mos"/>.
        /// </summary>
        /// <param name="mos">The metaobject stub.</param>
        /// <returns>The collection of device types.</returns>
        IEnumerable<Type> GetDeviceTypes(IMetaObjectStub mos);

        /// <summary>
        /// Gets the device types (binds) from <paramref name="device"/>.
        /// </summary>
        /// <param name="device">The device object.</param>
        /// <returns>The collection of device types.</returns>
        IEnumerable<Type> GetDeviceTypes(IDeviceObject device);

        //-----------------------------
        // MULTI-TARGET
        /// <summary>
        /// Gets the device types (binds) from <paramref name="deviceIdentification"/>.
        /// </summary>
        /// <param name="deviceIdentification">The device identification.</param>
        /// <returns>The collection of device types.</returns>
        IEnumerable<Type> GetDeviceTypes(IDeviceIdentification deviceIdentification);
        //-----------------------------

        //----- For multi-target -------
        /// <summary>
        /// Return the collection of <see cref="IDeviceBinding"/>(s) of all objects inside <paramref name="projectHandle"/>.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="isTryUseEditor">Indicates if the parameters and devices (even the <see cref="IExplicitConnector"/>) should be loaded from 
        /// the editor, if it exists.</param>
        /// <param name="isReloadProperties">Indicates if the properties that has the 
        /// <see cref="PropertyDescriptionAttribute"/> and <see cref="IPropertyReload"/> interface must be reloaded.</param>
        /// <returns>Configured <see cref="IDeviceBinding"/> objects.</returns>
        [Obsolete("MULTI-TARGET \n Use LoadDevicesFrom()")]
        IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, bool isTryUseEditor = false, bool isReloadProperties = true);

        /// <summary>
        /// Reads all the <see cref="IDeviceBinding"/>(s) of the devices and explicit connectors inside
        /// <paramref name="referenceStub"/>'s project.
        /// </summary>
        /// <param name="referenceStub">The reference device.</param>
        /// <returns>The collection of <see cref="IDeviceBinding"/>(s) of the devices and explicit connectors.</returns>
        IEnumerable<IDeviceBinding> LoadDevicesFrom(IMetaObjectStub referenceStub);
        //-----------------------------------
        //-----------------------------------

        /// <summary>
        /// Gets a value indicating whether the <paramref name="metaObject"/> is a valid device.
        /// </summary>
        /// <param name="metaObject">The metaobject instance.</param>
        /// <returns><value>true</value> if is a valid device; otherwise, <value>false</value>.</returns>
        bool IsValidDevice(IMetaObject metaObject);

        /// <summary>
        /// Gets a value indicating whether the <paramref name="mos"/> is a valid device.
        /// </summary>
        /// <param name="mos">The metaobject stub instance.</param>
        /// <returns><value>true</value> if is a valid device; otherwise, <value>false</value>.</returns>
        bool IsValidDevice(IMetaObjectStub mos);

        /// <summary>
        /// Return the collection of <see cref="IDeviceBinding"/>(s) of the objects <paramref name="objectGuids"/> inside <paramref name="projectHandle"/>.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectGuids">The guids of the objects to be loaded.</param>
        /// <param name="isTryUseEditor">Indicates if the parameters and devices (even the <see cref="IExplicitConnector"/>) should be loaded from 
        /// the editor, if it exists.</param>
        /// <returns>Configured <see cref="IDeviceBinding"/> objects.</returns>
        IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, IEnumerable<Guid> objectGuids, bool isTryUseEditor = false);

        /// <summary>
        /// Return the collection of <see cref="IDeviceBinding"/>(s) of the objects <paramref name="stubs"/>.
        /// </summary>
        /// <param name="stubs">The IDeviceObject stubs.</param>
        /// <param name="isTryUseEditor">Indicates if the parameters and devices (even the <see cref="IExplicitConnector"/>) should be loaded from 
        /// the editor, if it exists.</param>
        /// <returns>Configured <see cref="IDeviceBinding"/> objects.</returns>
        IEnumerable<IDeviceBinding> LoadDevices(IEnumerable<IMetaObjectStub> stubs, bool isTryUseEditor = false);

        /// <summary>
        /// Returns the collection of read <see cref="IDeviceBinding"/> instances of the device whose <see cref="Guid"/> is <paramref name="objectId"/>.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectId">The device id.</param>
        /// <param name="isTryUseEditor">Indicates if the parameters and devices (even the <see cref="IExplicitConnector"/>) should be loaded from 
        /// the editor, if it exists.</param>
        /// <returns>The collection of read <see cref="IDeviceBinding"/> instances.</returns>
        IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, Guid objectId, bool isTryUseEditor = false);

        /// <summary>
        /// Returns the collection of read <see cref="IDeviceBinding"/> instances of the device whose <see cref="Guid"/> is <paramref name="stub"/>.
        /// </summary>
        /// <param name="stub">The device object stub.</param>
        /// <param name="isTryUseEditor">Indicates if the parameters and devices (even the <see cref="IExplicitConnector"/>) should be loaded from 
        /// the editor, if it exists.</param>
        /// <param name="isReloadProperties">Indicates if the properties that has the 
        /// <see cref="PropertyDescriptionAttribute"/> and <see cref="IPropertyReload"/> interface must be reloaded.</param>
        /// <returns>The collection of read <see cref="IDeviceBinding"/> instances.</returns>
        [Obsolete]
        IEnumerable<IDeviceBinding> LoadDevices(IMetaObjectStub stub, bool isTryUseEditor = false, bool isReloadProperties = true);

        /// <summary>
        /// Rewrites the device binds instance values to its device object parameters.<para/>
        /// When an <see cref="IExplicitConnector"/> is found, then its device object its used to rewrite the parameters.
        /// </summary>
        /// <param name="deviceBinding">The device bind to be saved.</param>
        /// <param name="saveMode">The <see cref="SaveMode"/> type.</param>
        /// <param name="groupId">The group to be saved.</param>
        void SaveDevice(IDeviceBinding deviceBinding, SaveMode saveMode = SaveMode.Normal, int? groupId = null);

        /// <summary>
        /// Rewrites the device binds instances values to its device object parameters.<para/>
        /// When an <see cref="IExplicitConnector"/> is found, then its device object its used to rewrite the parameters.
        /// </summary>
        /// <param name="deviceBindings">The collection of device binds to be saved.</param>
        /// <param name="saveMode">The <see cref="SaveMode"/> type.</param>
        /// <param name="isSavingCompleteList">Tells if the method should assume that the device binds collection
        /// parameter is the COMPLETE LIST of the device bindings of the object. The COMPLETE LIST can be get calling 
        /// the <see cref="LoadDevices(int, bool, bool)"/> method.<para/>
        /// If <value>true</value> then all the indexed parameters list will be erased and replaced the ones inside <paramref name="deviceBindings"/>.<para/>
        /// If <value>false</value> then the method assumes that the indexed parameters list loaded from the editor is the COMPLETE LIST.</param>
        /// <param name="groupId">The group to be saved.</param>
        void SaveDevices(IEnumerable<IDeviceBinding> deviceBindings, SaveMode saveMode = SaveMode.Normal, bool isSavingCompleteList = false, int? groupId = null);

        /// <summary>
        /// Reloads the <paramref name="deviceBinding"/> with current values inside its device object.
        /// </summary>
        /// <param name="deviceBinding">The device bind to be reloaded.</param>
        void ReloadDevice(IDeviceBinding deviceBinding);

        /// <summary>
        /// Cleans the parameters list from the parameter list header bounded to <paramref name="deviceBindingType"/> inside
        /// <paramref name="deviceEditor"/>.
        /// </summary>
        /// <param name="deviceBindingType">The device bind type where the list header will be got.</param>
        /// <param name="deviceEditor">The device wrapper of the MetaObject.</param>
        /// <remarks>
        /// The editor must be saved after the call of this method.
        /// </remarks>
        void CleanParametersList(Type deviceBindingType, IDeviceEditorWrapper deviceEditor);

        /// <summary>
        /// Cleans the parameters list from the parameter list header bounded to <paramref name="deviceBindingType"/> inside
        /// <paramref name="metaObject"/>. The Save() method is executed soon.
        /// </summary>
        /// <param name="deviceBindingType">The device bind type where the list header will be got.</param>
        /// <param name="metaObject">The MetaObject.</param>
        void CleanParametersList(Type deviceBindingType, IMetaObject metaObject);

        /// <summary>
        /// Verifies if the <paramref name="deviceBinding"/> have a valid value.
        /// </summary>
        /// <param name="deviceBinding">The device bind to be verified.</param>
        /// <param name="isInsertMessage">Indicates if the messages must ne inserted in the MessageStore.</param>
        /// <returns><value>true</value> if all its values are valid, otherwise <value>false</value>.</returns>
        bool Verifier(IDeviceBinding deviceBinding, bool isInsertMessage = true);

        /// <summary>
        /// Verifies if the property <paramref name="propertyName"/> is valid.
        /// </summary>
        /// <param name="deviceBinding">The device bind to be verified.</param>
        /// <param name="propertyName">The name of the property to be verified.</param>
        /// <returns>A <see cref="IMessageEx"/> instance if the value is not valid, otherwise <value>null</value>.</returns>
        IMessageEx Verifier(IDeviceBinding deviceBinding, string propertyName);

        /// <summary>
        /// Verifies the instance device properties.
        /// </summary>
        /// <remarks>Only IPropertyVerifier(s) anchored with the internal device verifiers are used.</remarks>
        /// <param name="deviceBinding">The device bind instance.</param>
        /// <returns>The collection of validation messages.</returns>
        IEnumerable<IPropertyMessage> VerifyDeviceProperties(IDeviceBinding deviceBinding);

        /// <summary>
        /// Notifies that a property has an error.
        /// </summary>
        /// <param name="deviceBinding">The device bind instance.</param>
        /// <param name="propertyName">The erroneous property.</param>
        /// <param name="errorMessageFormat">The syntax of the message.</param>
        /// <param name="errorMessageArgs">Arguments for the <paramref name="errorMessageFormat"/>.</param>
        void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessageFormat, params string[] errorMessageArgs);

        /// <summary>
        /// Notifies that a property has an error.
        /// </summary>
        /// <param name="deviceBinding">The device bind instance.</param>
        /// <param name="propertyName">The erroneous property.</param>
        /// <param name="errorMessage">The message.</param>
        void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessage);

        /// <summary>
        /// Gets the <see cref="IPropertyDescription"/> of the <paramref name="propertyName"/> of <paramref name="deviceBinding"/>.
        /// </summary>
        /// <param name="deviceBinding">The device bind instance.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The property description instance.</returns>
        IPropertyDescription GetPropertyDescription(IDeviceBinding deviceBinding, string propertyName);

        /// <summary>
        /// Gets the GIO/CGT data of the <paramref name="deviceBinding"/>.
        /// </summary>
        /// <param name="deviceBinding">The device bind instance.</param>
        /// <param name="customTagName">The custom tag name.</param>
        /// <returns>The custom tag value.</returns>
        string GetCustomTag(IDeviceBinding deviceBinding, string customTagName);

        /// <summary>
        /// Gets the GIO/CGT data of the <paramref name="deviceObject"/>.
        /// </summary>
        /// <param name="deviceBindingType">The device bind type.</param>
        /// <param name="deviceObject">The device object instance.</param>
        /// <param name="customTagName">The custom tag name.</param>
        /// <returns>The custom tag value.</returns>
        string GetCustomTag(Type deviceBindingType, IDeviceObject deviceObject, string customTagName);

        /// <summary>
        /// Gets the GIO/CGT data of the <paramref name="metaObject"/>.
        /// </summary>
        /// <param name="deviceBindingType">The device bind type.</param>
        /// <param name="metaObject">The metaobject instance.</param>
        /// <param name="customTagName">The custom tag name.</param>
        /// <returns>The custom tag value.</returns>
        string GetCustomTag(Type deviceBindingType, IMetaObject metaObject, string customTagName);

        /// <summary>
        /// Gets the <paramref name="propertyDescription"/> type of <paramref name="deviceBindingType"/> inside
        /// the <paramref name="metaObject"/> of the device.
        /// </summary>
        /// <param name="deviceBindingType">The device bind type.</param>
        /// <param name="metaObject">The metaobject instance.</param>
        /// <param name="propertyDescription">The description of the property.</param>
        /// <returns>The <see cref="IDataElement"/> instance.</returns>
        IDataElement GetDataElement(Type deviceBindingType, IMetaObject metaObject, IPropertyDescription propertyDescription);

        /// <inheritdoc cref="GetParametersListHeader(Type, IMetaObject)"/>
        IParametersListHeader GetParametersListHeader(IDeviceBinding deviceBinding);

        /// <summary>
        /// Gets the paremeter list header bounded with <paramref name="deviceBindingType"/>.
        /// </summary>
        /// <param name="deviceBindingType">The device bind type where the header attribute will be retrieved.</param>
        /// <param name="metaObject">The metaobject instance.</param>
        /// <returns>The <see cref="IParametersListHeader"/> instance.</returns>
        IParametersListHeader GetParametersListHeader(Type deviceBindingType, IMetaObject metaObject);

        /// <summary>
        /// Tries to get the paremeter list header of <paramref name="deviceBindingType"/>.
        /// </summary>
        /// <param name="metaObject">The metaobject instance.</param>
        /// <returns>The <see cref="IParametersListHeader"/> instance, <value>null</value> if the header does not exists.</returns>
        IParametersListHeader GetParametersListHeader(IMetaObject metaObject);

        /// <inheritdoc cref="IParametersListHeader(IMetaObject)"/>
        /// <param name="deviceObject">The device object instance.</param>
        bool HasParameterListHeader(IDeviceObject deviceObject);

        /// <summary>
        /// Gets the position of the property <paramref name="propertyName"/> from <paramref name="deviceBinding"/>.
        /// </summary>
        /// <param name="deviceBinding">The device bind instance.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The Cds<see cref="PositionIdAttribute"/>instance.</returns>
        PositionIdAttribute GetPositionId(IDeviceBinding deviceBinding, string propertyName);

        /// <summary>
        /// Gets the position, in the CDS format, of the property <paramref name="propertyName"/> from <paramref name="deviceBinding"/>.
        /// </summary>
        /// <param name="deviceBinding">The device bind instance.</param>
        /// <param name="propertyName">The property name.</param>
        /// <returns>The combined position of this property.</returns>
        long GetCombinedPosition(IDeviceBinding deviceBinding, string propertyName);

        /// <summary>
        /// Gets the <see cref="IConnector"/> of <paramref name="deviceBindingType"/> inside <paramref name="metaObject"/>.
        /// </summary>
        /// <param name="deviceBindingType">The device bind type.</param>
        /// <param name="metaObject">The metaobject instance.</param>
        /// <returns>The respective <see cref="IConnector"/> instance.</returns>
        IConnector GetDeviceConnector(Type deviceBindingType, IMetaObject metaObject);

        /// <summary>
        /// Gets the <see cref="IConnector"/> of <paramref name="deviceBinding"/>.
        /// </summary>
        /// <param name="deviceBinding">The device bind instance.</param>
        /// <returns>The respective <see cref="IConnector"/> instance.</returns>
        IConnector GetDeviceConnector(IDeviceBinding deviceBinding);

        /// <summary>
        /// Gets the collection of device stubs that can be loaded inside <paramref name="referenceStub"/>'s project.
        /// </summary>
        /// <param name="referenceStub">The reference device.</param>
        /// <returns>The collection of device stubs that can be loaded inside <paramref name="referenceStub"/>'s project.</returns>
        IEnumerable<IMetaObjectStub> GetDeviceableObjectsFrom(IMetaObjectStub referenceStub);

        //--------------------
        // MULTI-TARGET
        /// <summary>
        /// Gets the parameters references where their properties match <paramref name="match"/>.
        /// </summary>
        /// <param name="projectHandle">The project handle to be searched.</param>
        /// <param name="match">The match criteria.</param>
        /// <returns>The parameters references where their properties match <paramref name="match"/>.</returns>
        IEnumerable<ParameterReference2> GetParametersReferences(int projectHandle, Predicate<System.Reflection.PropertyInfo> match);
        //--------------------
        //--------------------
    }
}
