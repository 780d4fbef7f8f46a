/*
 * Binds plain classes to parameters of device objects through reflection, then copies values
 * between the two in both directions. AddDeviceBindType reads each binding type's attributes and
 * fills the shared repositories and dictionaries: device matches, property bindings, list headers,
 * IO mapping ranges, everything-or-nothing marks and verifiers. These must be filled before a type
 * can be loaded or saved. Loading pairs each registered type with the connector it finds in a
 * metaobject (GetLoaders), creates instances and copies parameter values into their properties
 * (LoadValues), with a separate path for IO-mapped parameters. Saving writes property values into
 * device editors grouped per device, resizes indexed parameter lists, trims surplus parameters and
 * saves each editor once.
 */
#define CODE_ANALYSIS

namespace DeviceBinding
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;
    using CdsObjectsHelper.Messages;
    using CodeBase;
    using CodeBase.Extensions;
    using CodeBase.Helper;
    using CodeBase.Messages;
    using Message = CodeBase.Messages.Message;
    using CodeBase.Verifiers;
    using CodeObject;
    using CommunityToolkit.Diagnostics;
    using DeviceBinding.AccessProviders;
    using DeviceBinding.DefaultAccessProviders;
    using DeviceBinding.Messages;
    using DeviceBinding.Mappings;
    using DeviceBinding.ParameterBinding;
    using DeviceBinding.PropertyBindings;
    using DeviceBinding.SavingDevices;
    using DeviceBinding.Verifiers;
    using NetExtensions;
    using NetExtensions.PropertyChange;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// <see cref="IDeviceAdapter"/> imeplementation.
    /// </summary>
    public class DeviceAdapter : IDeviceAdapter
    {
        #region Fields

        /// <summary>
        /// Stores the interface names by binded type.
        /// </summary>
        private readonly Dictionary<Type, HashSet<string>> interfaceNamesByType;

        /// <summary>
        /// Stores the propertiy definitions.
        /// </summary>
        private readonly PropertyBindings.PropertyDefinitions propertyDefinitions;

        /// <summary>
        /// Holds the PropertyBinding objects of each registered type, filled by SetPropertyBind at
        /// registration. Loading, saving, error notification, position lookups and
        /// GetParametersReferences all read their bindings from here, and a type with no entry
        /// makes LoadValues return false.
        /// </summary>
        private readonly PropertyBindingRepository propertyBindingRepo;

        /// <summary>
        /// Maps each registered type to its device match collection. The indexer gives the match or
        /// connector finder for one type, and GetCollections enumerates all pairs for GetLoaders
        /// and GetDeviceTypes. AddDeviceBindType fills a type's entry before its property bindings
        /// are built, because CreateParameterBinding reads the match from here.
        /// </summary>
        private readonly DeviceMatchesRepository deviceMatchesRepo;

        /// <summary>
        /// Receives this adapter at construction. It is exposed through MasterVerifier and also
        /// builds the source positions of messages in CreateMessage.
        /// </summary>
        private readonly DeviceMasterVerifier masterVerifier;

        /// <summary>
        /// Types carrying EverythingOrNothingAttribute. For these, a missing list header ends
        /// loading with no instances, and a required parameter that is absent makes LoadValues
        /// reject the whole instance.
        /// </summary>
        private List<Type> _everythingOrNothingTypes;

        /// <summary>
        /// Stores the parameters list header attributes found int the device bind types.
        /// </summary>
        private Dictionary<Type, ParametersListHeaderAttribute> _parameterListHeaderAttributes;

        /// <summary>
        /// Stores the io mapping bind attribute found int the device bind types.
        /// </summary>
        private Dictionary<Type, IOMappingBindAttribute> _ioMappingBindAttributes;

        /// <summary>
        /// Stores the access providers.
        /// </summary>
        private Dictionary<Type, IValueAccessProvider> _valueAccessProviderAttributes;

        /// <summary>
        /// Device-level verifiers of each registered type, appended by SetDeviceVerifier.
        /// VerifyDeviceProperties and GetDeviceVerifiers read it and return nothing for a type
        /// without an entry.
        /// </summary>
        private Dictionary<Type, DeviceVerifierAttributeList> deviceVerifiers;

        /// <summary>
        /// Stores the device bind types.
        /// </summary>
        private List<Type> _deviceTypeList;

        /// <summary>
        /// Indicates if the properies of the device bindings will be reloaded (when their metaobjects were already loaded).
        /// </summary>
        private bool _isReloadProperties;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAdapter"/> class.
        /// </summary>
        public DeviceAdapter()
        {
            // The master verifier is handed this adapter instance; it is reached later through
            // MasterVerifier and CreateMessage.
            this.masterVerifier = new DeviceMasterVerifier(this);
            this.propertyBindingRepo = new PropertyBindingRepository();
            this.deviceMatchesRepo = new DeviceMatchesRepository();
            this.deviceVerifiers = new Dictionary<Type, DeviceVerifierAttributeList>();
            this._everythingOrNothingTypes = new List<Type>();
            this._parameterListHeaderAttributes = new Dictionary<Type, ParametersListHeaderAttribute>();
            this._ioMappingBindAttributes = new Dictionary<Type, IOMappingBindAttribute>();
            this._valueAccessProviderAttributes = new Dictionary<Type, IValueAccessProvider>();
            this._deviceTypeList = new List<Type>();
            // Property reload is on by default; only the LoadDevices overloads with an
            // isReloadProperties argument can turn it off, and LoadValues reads this flag to
            // decide whether to suspend IPropertyReload instances.
            this._isReloadProperties = true;

            this.interfaceNamesByType = new Dictionary<Type, HashSet<string>>();

            // GetPropertyDescription delegates to these definitions, which are given this adapter.
            this.propertyDefinitions = new PropertyDefinitions(this);

            // Default access providers
            this._valueAccessProviderAttributes.Add(typeof(bool), new DefaultBooleanAccessProvider());
            // CreatePropertyBindings looks these providers up by the property's exact type, so a
            // property of type short or double with a ParameterBind attribute and no provider
            // attribute makes registration throw an ArgumentException.
            this._valueAccessProviderAttributes.Add(typeof(byte), new DefaultByteAccessProvider());
            this._valueAccessProviderAttributes.Add(typeof(ushort), new DefaultUInt16AccessProvider());
            this._valueAccessProviderAttributes.Add(typeof(int), new DefaultInt32AccessProvider());
            this._valueAccessProviderAttributes.Add(typeof(uint), new DefaultUInt32AccessProvider());
            this._valueAccessProviderAttributes.Add(typeof(long), new DefaultInt64AccessProvider());
            this._valueAccessProviderAttributes.Add(typeof(float), new DefaultSingleAccessProvider());
            // No property has the type Enum itself; CreatePropertyBindings routes every enum-typed
            // property to this entry through its IsEnum check.
            this._valueAccessProviderAttributes.Add(typeof(Enum), new DefaultEnumAccessProvider());
            this._valueAccessProviderAttributes.Add(typeof(string), new DefaultStringAccessProvider());

            // Because the lookup is by exact type, only properties declared as IEnumerable<string>
            // get this provider; a property declared as List<string> finds no entry.
            this._valueAccessProviderAttributes.Add(typeof(IEnumerable<string>), new DefaultCollectionStringAccessProvider());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAdapter"/> class.
        /// </summary>
        /// <param name="deviceBindTypes">The device bind types to be added.</param>
        public DeviceAdapter(params Type[] deviceBindTypes)
            : this((IEnumerable<Type>)deviceBindTypes)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceAdapter"/> class.
        /// </summary>
        /// <param name="deviceBindTypes">The device bind types to be added.</param>
        public DeviceAdapter(IEnumerable<Type> deviceBindTypes)
            : this()
        {
            // Registration runs after this() has added the default providers, which
            // CreatePropertyBindings needs; an invalid type makes the constructor throw an
            // ArgumentException.
            this.AddDeviceBindType(deviceBindTypes);
        }

        #endregion

        #region Properties

        /// <inheritdoc cref="IDeviceAdapter:MasterVerifier"/>
        public IDeviceMasterVerifier MasterVerifier => this.masterVerifier;

        #endregion

        #region Methods

        /// <summary>
        /// Gets the <see cref="PropertyInfo"/> for the desired <paramref name="deviceBindingType"/>, <paramref name="positionId"/> and <paramref name="offset"/>. 
        /// </summary>
        /// <param name="deviceBindingType">The bind type where the search will be made.</param>
        /// <param name="positionId">The position id of the bound property.</param>
        /// <param name="offset">The offset to the position of the bound property.</param>
        /// <returns>The <see cref="PropertyInfo"/> that isgative for the desired <paramref name="deviceBindingType"/>, <paramref name="positionId"/> and <paramref name="offset"/>. </returns>
        public static PropertyInfo GetPropertyInfo(Type deviceBindingType, long positionId, short? offset = null)
        {
            // Walks every property, public or not, static or instance, and returns the first whose
            // PositionIdAttribute has both the requested position and offset. The offset
            // comparison uses nullable equality, so a null offset matches only an attribute
            // without an offset. For example, positionId 10 with offset 2 returns the property
            // whose attribute has Position 10 and Offset 2, and skips one with Position 10 and no
            // offset.
            foreach (PropertyInfo propertyInfo in deviceBindingType.GetProperties(BindingFlags.Public
                                                                                  | BindingFlags.NonPublic
                                                                                  | BindingFlags.Static
                                                                                  | BindingFlags.Instance))
            {
                if (propertyInfo.GetCustomAttributes(typeof(PositionIdAttribute), false).FirstOrDefault() is PositionIdAttribute positionIdAttrib)
                {
                    if (positionIdAttrib.Position == positionId)
                    {
                        if (positionIdAttrib.Offset == offset)
                        {
                            return propertyInfo;
                        }
                    }
                }
            }

            // Null when no property carries a matching attribute; AddPointToVerify checks for this
            // before reading the value.
            return null;
        }

        /// <summary>
        /// Reloads the <see cref="IMappingVariable"/>s inside <paramref name="deviceBinding"/>.
        /// </summary>
        /// <param name="deviceBinding">The device bind instance.</param>
        public static void ReloadMappingVariables(IDeviceBinding deviceBinding)
        {
            // Reads the value of every property and field, public or not, static or instance, and
            // reassigns VariableName on each value that is an IMappingVariable. Reassignment runs
            // the setter with the current name, and a null name becomes an empty string. The
            // Select calls are lazy, so the getters run inside the foreach, and an exception from
            // any getter stops the loop.
            BindingFlags flags = BindingFlags.NonPublic 
                                 | BindingFlags.Public 
                                 | BindingFlags.Static 
                                 | BindingFlags.Instance;
            Type type = deviceBinding.GetType();
            IEnumerable<object> propertiesValues = type.GetProperties(flags).Select((x) => x.GetValue(deviceBinding));
            IEnumerable<object> fieldsValues = type.GetFields(flags).Select((x) => x.GetValue(deviceBinding));
            foreach (object value in propertiesValues.Concat(fieldsValues))
            {
                if (value is IMappingVariable mapping)
                {
                    mapping.VariableName = mapping.VariableName ?? string.Empty;
                }
            }
        }

        /// <summary>
        /// Indicates if the <paramref name="deviceIdentification"/> is valid regarding <paramref name="attrib"/>.
        /// </summary>
        /// <param name="attrib">The device atrribute.</param>
        /// <param name="deviceIdentification">The device identification instance.</param>
        /// <returns><value>true</value> if the device is valid; otherwise, <value>false</value>.</returns>
        public static bool IsValidDevice(DeviceBindAttribute attrib, IDeviceIdentification deviceIdentification)
        {
            // A null identification is never valid. The device type is checked only when the
            // attribute sets one, and the final decision goes to DeviceHelper.IsMatch with the
            // attribute's device and module ids. For example, an attribute with a device type that
            // differs from the identification's type returns false before any id comparison.
            if (deviceIdentification == null)
            {
                return false;
            }

            if (attrib.DeviceType.HasValue)
            {
                if (attrib.DeviceType.Value != deviceIdentification.Type)
                {
                    return false;
                }
            }

            if (DeviceHelper.IsMatch(deviceIdentification, attrib.DeviceId, attrib.ModuleId))
            {
                return true;
            }

            return false;
        }

        /// <inheritdoc cref="IDeviceAdapter.AddDeviceBindType(Type[])"/>
        /// <remarks>Adds several default access providers too.</remarks>
        public void AddDeviceBindType(params Type[] deviceBindTypes)
        {
            // The cast selects the IEnumerable overload; without it the call would resolve to this
            // params overload again.
            this.AddDeviceBindType((IEnumerable<Type>)deviceBindTypes);
        }

        /// <inheritdoc cref="IDeviceAdapter.AddDeviceBindType(IEnumerable{Type})"/>
        public void AddDeviceBindType(IEnumerable<Type> deviceBindTypes)
        {
            foreach (Type type in deviceBindTypes)
            {
                // Types are registered one at a time, so when a later type throws, the types
                // before it stay registered.
                this.AddDeviceBindType(type);
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.CountDevices(IEnumerable{IMetaObjectStub})"/>
        public int CountDevices(IEnumerable<IMetaObjectStub> stubs)
        {
            // Guard.IsNotNull throws an ArgumentNullException for a null collection; the result is
            // the sum of the per-stub counts.
            Guard.IsNotNull(stubs, nameof(stubs));
            return stubs.Select(this.CountDevices).Sum();
        }

        /// <inheritdoc cref="IDeviceAdapter.CountDevices(IMetaObjectStub)"/>
        public int CountDevices(IMetaObjectStub stub)
        {
            Guard.IsNotNull(stub, nameof(stub));
            int count = 0;
            // The object is read through the object manager; when it is neither a device nor an
            // explicit connector, GetLoaders yields nothing and the count stays 0.
            IMetaObject metaObject = AP.Deps.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid);

            foreach ((Type deviceBindingType, IConnector connector) in this.GetLoaders(metaObject))
            {
                // An indexed type contributes one per list entry, mirroring
                // LoadValuesToDevicesBindings, which creates one instance per entry; any other
                // type contributes one. For example, a device matched by one plain type and one
                // indexed type whose header Count is 3 gives 4.
                if (typeof(IDeviceIndexed).IsAssignableFrom(deviceBindingType))
                {
                    IParametersListHeader parametersListHeader = this.GetParametersListHeader(deviceBindingType, metaObject);
                    count += parametersListHeader.Count;
                }
                else
                {
                    count++;
                }
            }

            return count;
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDeviceTypes()"/>
        public IEnumerable<Type> GetDeviceTypes()
        {
            // Enumerates the registration list lazily, so registering another type while a caller
            // is still iterating makes the list enumerator throw an InvalidOperationException.
            foreach (Type type in this._deviceTypeList)
            {
                yield return type;
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDeviceTypes(int, Guid)"/>
        public IEnumerable<Type> GetDeviceTypes(int projectHandle, Guid objectGuid)
        {
            // A missing object gives an empty sequence instead of a stub lookup.
            if (AP.Deps.ObjectMgr.ExistsObject(projectHandle, objectGuid))
            {
                IMetaObjectStub mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                return this.GetDeviceTypes(mos);
            }

            return Enumerable.Empty<Type>();
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDeviceTypes(IMetaObjectStub)"/>
        public IEnumerable<Type> GetDeviceTypes(IMetaObjectStub mos)
        {
            // A device object is identified by the first IDeviceProperty among its stub
            // properties. An explicit connector is read and resolved to its device object, whose
            // identification is used. Any other object type, a null stub, or a missing property or
            // device gives an empty sequence.
            if (mos != null && typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
            {
                IDeviceProperty dp = mos.Properties.OfType<IDeviceProperty>().FirstOrDefault();
                if (dp != null)
                {
                    return this.GetDeviceTypes(dp.DeviceIdentification);
                }
            }
            else if (mos != null && typeof(IExplicitConnector).IsAssignableFrom(mos.ObjectType))
            {
                if (AP.Deps.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object is IExplicitConnector connector)
                {
                    IDeviceObject device = connector.GetDeviceObject();
                    if (device != null)
                    {
                        return this.GetDeviceTypes(device);
                    }
                }
            }

            return Enumerable.Empty<Type>();
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDeviceTypes(IDeviceObject)"/>
        public IEnumerable<Type> GetDeviceTypes(IDeviceObject device)
        {
            if (device != null)
            {
                return this.GetDeviceTypes(device.DeviceIdentification);
            }
            return Enumerable.Empty<Type>();
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDeviceTypes(IDeviceIdentification)"/>
        public IEnumerable<Type> GetDeviceTypes(IDeviceIdentification deviceIdentification)
        {
            // Lazy: a null identification yields nothing. Otherwise every registered type whose
            // match collection accepts the identification is yielded, in repository order; types
            // registered through DeviceBind and ConnectorBind are decided by the static
            // IsValidDevice through DeviceMatchWrapper.
            if (deviceIdentification != null)
            {
                foreach ((Type type, DeviceMatchCollection matches) in this.deviceMatchesRepo.GetCollections())
                {
                    if (matches.IsMatch(deviceIdentification))
                    {
                        yield return type;
                    }
                }
            }
        }

        //-----------------------------------------------
        // For multi-target
        /// <inheritdoc cref="IDeviceAdapter.LoadDevices(int, bool, bool)"/>
        [Obsolete("MULTI-TARGET. Use LoadDevicesFrom()")]
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, bool isTryUseEditor = false, bool isReloadProperties = true)
        {
            // The flag stays set for every later load until another overload changes it. Because
            // the returned sequence is lazy, LoadValues reads the field only during enumeration,
            // so changing it between this call and the enumeration also changes how this result is
            // loaded.
            this._isReloadProperties = isReloadProperties;
            return this.LoadDevices(projectHandle, AP.Deps.ObjectMgr.GetAllObjects(projectHandle), isTryUseEditor);
        }

        /// <inheritdoc cref="IDeviceAdapter.LoadDevicesFrom(IMetaObjectStub)"/>
        public IEnumerable<IDeviceBinding> LoadDevicesFrom(IMetaObjectStub referenceStub)
        {
            // Forces property reload back on before the lazy load is built.
            this._isReloadProperties = true;
            IEnumerable<IMetaObjectStub> stubs = this.GetDeviceableObjectsFrom(referenceStub);
            return this.LoadDevices(stubs);
        }
        //---------------------------------------------
        //---------------------------------------------

        /// <inheritdoc cref="IDeviceAdapter.IsValidDevice(IMetaObject)"/>
        public bool IsValidDevice(IMetaObject metaObject)
        {
            return this.IsValidDevice(metaObject.ToStub());
        }

        /// <inheritdoc cref="IDeviceAdapter.IsValidDevice(IMetaObjectStub)"/>
        public bool IsValidDevice(IMetaObjectStub mos)
        {
            // A stub is a valid device when at least one registered type matches its
            // identification.
            IDeviceIdentification deviceIdentification = mos.GetDeviceIdentification();
            return this.GetDeviceTypes(deviceIdentification).Any();
        }

        /// <summary>
        /// Gets a value indicating whether the <paramref name="metaObject"/> is a valid metaobject.
        /// </summary>
        /// <param name="metaObject">The metaobject instance.</param>
        /// <returns><value>true</value> if is a valid metaobject; otherwise, <value>false</value>.</returns>
        public static bool IsValidMetaObject(IMetaObject metaObject)
        {
            // A null metaobject gives a null object and therefore false; only device objects and
            // explicit connectors are accepted.
            IObject @object = metaObject?.Object;
            return @object is IDeviceObject || @object is IExplicitConnector;
        }

        /// <inheritdoc/>
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, IEnumerable<Guid> objectGuids, bool isTryUseEditor = false)
        {
            // Lazy query: for each guid the stub is fetched, objects that are neither devices nor
            // explicit connectors are dropped, a readable copy is taken (from the open editor when
            // isTryUseEditor is set), and each copy is expanded through LoadDevices(IMetaObject).
            return from objectGuid in objectGuids
                   let mos = AP.Deps.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid)
                   where
                        typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)
                        || typeof(IExplicitConnector).IsAssignableFrom(mos.ObjectType)
                   let metaObject = GetReadableCopy(projectHandle, objectGuid, isTryUseEditor)
                   from deviceBinding in this.LoadDevices(metaObject)
                   select deviceBinding;
        }

        /// <inheritdoc/>
        public IEnumerable<IDeviceBinding> LoadDevices(IEnumerable<IMetaObjectStub> stubs, bool isTryUseEditor = false)
        {
            // Same pipeline as the guid overload, but filters on the stubs themselves without
            // fetching them again.
            return from stub in stubs
                   where stub.IsAnyTypes<IDeviceObject, IExplicitConnector>()
                   let metaObject = GetReadableCopy(stub.ProjectHandle, stub.ObjectGuid, isTryUseEditor)
                   from deviceBinding in this.LoadDevices(metaObject)
                   select deviceBinding;
        }

        /// <inheritdoc/>
        public IEnumerable<IDeviceBinding> LoadDevices(int projectHandle, Guid objectId, bool isTryUseEditor = false)
        {
            // Wraps the single guid in an array so the project-wide query does the filtering and
            // reading.
            return this.LoadDevices(projectHandle, new Guid[] { objectId }, isTryUseEditor);
        }

        /// <inheritdoc/>
        public IEnumerable<IDeviceBinding> LoadDevices(IMetaObjectStub stub, bool isTryUseEditor = false, bool isReloadProperties = true)
        {
            // Sets the shared reload flag before delegating; as with the other overload, it is
            // read only when the result is enumerated.
            this._isReloadProperties = isReloadProperties;
            return this.LoadDevices(stub.ProjectHandle, stub.ObjectGuid, isTryUseEditor);
        }

        /// <summary>
        /// Returns the list of read <see cref="IDeviceBinding"/> instances of the <see cref="IMetaObject"/> parameter.
        /// </summary>
        /// <param name="metaObject">The meta object instance.</param>
        /// <returns>The list of read <see cref="IDeviceBinding"/> instances.</returns>
        public virtual IEnumerable<IDeviceBinding> LoadDevices(IMetaObject metaObject)
        {
            // Each (type, connector) pair from GetLoaders is loaded separately, so one metaobject
            // can yield instances of several types. IO-mapped types are read from the connector
            // found here, one instance per mapped parameter; the others go through
            // LoadValuesToDevicesBindings, where LoadValues looks the connector up again.
            foreach ((Type deviceBindingType, IConnector connector) in this.GetLoaders(metaObject))
            {
                IEnumerable<IDeviceBinding> deviceBindings = this._ioMappingBindAttributes.ContainsKey(deviceBindingType)
                                                        ? this.LoadIoMappingValuesToDeviceBindings(deviceBindingType, metaObject, connector)
                                                        : this.LoadValuesToDevicesBindings(deviceBindingType, metaObject);
                foreach (IDeviceBinding deviceBinding in deviceBindings)
                {
                    yield return deviceBinding;
                }
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.SaveDevice(IDeviceBinding, SaveMode, int?)"/>
        public void SaveDevice(IDeviceBinding deviceBinding, SaveMode saveMode = SaveMode.Normal, int? groupId = null)
        {
            // With isSavingCompleteList false, a list header saved here can grow but is never cut
            // below its current Count.
            this.SaveDevices(new[] { deviceBinding }, saveMode, false, groupId);
        }

        /// <inheritdoc cref="IDeviceAdapter.SaveDevices(IEnumerable{IDeviceBinding}, SaveMode, bool, int?)"/>
        public void SaveDevices(IEnumerable<IDeviceBinding> deviceBindings, SaveMode saveMode = SaveMode.Normal, bool isSavingCompleteList = false, int? groupId = null)
        {
            // Collects one SavingDevice per device so several bindings of the same device are
            // written into one editor, and each editor is saved once in the second loop.
            SavingDeviceRepository savingDeviceRepo = new SavingDeviceRepository();

            // For each device...
            foreach (IDeviceBinding deviceBinding in deviceBindings)
            {
                Type deviceBindingType = deviceBinding.GetType();
                IDeviceIndexed deviceIndexed = deviceBinding as IDeviceIndexed;
                
                // Don't save an invalid device.
                if (!deviceBinding.MetaObject.ToObjectRef().Exists())
                {
                    // A binding whose metaobject no longer exists adds nothing to the repository
                    // and registers no point.
                    continue;
                }

                // ... gets or create the editor, it stores the saving data for saving the device all at once after this loop.
                SavingDevice savingDevice = savingDeviceRepo.GetSavingDevice(deviceBinding, saveMode);
                // Count is read below as the running number of bindings of this type handled so
                // far for this device: Count 1 marks the first, and Count - 1 becomes its
                // zero-based index.
                SavingDeviceBinding savingDeviceBinding = savingDevice.GetSavingDeviceBinding(deviceBindingType);
                IDeviceEditorWrapper deviceEditorWrapper = savingDevice.DeviceEditor;
                // Rebinds the instance to the object returned by the editor wrapper before any
                // value is written.
                deviceBinding.SetDeviceBinding(deviceEditorWrapper.GetObjectToRead());

                // If DeviceBinding is an ParametersList...
                if (savingDeviceBinding.Count == 1 && isSavingCompleteList)
                {
                    // ... we need to clear the list to remove the points defined by the old metaobject. 
                    PointsVerifier.ClearPoints(deviceBinding.MetaObject.ObjectGuid, deviceBindingType);
                }

                // If the IDeviceBinding is a IDeviceIndexed then we need to store its index,
                // and sum +1 in order to be used in the SavingDevice.UpdateParametersList method.
                if (deviceIndexed != null && isSavingCompleteList)
                {
                    // With a complete list, indices are reassigned in input order, so the third
                    // binding of a type gets Index 2 whatever index it was loaded with.
                    deviceIndexed.Index = savingDeviceBinding.Count - 1;
                }

                // Only bindings with a value access provider are written; bindings that carry just
                // a position or a verifier are passed over.
                foreach (PropertyBinding prop in this.GetPropertyBindings(deviceBinding))
                {
                    ParameterBindAbstract parameterBind = prop.ParameterBind;
                    
                    if (prop.ValueAccessProvider is not null)
                    {
                        // When a group is requested, a binding with a different or null group is
                        // skipped. For example, groupId 3 skips a binding with GroupId null or 5
                        // and writes one with GroupId 3.
                        if (groupId.HasValue && groupId != prop.ParameterBind.GroupId)
                        {
                            continue;
                        }
                        
                        // The reference is computed for this instance; for indexed binds it
                        // depends on the instance's index.
                        ParameterReference parameterRef = parameterBind.GetParameterReference(deviceBinding);
                        
                        // The property value is read before the editor is touched.
                        object value = prop.PropertyInfo.GetValue(deviceBinding, null);
                        
                        // An indexed entry beyond the current list has no parameter yet, so
                        // AddParameter creates it to give SetValue a target. An entry marked
                        // IgnoreWhenNonExistent is neither created nor written when missing.
                        if (parameterBind is ParameterIndexedBind parameterIndexedBind
                            && !deviceEditorWrapper.ContainsDataElement(parameterRef) 
                            && !parameterBind.IgnoreWhenNonExistent)
                        {
                            parameterIndexedBind.AddParameter(deviceEditorWrapper, parameterRef.ParameterId);
                        }

                        // Checked again after the possible addition, so a parameter just created
                        // is written.
                        if (deviceEditorWrapper.ContainsDataElement(parameterRef) || !parameterBind.IgnoreWhenNonExistent)
                        {
                            prop.ValueAccessProvider.SetValue(deviceEditorWrapper, parameterRef, value);
                        }
                    }
                }

                if (deviceIndexed != null)
                {
                    // MaxIndex keeps the highest index saved for this type; the second loop uses
                    // it to grow the header when the list is not complete.
                    savingDeviceBinding.MaxIndex = Math.Max(savingDeviceBinding.MaxIndex, deviceIndexed.Index);
                }

                if (this._ioMappingBindAttributes.ContainsKey(deviceBindingType))
                {
                    // IO mapping data is written back through the connector of the modifiable
                    // object, after the regular parameters.
                    IConnector connector = this.deviceMatchesRepo.FindConnector(deviceBindingType, deviceEditorWrapper.GetObjectToModify());
                    this.RestoreIoMappingValuesToDeviceBinding(deviceBinding, connector);
                }

                // Registers a point for this binding with PointsVerifier only after its values
                // have been written.
                AddPointToVerify(deviceBinding);
            }

            // Do the saving.
            foreach (SavingDevice savingDevice in savingDeviceRepo)
            {
                // Second phase: every type on every collected device is visited, but only types
                // with a list header attribute have their header resized.
                foreach (Type deviceBindingType in savingDevice.GetAllDeviceBindingTypes())
                {
                    SavingDeviceBinding savingDeviceBinding = savingDevice.GetSavingDeviceBinding(deviceBindingType);

                    if (this._parameterListHeaderAttributes.ContainsKey(deviceBindingType))
                    {
                        IParametersListHeader parametersListHeader = this.GetParametersListHeader(deviceBindingType, savingDevice.DeviceEditor.GetObjectToRead());

                        // With a complete list, the new count is the number of bindings saved;
                        // otherwise it is the larger of the current Count and MaxIndex + 1, so it
                        // never shrinks. For example, 3 bindings with header Count 5 give 3, while
                        // a partial save with Count 5 and MaxIndex 6 gives 7.
                        int counting = isSavingCompleteList ? savingDeviceBinding.Count : Math.Max(parametersListHeader.Count, savingDeviceBinding.MaxIndex + 1);
                        // Parameters beyond the new count are removed only when the count actually
                        // shrinks and is above zero. A count of 0 skips the removal but still
                        // writes Count 0 to the header.
                        if (counting > 0 && counting < parametersListHeader.Count)
                        {
                            IConnector connector = deviceMatchesRepo.FindConnector(deviceBindingType, savingDevice.DeviceEditor.GetObjectToModify());

                            for (int i = counting; i < parametersListHeader.Count; i++)
                            {
                                // List entries occupy consecutive ids from FirstParameterId. With
                                // FirstParameterId 1000 and Count shrinking from 5 to 3, ids 1003
                                // and 1004 are removed.
                                long parameterId = parametersListHeader.FirstParameterId + i;
                                connector.HostParameterSet.RemoveParameter(parameterId);
                            }
                        }

                        parametersListHeader.Count = counting;
                        parametersListHeader.Save(savingDevice.DeviceEditor);
                    }
                }

                // This method calls Save only when the SavingDevice reports MustSave; the header
                // writes above go into the editor either way.
                if (savingDevice.MustSave)
                {
                    savingDevice.DeviceEditor.Save(true);
                }
            }
        }

        /// <inheritdoc cref="IDeviceAdapter.ReloadDevice(IDeviceBinding)"/>
        public void ReloadDevice(IDeviceBinding deviceBinding)
        {
            // Reads the current device values into the existing instance, using whatever reload
            // flag the last LoadDevices call left; the boolean result of LoadValues is discarded.
            this.LoadValues(deviceBinding);
        }

        /// <inheritdoc cref="IDeviceAdapter.CleanParametersList(Type, IDeviceEditorWrapper)"/>
        public void CleanParametersList(Type deviceBindingType, IDeviceEditorWrapper deviceEditor)
        {
            // Every parameter from FirstParameterId through FirstParameterId + Count - 1 is
            // removed. For example, FirstParameterId 1000 and Count 3 remove ids 1000, 1001 and
            // 1002; the header is then saved with Count 0 and the points of this type on the
            // object are cleared.
            IMetaObject metaObject = deviceEditor.GetObjectToRead();

            // Gets the parameters list header of the deviceBindingType
            IParametersListHeader header = this.GetParametersListHeader(deviceBindingType, metaObject);
            long endParameterId = header.FirstParameterId + header.Count - 1;

            // The connector is chosen by the header's ConnectorId.
            IConnector connector = CodeBase.Helper.DeviceBindHelper.GetConnector(metaObject, (c) => c.ConnectorId == header.ConnectorId);
            
            // Remove all the parameters of the list
            for (long id = header.FirstParameterId; id <= endParameterId; id++)
            {
                connector.HostParameterSet.RemoveParameter(id);
            }

            header.Count = 0;
            header.Save(deviceEditor);

            // Clean the points created by the device binds of this type and that metaobject
            PointsVerifier.ClearPoints(metaObject.ObjectGuid, deviceBindingType);
        }

        /// <inheritdoc cref="IDeviceAdapter.CleanParametersList(Type, IMetaObject)"/>
        public void CleanParametersList(Type deviceBindingType, IMetaObject metaObject)
        {
            // Creates its own editor wrapper, cleans through it, and saves with Save(true).
            IDeviceEditorWrapper deviceEditor = AP.Deps.DeviceEditorWrapperFactory.Create(metaObject);
            this.CleanParametersList(deviceBindingType, deviceEditor);
            deviceEditor.Save(true);
        }

        /// <inheritdoc cref="IDeviceAdapter.Verifier(IDeviceBinding, bool)"/>
        public bool Verifier(IDeviceBinding deviceBinding, bool isInsertMessage = true)
        {
            // A null messager is passed when messages must not be inserted.
            IMessager messager = isInsertMessage ? AP.Deps.Messager : null;
            return this.MasterVerifier.Verify(deviceBinding, messager);
        }

        /// <inheritdoc cref="IDeviceAdapter.Verifier(IDeviceBinding, string)"/>
        public IMessageEx Verifier(IDeviceBinding deviceBinding, string propertyName)
        {
            // Verifies a single property; null means no message, otherwise the message is
            // converted with a source position from the master verifier.
            IDeviceMessage deviceMessage = this.MasterVerifier.Verify(deviceBinding, propertyName);
            if (deviceMessage == null)
            {
                return null;
            }

            return this.CreateMessage(deviceBinding, deviceMessage);
        }

        /// <inheritdoc cref="IDeviceAdapter.VerifyDeviceProperties(IDeviceBinding)"/>
        public IEnumerable<IPropertyMessage> VerifyDeviceProperties(IDeviceBinding deviceBinding)
        {
            // Returns an empty sequence for a null binding or an unregistered type. Otherwise
            // every device verifier of the type runs against a context built for index 0, and only
            // the IPropertyMessage results are kept. The result is lazy, so verifiers run when it
            // is enumerated.
            if (deviceBinding == null)
            {
                return Enumerable.Empty<IPropertyMessage>();
            }

            Type deviceBindingType = deviceBinding.GetType();
            if (!this.deviceVerifiers.TryGetValue(deviceBindingType, out DeviceVerifierAttributeList verifiers))
            {
                return Enumerable.Empty<IPropertyMessage>();
            }

            DeviceVerifierMasterContext masterContext = new DeviceVerifierMasterContext(deviceBinding.MetaObject.ToStub(), this, deviceBinding);
            DeviceVerifierContext context = new DeviceVerifierContext(masterContext, 0);
            return verifiers.OfType<IDeviceVerifier>()
                            .SelectMany((verifier) => verifier.Verify(context))
                            .OfType<IPropertyMessage>();
        }

        /// <inheritdoc cref="IDeviceAdapter.NotifyError(IDeviceBinding, string, string, string[])"/>
        public void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessageFormat, params string[] errorMessageArgs)
        {
            // Formats with the invariant culture; string.Format throws a FormatException when the
            // format refers to more arguments than are given.
            string errorMessage = string.Format(CultureInfo.InvariantCulture, errorMessageFormat, errorMessageArgs);
            this.NotifyError(deviceBinding, propertyName, errorMessage);
        }

        /// <inheritdoc cref="IDeviceAdapter.NotifyError(IDeviceBinding, string, string)"/>
        public void NotifyError(IDeviceBinding deviceBinding, string propertyName, string errorMessage)
        {
            // An unknown property name is ignored without any message.
            PropertyBinding propertyBinding = this.GetPropertyBinding(deviceBinding, propertyName);
            if (propertyBinding == null)
            {
                return;
            }

            (long position, short offset) = GetPositionOffset(deviceBinding, propertyBinding);
            // The message is an error that does not deny saving and has length -1; its position
            // includes the binding's index, as GetPositionOffset computes.
            CompilationMessageStore.AddMessage(CreateMessage(deviceBinding, errorMessage, Severity.Error, false, position, offset, -1));
        }

        /// <inheritdoc cref="IDeviceAdapter.GetPropertyDescription(IDeviceBinding, string)"/>
        public IPropertyDescription GetPropertyDescription(IDeviceBinding deviceBinding, string propertyName)
        {
            // Null when the definitions hold nothing for the property.
            return this.propertyDefinitions.GetPropertyDefinition(deviceBinding, propertyName)?.Description;
        }

        /// <inheritdoc cref="IDeviceAdapter.GetCustomTag(IDeviceBinding, string)"/>
        public string GetCustomTag(IDeviceBinding deviceBinding, string customTagName)
        {
            return this.GetCustomTag(deviceBinding.GetType(), deviceBinding.MetaObject, customTagName);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetCustomTag(Type, IDeviceObject, string)"/>
        public string GetCustomTag(Type deviceBindingType, IDeviceObject deviceObject, string customTagName)
        {
            return this.GetCustomTag(deviceBindingType, deviceObject.MetaObject, customTagName);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetCustomTag(Type, IMetaObject, string)"/>
        public string GetCustomTag(Type deviceBindingType, IMetaObject metaObject, string customTagName)
        {
            // The connector is found through the type's match in the repository, then
            // CustomTagHelper reads the tag from it.
            IConnector connector = this.deviceMatchesRepo[deviceBindingType].FindConnector(metaObject);
            return CustomTagHelper.GetCustomTag(connector, customTagName);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDataElement(Type, IMetaObject, IPropertyDescription)"/>
        public virtual IDataElement GetDataElement(Type deviceBindingType, IMetaObject metaObject, IPropertyDescription propertyDescription)
        {
            IConnector connector = this.deviceMatchesRepo[deviceBindingType].FindConnector(metaObject);
            // The description must be the concrete PropertyDescription; any other implementation
            // makes the cast throw an InvalidCastException.
            return ((PropertyDescription)propertyDescription).PropertyBinding.ParameterBind.GetDataElement(connector);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetParametersListHeader(IDeviceBinding)"/>
        public IParametersListHeader GetParametersListHeader(IDeviceBinding deviceBinding)
        {
            Contracts.RequireArgNotNull(deviceBinding, nameof(deviceBinding));
            Type deviceBindingType = deviceBinding.GetType();
            IMetaObject metaObject = deviceBinding.MetaObject;
            return this.GetParametersListHeader(deviceBindingType, metaObject);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetParametersListHeader(Type, IMetaObject)"/>
        public IParametersListHeader GetParametersListHeader(Type deviceBindingType, IMetaObject metaObject)
        {
            Contracts.RequireArgNotNull(deviceBindingType, nameof(deviceBindingType));
            Contracts.RequireArgNotNull(metaObject, nameof(metaObject));
            // Returns null in three cases: the type has no list header attribute, the type does
            // not match the metaobject, or no connector is found. Otherwise the header is read
            // from the connector at the attribute's HeaderId.
            if (!this._parameterListHeaderAttributes.TryGetValue(deviceBindingType, out ParametersListHeaderAttribute attrib))
            {
                return null;
            }

            if (!this.deviceMatchesRepo[deviceBindingType].IsMatch(metaObject))
            {
                return null;
            }

            IConnector connector = this.deviceMatchesRepo[deviceBindingType].FindConnector(metaObject);
            if (connector == null)
            {
                return null;
            }

            long headerParameterId = attrib.HeaderId;
            return ParametersListHeader.GetParametersListHeader(connector, headerParameterId);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetParametersListHeader(IMetaObject)"/>
        public IParametersListHeader GetParametersListHeader(IMetaObject metaObject)
        {
            // Uses only the first registered type matching the device, in repository order; if
            // that type has no list header the result is null, even when a later matching type has
            // one.
            IDeviceObject deviceObject = metaObject.GetDeviceObject();
            if (deviceObject != null)
            {
                Type deviceBindType = this.GetDeviceTypes(deviceObject.DeviceIdentification).FirstOrDefault();
                if (deviceBindType != default)
                {
                    return this.GetParametersListHeader(deviceBindType, metaObject);
                }
            }

            return null;
        }

        /// <inheritdoc cref="IDeviceAdapter.HasParameterListHeader(IDeviceObject)"/>
        public bool HasParameterListHeader(IDeviceObject deviceObject)
        {
            // True exactly when the metaobject overload finds a header for the first matching
            // type.
            return this.GetParametersListHeader(deviceObject.MetaObject) != null;
        }

        /// <inheritdoc cref="IDeviceAdapter.GetPositionId(IDeviceBinding, string)"/>
        public PositionIdAttribute GetPositionId(IDeviceBinding deviceBinding, string propertyName)
        {
            return this.GetPropertyBinding(deviceBinding, propertyName)?.PositionId;
        }

        /// <inheritdoc cref="IDeviceAdapter.GetCombinedPosition(IDeviceBinding, string)"/>
        public long GetCombinedPosition(IDeviceBinding deviceBinding, string propertyName)
        {
            // An unbound property name gives CombinePosition(-1, -1).
            PropertyBinding pb = this.GetPropertyBinding(deviceBinding, propertyName);
            if (pb == null)
            {
                return PositionHelper.CombinePosition(-1, -1);
            }

            PositionIdAttribute posIdAttrib = pb.PositionId;
            long pos = posIdAttrib.Position;
            
            // A missing offset becomes -1 here, unlike GetPositionOffset, which uses 0.
            short offset = posIdAttrib.Offset ?? -1;
            
            
            if (deviceBinding is IDeviceIndexed deviceIndexed)
            {
                // For example, Position 200, no offset and Index 3 give CombinePosition(203, -1).
                pos += deviceIndexed.Index;
            }

            return PositionHelper.CombinePosition(pos, offset);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDeviceConnector(Type, IMetaObject)"/>
        public IConnector GetDeviceConnector(Type deviceBindingType, IMetaObject metaObject)
        {
            return this.deviceMatchesRepo[deviceBindingType].FindConnector(metaObject);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDeviceConnector(IDeviceBinding)"/>
        public IConnector GetDeviceConnector(IDeviceBinding deviceBinding)
        {
            // The runtime type of the instance is the lookup key, so the instance must be of a
            // registered type, not just derived from one.
            return this.GetDeviceConnector(deviceBinding.GetType(), deviceBinding.MetaObject);
        }

        /// <inheritdoc cref="IDeviceAdapter.GetDeviceableObjectsFrom(IMetaObjectStub)"/>
        public IEnumerable<IMetaObjectStub> GetDeviceableObjectsFrom(IMetaObjectStub referenceStub)
        {
            // Delegates to the GetPlcDeviceableObjectsFrom extension of the stub.
            return referenceStub.GetPlcDeviceableObjectsFrom();
        }

        //-----------------------------
        // For multi-target 
        /// <inheritdoc cref="IDeviceAdapter.GetParametersReferences(int, Predicate{PropertyInfo})"/>
        [Obsolete("MULTI-TARGET.")]
        [SuppressMessage("Microsoft.StyleCop.CSharp.ReadabilityRules", 
                         "SA1102:QueryClauseMustFollowPreviousClause", 
                         Justification = "Was included white spaces to clean the code.")]
        public IEnumerable<ParameterReference2> GetParametersReferences(int projectHandle, Predicate<PropertyInfo> match)
        {
            // Created once per call and captured by the lazy query, so each binding type's
            // filtered property list is built once and reused for every device and every
            // enumeration of the result.
            Dictionary<Type, PropertyBinding[]> propertyBindingsByBindingType = new ();
            
            // Crosses every device in the project with every registered match collection that
            // accepts it, skips types without property bindings, resolves the object and connector
            // owning the parameters, and emits one reference per parameter id of each property
            // passing match. For example, an indexed property whose header has FirstParameterId
            // 500 and Count 2 yields references for 500 and 501.
            return from deviceObject in AP.Deps.ObjectMgr.GetAllDevices(projectHandle)
                   from pair in this.deviceMatchesRepo.GetCollections()
                   where pair.Item2.IsMatch(deviceObject)
                   let deviceBindType = pair.Item1
                   where this.propertyBindingRepo.ContainsDeviceBinding(deviceBindType)

                   let connector = this.GetParametersOwner(projectHandle, deviceBindType, deviceObject)

                   from property in propertyBindingsByBindingType.GetValueOrCreate(
                       deviceBindType,
                       (deviceBindingType) => this.propertyBindingRepo.GetPropertyBindings(deviceBindingType)
                           .Where(p => match(p.PropertyInfo)).ToArray())
                   from parameterId in this.GetParametersIdsRange(deviceBindType, connector.Item1, property.ParameterBind)
                   select new ParameterReference2(
                       projectHandle,
                       connector.Item1.ObjectGuid,
                       connector.Item2.ConnectorId,
                       parameterId,
                       property.ParameterBind.SubElementPath);
        }
        //------------------------------------

        internal IEnumerable<IDeviceVerifier> GetDeviceVerifiers(Type deviceBindingType)
        {
            // An unregistered type gives an empty sequence; a registered one gives the stored list
            // itself.
            if (!this.deviceVerifiers.TryGetValue(deviceBindingType, out DeviceVerifierAttributeList list))
            {
                return Enumerable.Empty<IDeviceVerifier>();
            }

            return list;
        }

        internal ICollection<PropertyBinding> GetAllPropertyBindings(Type deviceBindingType)
        {
            return this.propertyBindingRepo.GetPropertyBindings(deviceBindingType);
        }

        internal IEnumerable<PropertyBinding> GetPropertyBindings(IDeviceBinding deviceBinding)
        {
            return this.propertyBindingRepo.GetPropertyBindings(deviceBinding);
        }

        internal PropertyBinding GetPropertyBinding(IDeviceBinding deviceBinding, string propertyName)
        {
            return this.propertyBindingRepo.GetPropertyBinding(deviceBinding, propertyName);
        }

        internal IDeviceMatch GetDeviceMatch(Type deviceBindingType)
        {
            return this.deviceMatchesRepo[deviceBindingType];
        }

        /// <summary>
        /// Gets the read version of <paramref name="objectGuid"/>.
        /// </summary>
        /// <param name="objectGuid">The object guid.</param>
        /// <param name="isTryUseEditor">Indicates if its is desired to search over the editors first.</param>
        /// <returns>The read version of <paramref name="objectGuid"/>.</returns>
        protected static IMetaObject GetReadableCopy(int projectHandle, Guid objectGuid, bool isTryUseEditor)
        {
            // With isTryUseEditor set and an editor open for the object, the editor's readable
            // object is returned; otherwise the object manager's read copy is used.
            if (isTryUseEditor)
            {
                IEditor editor = AP.Deps.Engine.EditorManager.GetCurrentEditor(projectHandle, objectGuid);
                if (editor != null)
                {
                    return editor.GetObjectToRead();
                }
            }

            return AP.Deps.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
        }

        /// <summary>
        /// Finds all the device bindings that loads the MetaObject instance.
        /// </summary>
        /// <param name="metaObject">The MetaObject instance.</param>
        /// <returns>All the device bindings that loads the MetaObject instance.</returns>
        private IEnumerable<(Type, IConnector)> GetLoaders(IMetaObject metaObject)
        {
            // Objects that are neither devices nor explicit connectors yield nothing. Otherwise
            // one pair is yielded for each registered type whose matches find a connector in the
            // object, so a single object can yield several pairs.
            if (!IsValidMetaObject(metaObject))
            {
                yield break;
            }

            foreach ((Type deviceBindingType, DeviceMatchCollection matches) in this.deviceMatchesRepo.GetCollections())
            {
                IConnector connector = matches.FindConnector(metaObject);
                if (connector != null)
                {
                    yield return (deviceBindingType, connector);
                }
            }
        }

        /// <summary>
        /// Gets the object and connector that hold the parameters of <paramref name="deviceBindType"/> inside <paramref name="deviceObject"/>.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="deviceBindType">The device bind type.</param>
        /// <param name="deviceObject">The device object instance.</param>
        /// <returns>The explicit connector when the bound connector is explicit; otherwise, the device and its connector.</returns>
        private (IMetaObject, IConnector) GetParametersOwner(int projectHandle, Type deviceBindType, IDeviceObject deviceObject)
        {
            // When the bound connector is explicit, the parameters live in the explicit connector
            // sub-object with the same ConnectorId, so that object is returned instead of the
            // device.
            IMetaObject metaObject = deviceObject.MetaObject;
            IConnector connector = this.GetDeviceConnector(deviceBindType, metaObject);
            if (connector.IsExplicit)
            {
                IExplicitConnector explicitConnector = AP.Deps.ObjectMgr.GetAllObjects<IExplicitConnector>(projectHandle, metaObject.SubObjectGuids)
                    .Where((c) => c.ConnectorId == connector.ConnectorId)
                    .FirstOrDefault();
                return (explicitConnector.MetaObject, explicitConnector);
            }

            return (metaObject, connector);
        }

        private bool HasAttribute<TAttribute>(PropertyInfo propertyInfo)
                    where TAttribute : Attribute
        {
            // Inherited attributes are included.
            return propertyInfo.GetCustomAttribute<TAttribute>(true) != null;
        }

        private Message CreateMessage(IDeviceBinding deviceBinding, IDeviceMessage deviceMessage)
        {
            // Used by the single-property Verifier overload; the position comes from the master
            // verifier.
            return new Message(
                this.masterVerifier.CreateSourcePosition(deviceBinding, deviceMessage),
                deviceMessage.FullMessage,
                deviceMessage.Severity,
                deviceMessage.IsDeniedSave);
        }

        private static Message CreateMessage(IDeviceBinding deviceBinding, string text, Severity severity, bool isDeniedSave, long position, short offset, short length)
        {
            // A null metaobject gives project handle -1 and Guid.Empty.
            IMetaObject mo = deviceBinding.MetaObject;
            int projectHandle = mo?.ProjectHandle ?? -1;
            Guid objectGuid = mo?.ObjectGuid ?? Guid.Empty;
            return new Message(projectHandle, objectGuid, text, severity, isDeniedSave, position, offset, length);
        }

        private static void AddPointToVerify(IDeviceBinding deviceBinding)
        {
            Type deviceBindType = deviceBinding.GetType();
            IDeviceIndexed deviceIndexed = deviceBinding as IDeviceIndexed;

            // Only types with a PointAttribute register a point. The variable name comes from the
            // property at the attribute's PositionId and VariableNameOffset. The size comes from
            // the property at SizeOffset when one is set, or else from a temporary MappingVariable
            // given that name. Indexed bindings also record their index, and the point is stored
            // under the metaobject's guid.
            if (deviceBindType.GetCustomAttributes(typeof(PointAttribute), true).FirstOrDefault() is PointAttribute pointAttribute)
            {
                string varName = null;
                int sizeVal = 0;
                int? indexVal = null;

                PropertyInfo variablePropInfo = DeviceAdapter.GetPropertyInfo(deviceBindType, pointAttribute.PositionId, pointAttribute.VariableNameOffset);
                if (variablePropInfo != null)
                {
                    varName = variablePropInfo.GetValue(deviceBinding, null) as string;
                }

                if (pointAttribute.SizeOffset.HasValue)
                {
                    PropertyInfo sizePropInfo = DeviceAdapter.GetPropertyInfo(deviceBindType, pointAttribute.PositionId, pointAttribute.SizeOffset.Value);
                    if (sizePropInfo != null)
                    {
                        object sizeObj = sizePropInfo.GetValue(deviceBinding, null);
                        // The boxed value is unboxed to int, so the size property must be typed
                        // int; a long or short value makes the cast throw an InvalidCastException.
                        sizeVal = sizeObj != null ? (int)sizeObj : 0;
                    }
                }
                else
                {
                    // The size is taken from a MappingVariable bound to the device's metaobject
                    // and given the variable name found above.
                    MappingVariable mappingVariable = new MappingVariable(false, false, false, false, false, false, true, false); 
                    mappingVariable.SetMetaObject(deviceBinding.MetaObject);
                    mappingVariable.VariableName = varName;
                    sizeVal = mappingVariable.Size;
                }

                if (deviceIndexed != null)
                {
                    indexVal = deviceIndexed.Index;
                }

                Point point = new Point(deviceBindType, varName, sizeVal, indexVal);
                PointsVerifier.AddPoint(deviceBinding.MetaObject.ObjectGuid, point);
            }
        }

        private static void StoreIoMappingData(IConnector connector, IDataElement4 dataElement, IIOMappingData ioMappingData)
        {
            // The count is captured first because each RemoveAt(0) shrinks the list; removing at
            // index 0 that many times empties it. Afterwards at most one mapping is added, from
            // the binding's Variable.
            int mappingsCount = dataElement.IoMapping.VariableMappings.Count;
            for (int i = 0; i < mappingsCount; i++)
            {
                dataElement.IoMapping.VariableMappings.RemoveAt(0);
            }

            if (!string.IsNullOrWhiteSpace(ioMappingData.Variable))
            {
                dataElement.IoMapping.VariableMappings.AddMapping(ioMappingData.Variable, ioMappingData.IsCreateVariable);
            }

            // The IEC address is written only when the data element does not assign it
            // automatically.
            if (!dataElement.IoMapping.AutomaticIecAddress)
            {
                dataElement.IoMapping.IecAddress = ioMappingData.Address;
            }

            if (ioMappingData.Description != null)
            {
                // The description is stored through a string reference created in the connector's
                // parameter set string table; a null description leaves the element's description
                // unchanged.
                IStringTable stringTable = ((IParameterSet2)connector.HostParameterSet).StringTable;
                dataElement.SetDescription(stringTable.CreateStringRef(string.Empty, string.Empty, ioMappingData.Description));
            }
        }

        private static void LoadIOMappingValues(string indexOffset, IDataElement7 dataElement, IDeviceBinding deviceBinding)
        {
            // The binding must implement IIOMappingData; the as cast otherwise gives null. Only
            // the first variable mapping is read. With no mappings Variable becomes empty and
            // IsCreateVariable keeps its previous value.
            IIOMappingData ioMappingData = deviceBinding as IIOMappingData;
            ioMappingData.IndexOffset = indexOffset;
            if (dataElement.IoMapping.VariableMappings.Count > 0)
            {
                ioMappingData.Variable = dataElement.IoMapping.VariableMappings[0].Variable;
                ioMappingData.IsCreateVariable = dataElement.IoMapping.VariableMappings[0].CreateVariable;
            }
            else
            {
                ioMappingData.Variable = string.Empty;
            }

            ioMappingData.Channel = dataElement.VisibleName;
            ioMappingData.Address = dataElement.IoMapping.IecAddress;
            if (dataElement.HasBaseType)
            {
                // A data element without a base type reports an empty Type.
                ioMappingData.Type = dataElement.BaseType;
            }
            else
            {
                ioMappingData.Type = string.Empty;
            }

            ioMappingData.Unit = dataElement.Unit;
            ioMappingData.Description = dataElement.Description;
        }

        private static (long Position, short Offset) GetPositionOffset(IDeviceBinding deviceBinding, PropertyBinding propertyBinding)
        {
            // A non-indexed binding counts as index 0. A missing PositionId gives position -1 and
            // a missing offset gives 0. For example, Position 40, no offset and Index 2 give (42,
            // 0).
            int index = (deviceBinding as IDeviceIndexed)?.Index ?? 0;

            PositionIdAttribute positionAttribute = propertyBinding.PositionId;
            long position = positionAttribute?.Position ?? -1;
            short offset = (positionAttribute?.Offset.HasValue ?? false)
                            ? positionAttribute.Offset.Value
                            : (short)0;
            return (position + index, offset);
        }

        private static IEnumerable<IDeviceMatch> CreateDeviceMatches(Type deviceMatchType)
        {
            // The match type needs a parameterless constructor. IDeviceMatch is tested first, so a
            // type implementing both interfaces gives a single match; a type implementing neither
            // throws an InvalidOperationException.
            object instanceObject = Activator.CreateInstance(deviceMatchType);
            if (instanceObject is IDeviceMatch match)
            {
                return new IDeviceMatch[] { match };
            }

            if (instanceObject is IDeviceMatchProvider provider)
            {
                return provider.DeviceMatches;
            }

            throw new InvalidOperationException("Invalid device match type.");
        }

        private void AddDeviceBindType(Type deviceBindType)
        {
            // Registration rules: the type must implement IDeviceBinding; a DeviceMatch attribute
            // excludes DeviceBind and ConnectorBind; without it, both of those are required.
            // Attributes are read with inheritance, so a subclass of a bound type carries its
            // base's binding. These checks throw before any state is changed.
            if (!typeof(IDeviceBinding).IsAssignableFrom(deviceBindType))
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The type {0} is not a IDeviceBinding type.", deviceBindType.FullName));
            }

            DeviceBindAttribute deviceBind = deviceBindType.GetCustomAttribute<DeviceBindAttribute>(true);
            ConnectorBindAttribute connectorBind = deviceBindType.GetCustomAttribute<ConnectorBindAttribute>(true);
            DeviceMatchAttribute deviceMatch = deviceBindType.GetCustomAttribute<DeviceMatchAttribute>(true);

            if (deviceMatch != null)
            {
                if (deviceBind != null || connectorBind != null)
                {
                    throw new ArgumentException(string.Format(
                        CultureInfo.InvariantCulture,
                        "The type {0} cannot contain both DeviceBind/ConnectorBind attributes and DeviceMatch attribute.",
                        deviceBindType.FullName));
                }

                IEnumerable<IDeviceMatch> matches = CreateDeviceMatches(deviceMatch.DeviceMatchType);
                this.deviceMatchesRepo.AddDeviceMatches(deviceBindType, new DeviceMatchCollection(matches));
            }
            else
            {
                if (deviceBind == default)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The type {0} does not contain a DeviceBind attribute.", deviceBindType.FullName));
                }

                if (connectorBind == default)
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The type {0} does not contain a ConnectorBind attribute.", deviceBindType.FullName));
                }

                // Wrapping to DeviceMatch
                this.deviceMatchesRepo.AddDeviceMatches(deviceBindType, new DeviceMatchWrapper(deviceBind, connectorBind));
            }


            // General binding preparation //------------------
            this._deviceTypeList.Add(deviceBindType);

            // IO mapping and list header attributes are recorded before the property binds because
            // CreateParameterBinding reads the list header dictionary for bindings without a
            // parameter id, and the match entry above must already exist for the same reason.
            this.SetIoMappingBind(deviceBindType);
            this.SetParameterListHeader(deviceBindType);

            this.SetPropertyBind(deviceBindType);
            this.SetEverythingOrNothing(deviceBindType);
            // -----------------------------------------------

            // Verifier things
            this.SetDeviceVerifier(deviceBindType);
        }

        private void SetDeviceVerifier(Type deviceBindType)
        {
            // The verifiers created for the type are appended to its list, so registering a type
            // twice appends them twice.
            IEnumerable<IDeviceVerifier> verifiers = AP.Deps.DeviceVerifierRepository.CreateDeviceVerifiers(deviceBindType);
            this.deviceVerifiers.GetValueOrNew(deviceBindType).AddRange(verifiers);
        }

        private void SetIoMappingBind(Type deviceBindType)
        {
            // Only the first attribute is used, and the indexer replaces any entry from an earlier
            // registration.
            object[] verifierAttributes = deviceBindType.GetCustomAttributes(typeof(IOMappingBindAttribute), true);
            if (verifierAttributes.Length != 0)
            {
                this._ioMappingBindAttributes[deviceBindType] = verifierAttributes[0] as IOMappingBindAttribute;
            }
        }

        private void SetParameterListHeader(Type deviceBindType)
        {
            // As with the IO mapping attribute, the first attribute wins and re-registration
            // overwrites the entry.
            object[] verifierAttributes = deviceBindType.GetCustomAttributes(typeof(ParametersListHeaderAttribute), true);
            if (verifierAttributes.Length != 0)
            {
                this._parameterListHeaderAttributes[deviceBindType] = (ParametersListHeaderAttribute)verifierAttributes[0];
            }
        }

        private void SetEverythingOrNothing(Type deviceBindType)
        {
            // Recorded types change loading: a missing header or missing required parameter drops
            // instances rather than reading them.
            if (deviceBindType.GetCustomAttributes(typeof(EverythingOrNothingAttribute), true).Length != 0)
            {
                this._everythingOrNothingTypes.Add(deviceBindType);
            }
        }

        #region Create Properties Binds

        [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1101:PrefixLocalCallsWithThis", Justification = "TODO: Fix and remove this when possible.")]
        private void SetPropertyBind(Type deviceBindType)
        {
            // CreatePropertyBindings is an iterator, so its work, including the access-provider
            // exception and the interface-name recording, happens when the repository enumerates
            // it, not at this call.
            this.propertyBindingRepo.AddPropertyBindings(deviceBindType, this.CreatePropertyBindings(deviceBindType));
        }

        private IEnumerable<PropertyBinding> CreatePropertyBindings(Type deviceBindType)
        {
            // The first pass maps property names to their PositionId attributes so the second pass
            // can find each property's position by name.
            var propertyInfos = GetPropertiesInfos(deviceBindType).ToArray();
            var positionMap = new Dictionary<string, PositionIdAttribute>();

            foreach (var p in propertyInfos)
            {
                var posAttr = p.GetCustomAttribute<PositionIdAttribute>(true);
                if (posAttr != null)
                {
                    positionMap.Add(p.Name, posAttr);
                }
            }

            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // Both attribute kinds are read with inheritance, and only the first of each is
                // used; a provider can be placed on a property as any attribute that implements
                // IValueAccessProvider.
                object[] parameterBindAttribObjArray = propertyInfo.GetCustomAttributes(typeof(ParameterBindAttribute), true);
                object[] accessProviderAttribObjArray = propertyInfo.GetCustomAttributes(typeof(IValueAccessProvider), true);

                bool hasParamBindAttrib = parameterBindAttribObjArray.Length != 0;
                bool hasAccessProviderAttrib = accessProviderAttribObjArray.Length != 0;

                ParameterBindAttribute parameterBindAttrib = hasParamBindAttrib ? (ParameterBindAttribute)parameterBindAttribObjArray[0] : null;
                IValueAccessProvider accessProvider = hasAccessProviderAttrib ? (IValueAccessProvider)accessProviderAttribObjArray[0] : null;
                // Property-level verifiers are created for every property, and having any is
                // enough to give the property a binding.
                var deviceVerifiers = AP.Deps.DeviceVerifierRepository.CreateDeviceVerifiers(propertyInfo).ToList();
                bool hasVerifier = deviceVerifiers.Count > 0;
                bool hasPositionId = positionMap.TryGetValue(propertyInfo.Name, out PositionIdAttribute positionIdAttrib);
                // A property gets a binding when it has any of a parameter bind, a provider, a
                // position or a verifier. Bindings without a provider keep a null
                // ValueAccessProvider and are skipped by LoadValues and SaveDevices.
                if (hasParamBindAttrib || hasAccessProviderAttrib || hasPositionId || hasVerifier)
                {
                    // A parameter bind without its own provider takes a default one: the exact
                    // property type's entry, or the Enum entry for any enum. For example, an int
                    // property gets DefaultInt32AccessProvider, while a short property throws an
                    // ArgumentException.
                    if (hasParamBindAttrib && !hasAccessProviderAttrib)
                    {
                        if (!this._valueAccessProviderAttributes.ContainsKey(propertyInfo.PropertyType) && !propertyInfo.PropertyType.IsEnum)
                        {
                            throw new ArgumentException(
                                string.Format(
                                    CultureInfo.InvariantCulture,
                                    "There is not an access provider for the type {0}. Use AddValueAccessProvider method to add new access providers.",
                                    propertyInfo.PropertyType.Name));
                        }

                        accessProvider = (!propertyInfo.PropertyType.IsEnum)
                                            ? this._valueAccessProviderAttributes[propertyInfo.PropertyType]
                                            : this._valueAccessProviderAttributes[typeof(Enum)];
                    }

                    // The parameter bind may also come from a PropertyDescriptionAttribute;
                    // without a ParameterBind attribute or provider attribute such a binding still
                    // has no provider.
                    PropertyBinding propertyBind = this.CreatePropertyBinding(
                        deviceBindType,
                        propertyInfo,
                        parameterBindAttrib,
                        accessProvider,
                        positionIdAttrib,
                        deviceVerifiers);
                    yield return propertyBind;
                }

                // Interface-name properties are recorded whether or not they got a binding;
                // LoadValues later writes the connector's VisibleInterfaceName into each one.
                if (this.HasAttribute<InterfaceNameBindAttribute>(propertyInfo))
                {
                    this.interfaceNamesByType.GetValueOrNew(deviceBindType).Add(propertyInfo.Name);
                }
            }            
        }

        private static IEnumerable<PropertyInfo> GetPropertiesInfos(Type deviceBindType)
        {
            BindingFlags flagsBind = BindingFlags.Instance
                                      | BindingFlags.NonPublic
                                      | BindingFlags.Public;
            // Instance properties only, public and non-public; static properties are not bound,
            // unlike the search in GetPropertyInfo.
            return deviceBindType.GetProperties(flagsBind);
        }

        private PropertyBinding CreatePropertyBinding(
            Type deviceBindType,
            PropertyInfo propertyInfo,
            ParameterBindAttribute parameterBindAttrib,
            IValueAccessProvider valueAccessProvider,
            PositionIdAttribute positionIdAttrib,
            IEnumerable<IDeviceVerifier> verifiers)
        {
            ParameterBindAbstract parameterBind = this.CreateParameterBinding(deviceBindType, propertyInfo, parameterBindAttrib);
            return new PropertyBinding(propertyInfo, parameterBind, valueAccessProvider, positionIdAttrib, verifiers);
        }

        private ParameterBindAbstract GetParameterBinding(Type deviceBindType, ParameterBindAttribute parameterBindAttribute)
        {
            // Without a ParameterBind attribute there is no parameter bind.
            if (parameterBindAttribute == null)
            {
                return null;
            }

            IDeviceMatch2 deviceMatch = this.deviceMatchesRepo[deviceBindType];

            // If ParameterId is not specified, then uses ParameterList header configuration
            // to create a list.
            return this.CreateParameterBinding(
                deviceBindType,
                deviceMatch,
                parameterBindAttribute.Id,
                parameterBindAttribute.SubElementName,
                parameterBindAttribute.GroupId,
                parameterBindAttribute.IgnoreDefaultVerifier,
                parameterBindAttribute.IgnoreWhenNonExistent,
                parameterBindAttribute.ExistPropertyName,
                parameterBindAttribute.DefaultValue);
        }

        private ParameterBindAbstract CreateParameterBinding(Type deviceBindType, PropertyInfo propertyInfo, ParameterBindAttribute parameterBindAttrib)
        {
            // A PropertyDescriptionAttribute that names a parameter id or a sub-element takes
            // precedence over the ParameterBind attribute. Its bind never ignores the default
            // verifier or missing parameters and has no exist property or default value, and it
            // gets a group only when HasGroupId is set.
            PropertyDescriptionAttribute propDescrAttrib = propertyInfo.GetCustomAttribute<PropertyDescriptionAttribute>(true);

            if (propDescrAttrib != null && (propDescrAttrib.HasParameterId || !string.IsNullOrWhiteSpace(propDescrAttrib.ParameterSubElementName)))
            {
                long? id = propDescrAttrib.HasParameterId ? propDescrAttrib.ParameterId : default(long?);
                int? groupId = propDescrAttrib.HasGroupId ? propDescrAttrib.GroupId : default(int?);
                string subelement = propDescrAttrib.ParameterSubElementName;
                IDeviceMatch2 deviceMatch = this.deviceMatchesRepo[deviceBindType];

                return this.CreateParameterBinding(deviceBindType, deviceMatch, id, subelement, groupId, false, false, null, null);
            }

            return this.GetParameterBinding(deviceBindType, parameterBindAttrib);
        }

        private ParameterBindAbstract CreateParameterBinding(
                        Type deviceBindType,
                        IDeviceMatch deviceMatch,
                        long? parameterId,
                        string subElementPath,
                        int? groupId,
                        bool ignoreDefaultVerifier,
                        bool ignoreWhenNonExistent,
                        string existPropertyName,
                        object defaultValue)
        {
            // An id gives a fixed ParameterBind. No id gives an indexed bind on the type's list
            // header, so the type must carry a ParametersListHeaderAttribute or the dictionary
            // indexer throws a KeyNotFoundException. For example, a PropertyDescription naming
            // only a sub-element builds an indexed bind.
            if (parameterId.HasValue)
            {
                return new ParameterBind(
                    deviceMatch,
                    parameterId.Value,
                    subElementPath,
                    groupId,
                    ignoreDefaultVerifier,
                    ignoreWhenNonExistent,
                    existPropertyName,
                    defaultValue);
            }

            ParametersListHeaderAttribute parametersListHeaderAttrib = this._parameterListHeaderAttributes[deviceBindType];
            return new ParameterIndexedBind(
                deviceMatch,
                parametersListHeaderAttrib.HeaderId,
                subElementPath,
                groupId,
                ignoreDefaultVerifier,
                ignoreWhenNonExistent,
                existPropertyName,
                defaultValue);
        }

        private IEnumerable<long> GetParametersIdsRange(Type deviceBindingType, IMetaObject metaObject, ParameterBindAbstract parameterBind)
        {
            // A fixed bind yields its single id; an indexed bind yields FirstParameterId through
            // FirstParameterId + Count - 1 of the list header; any other bind yields nothing
            // because count stays 0. For example, a header with FirstParameterId 300 and Count 3
            // yields 300, 301 and 302.
            long id = 0;
            int count = 0;

            if (parameterBind is ParameterBind)
            {
                ParameterBind pb = parameterBind as ParameterBind;
                id = pb.Id;
                count = 1;
            }
            else if (parameterBind is ParameterIndexedBind)
            {
                IParametersListHeader header = this.GetParametersListHeader(deviceBindingType, metaObject);

                // For everything-or-nothing types a missing header yields no ids.
                if (header == null && this._everythingOrNothingTypes.Contains(deviceBindingType))
                {
                    yield break;
                }

                id = header.FirstParameterId;
                count = header.Count;
            }

            for (int i = 0; i < count; i++)
            {
                yield return id + i;
            }
        }

        #endregion

        /// <summary>
        /// Gets the collections of <see cref="IDeviceBinding"/>(s) read from <paramref name="deviceBindType"/> inside <paramref name="metaObject"/>.
        /// </summary>
        /// <param name="deviceBindType">The bind type where the search will be made.</param>
        /// <param name="metaObject">The <see cref="IMetaObject"/> instance whose has the <see cref="IParameter"/>(s) to be binded.</param>
        /// <returns>The collection of <see cref="IDeviceBinding"/>(s) read from <paramref name="deviceBindType"/> inside <paramref name="metaObject"/>.</returns>
        private IEnumerable<IDeviceBinding> LoadValuesToDevicesBindings(Type deviceBindType, IMetaObject metaObject)
        {
            // A non-indexed type gets one instance; an indexed type gets one per list header
            // entry. Instances are created by full name from the type's assembly, which needs a
            // public parameterless constructor. Instances whose LoadValues fails are dropped, so
            // yielded indices can skip: with Count 3 and entry 1 failing, only indices 0 and 2
            // come out.
            bool isDeviceIndexed = typeof(IDeviceIndexed).IsAssignableFrom(deviceBindType);
            long parametersCount = 1;

            if (isDeviceIndexed)
            {
                IParametersListHeader listHeader = this.GetParametersListHeader(deviceBindType, metaObject);

                if (listHeader == null && this._everythingOrNothingTypes.Contains(deviceBindType))
                {
                    // block break. exit the method.
                    yield break;
                }

                parametersCount = listHeader.Count;
            }

            for (int i = 0; i < parametersCount; i++)
            {
                IDeviceBinding deviceBinding = deviceBindType.Assembly.CreateInstance(deviceBindType.FullName) as IDeviceBinding;
                // The metaobject and index are set before LoadValues, which uses both to locate
                // parameters.
                deviceBinding.SetDeviceBinding(metaObject);

                if (deviceBinding is IDeviceIndexed)
                {
                    (deviceBinding as IDeviceIndexed).Index = i;
                }

                if (this.LoadValues(deviceBinding))
                {
                    yield return deviceBinding;
                }
            }
        }

        private bool LoadValues(IDeviceBinding deviceBinding)
        {
            // Marks every binding's optional parameter as absent; used when an
            // everything-or-nothing instance is rejected.
            void UpdateOptionalParameters(IEnumerable<PropertyBinding> propertyBindings)
            {
                foreach (var propertyBinding in propertyBindings)
                {
                    UpdateOptionalParameter(false, propertyBinding);
                }
            }

            // Does nothing unless the bind names an exist property. That property, found among
            // public properties only, receives the exists flag. When a default value is set, it is
            // then written into the bound property; on the exists path a provider value read
            // afterwards overwrites it.
            void UpdateOptionalParameter(bool exists, PropertyBinding propertyBinding)
            {
                ParameterBindAbstract pb = propertyBinding.ParameterBind;
                string existPropName = pb?.ExistPropertyName;
                if (existPropName == null)
                {
                    // No exist property came from attribute
                    return;
                }

                deviceBinding.GetType().GetProperty(existPropName).SetValue(deviceBinding, exists);
                if (pb.DefaultValue == null)
                {
                    // No default value came from attribute
                    return;
                }

                propertyBinding.PropertyInfo.SetValue(deviceBinding, pb.DefaultValue);
            }

            // Returns false without reading when the binding or its metaobject is null, when no
            // connector is found or the type has no property bindings, or when the connector is
            // explicit but the metaobject is not the explicit connector object itself.
            if (deviceBinding == null || deviceBinding.MetaObject == null)
            {
                return false;
            }

            Type deviceBindType = deviceBinding.GetType();
            // The editor wrapper is created only for reading and for IValueAccessProviderEx
            // writes; this method never saves it.
            IDeviceEditorWrapper deviceEditor = AP.Deps.DeviceEditorWrapperFactory.Create(deviceBinding.MetaObject);
            IConnector connector = this.GetDeviceConnector(deviceBindType, deviceBinding.MetaObject);
            if (connector == null || !this.propertyBindingRepo.ContainsDeviceBinding(deviceBindType))
            {
                return false;
            }

            if (connector.IsExplicit)
            {
                if (!(deviceBinding.MetaObject.Object is IExplicitConnector))
                {
                    return false;
                }
            }

            IPropertyReload reload = deviceBinding as IPropertyReload;
            // When reload is turned off, IPropertyReload instances are suspended for the copy and
            // resumed before returning true.
            if (!this._isReloadProperties && reload != null)
            {
                reload.SuspendReload();
            }

            // Here, we need to get the DeviceObject interface name of the MetaObject
            // and set the property that has the InterfaceName attribute.
            if (this.interfaceNamesByType.TryGetValue(deviceBindType, out HashSet<string> hashset))
            {
                // The connector's visible interface name is written into every recorded
                // interface-name property through public GetProperty lookups.
                string name = connector.VisibleInterfaceName;
                foreach (string item in hashset)
                {
                    deviceBindType.GetProperty(item).SetValue(deviceBinding, name);
                }
            }

            var propertyBindings = this.GetPropertyBindings(deviceBinding);
            
            // Per binding: a missing parameter is skipped when IgnoreWhenNonExistent, and rejects
            // the whole instance for an everything-or-nothing type; otherwise reading still goes
            // through the provider. A present parameter sets the exist flag and is skipped only
            // when it has sub-elements, the bound sub-element path is not found, and the bind
            // ignores missing items.
            foreach (var propertyBinding in propertyBindings)
            {
                if (propertyBinding.ValueAccessProvider is not null)
                {
                    var parameterRef = propertyBinding.ParameterBind.GetParameterReference(deviceBinding);
                    if (!connector.HostParameterSet.Contains(parameterRef.ParameterId))
                    {
                        if (propertyBinding.ParameterBind.IgnoreWhenNonExistent)
                        {
                            UpdateOptionalParameter(false, propertyBinding);
                            continue;
                        }

                        if (this._everythingOrNothingTypes.Contains(deviceBindType))
                        {
                            UpdateOptionalParameters(propertyBindings);
                            return false;
                        }
                    }
                    else
                    {
                        UpdateOptionalParameter(true, propertyBinding);

                        var param = connector.HostParameterSet.GetParameter(parameterRef.ParameterId);
                        
                        if (!string.IsNullOrEmpty(propertyBinding.ParameterBind.SubElementPath) 
                            && param.HasSubElements 
                            && propertyBinding.ParameterBind.GetDataElement(connector) is null
                            && propertyBinding.ParameterBind.IgnoreWhenNonExistent)
                        {
                            continue;
                        }
                    }

                    // An IValueAccessProviderEx works in the other direction: the property's
                    // current value is pushed into the editor rather than read from it.
                    if (propertyBinding.ValueAccessProvider is IValueAccessProviderEx accessProvider)
                    {
                        object propValue = propertyBinding.PropertyInfo.GetValue(deviceBinding, null);
                        accessProvider.SetObjectValue(deviceEditor, parameterRef, propValue);
                    }
                    else
                    {
                        // The usual direction: the provider reads from the editor and the value is
                        // stored in the property.
                        object providerValue = propertyBinding.ValueAccessProvider.GetValue(deviceEditor, parameterRef);
                        propertyBinding.PropertyInfo.SetValue(deviceBinding, providerValue, null);
                    }
                }
            }

            if (!this._isReloadProperties && reload != null)
            {
                reload.ResumeReload();
            }

            return true;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1305:SpecifyIFormatProvider", Justification = "TODO: Fix and remove this when possible.")]
        private IEnumerable<IDeviceBinding> LoadIoMappingValuesToDeviceBindings(Type deviceBindingType, IMetaObject metaObject, IConnector connector)
        {
            // Scans every parameter of the connector's parameter set with an id from FirstId
            // through FirstId + SearchRange inclusive that has an IO mapping with a non-empty IEC
            // address. For example, FirstId 1000 and SearchRange 16 accept ids 1000 to 1016, and
            // id 1005 gets offset "5". A parent instance is yielded only when LoadValues succeeds,
            // followed by its sub-element instances.
            IOMappingBindAttribute ioMappingBind = this._ioMappingBindAttributes[deviceBindingType];

            foreach (IParameter12 parameter in connector.HostParameterSet)
            {
                if (parameter.Id >= ioMappingBind.FirstId
                    && parameter.Id <= (ioMappingBind.FirstId + ioMappingBind.SearchRange))
                {
                    string indexOffset = (parameter.Id - ioMappingBind.FirstId).ToString();

                    if (parameter.IoMapping != null && !string.IsNullOrEmpty(parameter.IoMapping.IecAddress))
                    {
                        IDeviceBinding deviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
                        deviceBinding.SetDeviceBinding(metaObject);

                        // IO mapping values are loaded before LoadValues, which can then overwrite
                        // properties bound to regular parameters.
                        LoadIOMappingValues(indexOffset, parameter as IDataElement7, deviceBinding);

                        if (this.LoadValues(deviceBinding))
                        {
                            yield return deviceBinding;

                            foreach (IDeviceBinding childDeviceBinding in this.LoadSubelementsIoMappingValuesToDeviceBindings(
                                    deviceBindingType,
                                    metaObject,
                                    parameter.SubElements,
                                    indexOffset))
                            {
                                yield return childDeviceBinding;
                            }
                        }
                    }
                }
            }
        }

        private IEnumerable<IDeviceBinding> LoadSubelementsIoMappingValuesToDeviceBindings(
                                                                    Type deviceBindingType,
                                                                    IMetaObject metaObject,
                                                                    IDataElementCollection subElements,
                                                                    string indexOffset)
        {
            // Every sub-element with an IO mapping gets its own instance, whose offset appends the
            // delimiter and the position j. With a delimiter of "." and parent offset "5",
            // sub-element 2 gets "5.2". BOOL sub-elements are skipped, children included, when the
            // type carries DontLoadBitSubelementMappingAttribute. Sub-element instances are not
            // passed through LoadValues.
            for (int j = 0; j < subElements.Count; j++)
            {
                IDataElement7 subElement = subElements[j] as IDataElement7;
                string subindexOffset = string.Empty;
                
                if (subElement.IoMapping != null)
                {
                    if (deviceBindingType.GetCustomAttributes(typeof(DontLoadBitSubelementMappingAttribute), true).Length != 0
                        && subElement.BaseType.Equals("BOOL", StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }

                    IDeviceBinding deviceBinding = deviceBindingType.Assembly.CreateInstance(deviceBindingType.FullName) as IDeviceBinding;
                    deviceBinding.SetDeviceBinding(metaObject);

                    IIOMappingData ioMappingData = deviceBinding as IIOMappingData;
                    subindexOffset = string.Format(
                                    CultureInfo.InvariantCulture,
                                    "{0}{1}{2}",
                                    indexOffset,
                                    ioMappingData.IndexOffsetDelimiter,
                                    j);

                    LoadIOMappingValues(subindexOffset, subElement, deviceBinding);

                    // Yielded before its own sub-elements, so parents precede children in the
                    // output.
                    yield return deviceBinding;
                }

                foreach (IDeviceBinding childDeviceBinding in this.LoadSubelementsIoMappingValuesToDeviceBindings(
                        deviceBindingType,
                        metaObject,
                        subElements[j].SubElements,
                        subindexOffset))
                {
                    yield return childDeviceBinding;
                }
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private void RestoreIoMappingValuesToDeviceBinding(IDeviceBinding deviceBinding, IConnector connector)
        {
            // Nothing is written unless the binding implements IIOMappingData and a connector is
            // given.
            if (!(deviceBinding is IIOMappingData ioMappingData) 
                || connector == null 
                || !(this._ioMappingBindAttributes[deviceBinding.GetType()] is IOMappingBindAttribute ioMappingBind))
            {
                return;
            }

            // Gets the first number of IndexOffset: Equivalent of MatchCount[0] and indexOffset[MatchPos[0] ... MatchLength[0]]
            // Example: "5.Item.SubItem.1", retrieves 5 (as integer).
            MatchCollection indexOffsetMatchCollection = Regex.Matches(ioMappingData.IndexOffset, @"\d+");
            if (indexOffsetMatchCollection.Count <= 0)
            {
                return;
            }

            // The first digit run selects the parameter at FirstId plus that value; a digit run
            // too large for int makes int.Parse throw an OverflowException.
            int index = int.Parse(indexOffsetMatchCollection[0].Value, CultureInfo.InvariantCulture);

            // The accepted range 0 through SearchRange matches the range scanned when loading.
            if (index >= 0 && index <= ioMappingBind.SearchRange)
            {
                IParameter parameter = connector.HostParameterSet.GetParameter(ioMappingBind.FirstId + index);
                if (parameter != null)
                {
                    IDataElement4 dataElement = null;
                    // The first match only selects the parameter itself; each later match descends
                    // one sub-element level. For "5.2.1" this reaches sub-element 1 of sub-element
                    // 2 of the parameter at FirstId + 5. An index beyond the sub-element count
                    // leaves the walk at the current level.
                    foreach (var match in indexOffsetMatchCollection)
                    {
                        if (dataElement == null)
                        {
                            dataElement = parameter as IDataElement4;
                        }
                        else
                        {
                            int i = int.Parse(match.ToString(), CultureInfo.InvariantCulture);
                            if (dataElement != null)
                            {
                                if (dataElement.SubElements.Count > i)
                                {
                                    dataElement = dataElement.SubElements[i] as IDataElement4;
                                }
                            }
                        }
                    }

                    if (dataElement != null)
                    {
                        // Data is written only when the element's visible name still equals the
                        // Channel the binding was loaded with, compared with string.Equals'
                        // ordinal default.
                        if (dataElement.VisibleName.Equals(ioMappingData.Channel))
                        {
                            StoreIoMappingData(connector, dataElement, ioMappingData);
                        }
                    }
                }
            }
        }
        #endregion

        internal class IoMappingPropertyList : List<PropertyInfo>
        {
        }

        /// <summary>
        /// The list stored per type in deviceVerifiers; GetDeviceVerifiers hands out this stored
        /// instance.
        /// </summary>
        internal class DeviceVerifierAttributeList : List<IDeviceVerifier>
        {
        }

        /// <summary>
        /// Adapts a DeviceBind and a ConnectorBind attribute to the match interfaces:
        /// identifications are checked by the static IsValidDevice, and connectors are found and
        /// validated by the ConnectorBind attribute.
        /// </summary>
        private class DeviceMatchWrapper : IDeviceMatch2, IDeviceMatch
        {
            private DeviceBindAttribute _deviceBind;

            private ConnectorBindAttribute _connectorBind;

            public DeviceMatchWrapper(DeviceBindAttribute deviceBind, ConnectorBindAttribute connectorBind)
            {
                this._deviceBind = deviceBind;
                this._connectorBind = connectorBind;
            }

            public bool IsMatch(IDeviceIdentification deviceIdentification)
            {
                return DeviceAdapter.IsValidDevice(this._deviceBind, deviceIdentification);
            }

            public IConnector FindConnector(IConnectorCollection connectorCollection)
            {
                return this._connectorBind.FindConnector(connectorCollection);
            }

            public bool IsValidConnector(IConnector connector)
            {
                return this._connectorBind.IsValidConnector(connector);
            }
        }
    }
}
