/*
 * Holds the shared state of one verification run over a stub: device bindings in index order, per
 * device type the property bindings in index order, a lazily filled cache of bindings by type, and
 * the set of bindings that produced errors. Verifier contexts address devices and properties by
 * these indices. HasNextDevice and HasNextProperty drive the walk, the latter skipping properties
 * their binding marks as ignored. RegisterError and HasError let later checks see which bindings
 * already failed in the same run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static DeviceBinding.AP;
using CdsObjectsHelper.Objects;
using NetExtensions;
using DeviceBinding.PropertyBindings;
using System.Reflection;
using DeviceBinding.ParameterBinding;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceBinding.Verifiers
{
    internal class DeviceVerifierMasterContext : IDeviceVerifierMasterContext
    {
        /// <summary>
        /// Shared by every context; it has no default property name, so its AddPositionTo returns
        /// messages unchanged.
        /// </summary>
        private static readonly IDeviceMessager DefaultMessager = new DeviceMessager();

        private readonly IList<IDeviceBinding> deviceBindings;
        /// <summary>
        /// Keyed by the runtime type of a device binding; the array index is the property index
        /// used by contexts and HasNextProperty.
        /// </summary>
        private readonly IDictionary<Type, PropertyBinding[]> propertyBindings;
        private readonly IDictionary<Type, IDeviceBinding[]> deviceBindingsByType;
        /// <summary>
        /// One entry per meta object, device type and device index; bindings that agree on all
        /// three share an entry.
        /// </summary>
        private readonly HashSet<(CodeObject.ObjectRef objectRef, Type deviceType, int deviceIndex)> bindingsWithError = new HashSet<(CodeObject.ObjectRef objectRef, Type deviceType, int deviceIndex)>();

        public DeviceVerifierMasterContext(IMetaObjectStub stub, DeviceAdapter deviceAdapter, IEnumerable<IDeviceBinding> deviceBindings)
            : this(stub, deviceAdapter)
        {
            // Checks
            Guard.IsNotNull(deviceBindings, nameof(deviceBindings));

            // Set
            this.deviceBindings = deviceBindings
                .ToList()
                .AsReadOnly();

            // Property bindings are loaded once per distinct runtime type, so several bindings of
            // the same class share one array.
            this.propertyBindings = deviceBindings.Select(x => x.GetType())
                .Distinct()
                .ToDictionary(t => t,
                              t => deviceAdapter.GetAllPropertyBindings(t)
                                                .ToArray());
        }

        /// <summary>
        /// Limits the context to one device and a single property binding, which sits at property
        /// index 0 for that device's type.
        /// </summary>
        public DeviceVerifierMasterContext(IMetaObjectStub stub, DeviceAdapter deviceAdapter, IDeviceBinding deviceBinding, PropertyBinding propertyBinding)
            : this(stub, deviceAdapter, deviceBinding)
        {
            // Checks
            Guard.IsNotNull(propertyBinding, nameof(propertyBinding));

            // Set
            this.propertyBindings.Add(deviceBinding.GetType(), new PropertyBinding[] { propertyBinding });
        }

        public DeviceVerifierMasterContext(IMetaObjectStub stub, IDeviceAdapter deviceAdapter, IDeviceBinding deviceBinding)
            : this(stub, deviceAdapter)
        {
            // Checks
            Guard.IsNotNull(deviceBinding, nameof(deviceBinding));

            // This constructor leaves propertyBindings empty; property access needs an entry for
            // the device's type, which the four-argument constructor adds.
            this.deviceBindings = new IDeviceBinding[] { deviceBinding };
        }

        private DeviceVerifierMasterContext(IMetaObjectStub stub, IDeviceAdapter deviceAdapter)
        {
            // Checks
            Guard.IsNotNull(stub, nameof(stub));
            Guard.IsNotNull(deviceAdapter, nameof(deviceAdapter));

            // Set
            this.DeviceAdapter = deviceAdapter;
            // The finder is created from the stub, so it serves the same object the bindings
            // belong to.
            this.Finder = Deps.FinderFactory.CreateFrom(stub);
            this.MetaObjectStub = stub;
            this.deviceBindings = Array.Empty<IDeviceBinding>();
            this.deviceBindingsByType = new Dictionary<Type, IDeviceBinding[]>();
            this.propertyBindings = new Dictionary<Type, PropertyBinding[]>();
        }

        public IDeviceAdapter DeviceAdapter { get; }

        public IFinder Finder { get; }

        public IMetaObjectStub MetaObjectStub { get; }

        public IDeviceMessager GetMessager(int deviceIndex, int propertyIndex)
        {
            // A negative property index means a device-level context, which gets the shared
            // default messager.
            if (propertyIndex < 0)
                return DefaultMessager;

            return this.GetPropertyBinding(deviceIndex, propertyIndex).Messager;
        }

        public IDeviceBinding GetDeviceBinding(int deviceIndex)
        {
            // Checks
            Guard.IsInRange(deviceIndex, 0, deviceBindings.Count, nameof(deviceIndex));

            return deviceBindings[deviceIndex];
        }

        public PropertyInfo GetPropertyInfo(int deviceIndex, int propertyIndex)
        {
            return this.GetPropertyBinding(deviceIndex, propertyIndex).PropertyInfo;
        }

        public IPropertyDescription GetPropertyDescription(int deviceIndex, int propertyIndex)
        {
            var deviceBinding = this.GetDeviceBinding(deviceIndex);
            var propertyName = this.GetPropertyBinding(deviceBinding, propertyIndex).PropertyName;

            return this.DeviceAdapter.GetPropertyDescription(deviceBinding, propertyName);
        }

        public IList<IDeviceBinding> GetDeviceBindingsOfType(Type deviceBindingType)
        {
            // Includes bindings of derived types, because IsAssignableFrom matches subclasses and
            // implementations; the result is kept per requested type.
            return this.deviceBindingsByType.GetValueOrCreate(deviceBindingType, this.CreateDeviceBindingsOfType);
        }

        public IList<IDeviceBinding> GetAllDeviceBindings()
        {
            return deviceBindings;
        }

        public bool HasError(IDeviceBinding deviceBinding)
        {
            var hash = CreateBindingReference(deviceBinding);

            return bindingsWithError.Contains(hash);
        }

        #region Internal

        /// <summary>
        /// Example: with three bindings, -1 gives 0 and true, while 2 gives 3 and false.
        /// </summary>
        internal bool HasNextDevice(int deviceIndex, out int nextDeviceIndex)
        {
            nextDeviceIndex = deviceIndex + 1;
            if (nextDeviceIndex >= deviceBindings.Count)
            {
                return false; ;
            }
            return true;
        }

        /// <summary>
        /// Finds the first index after propertyIndex whose binding is not ignored for this device,
        /// recursing over ignored ones. Example with three bindings where binding 0 is ignored,
        /// starting at -1: index 0 is ignored, the recursion tests 1, which is not, so the result
        /// is true with index 1. When none remains the result is false.
        /// </summary>
        internal bool HasNextProperty(int deviceIndex, int propertyIndex, out int nextPropertyIndex)
        {
            nextPropertyIndex = -1;
            if (deviceIndex >= deviceBindings.Count)
            {
                return false;
            }
            var deviceBinding = deviceBindings[deviceIndex];
            var type = deviceBinding.GetType();

            nextPropertyIndex = propertyIndex + 1;
            if (nextPropertyIndex >= this.propertyBindings[type].Length)
            {
                return false; ;
            }

            return !this.GetPropertyBinding(deviceBinding, nextPropertyIndex).IsIgnoreProperty(deviceBinding) || this.HasNextProperty(deviceIndex, nextPropertyIndex, out nextPropertyIndex);
        }

        /// <summary>
        /// True only when the property has a parameter binding, no data element is found for the
        /// connector on the device's meta object, and the parameter binding asks to ignore
        /// non-existent elements.
        /// </summary>
        internal bool IgnoreProperty(DeviceVerifierContext context)
        {
            var deviceBinding = context.GetDeviceBinding();
            var propertyBinding = this.GetPropertyBinding(deviceBinding, context.PropertyIndex);
            var parameterBind = propertyBinding.ParameterBind;
            if (parameterBind is null)
                return false;

            var connector = parameterBind.FindConnector(deviceBinding.MetaObject);
            var dataElement = parameterBind.GetDataElement(connector);
            if (dataElement is null)
            {
                if (parameterBind.IgnoreWhenNonExistent)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns false when the binding reference was already registered.
        /// </summary>
        internal bool RegisterError(IDeviceBinding deviceBinding)
        {
            var hash = CreateBindingReference(deviceBinding);

            return this.bindingsWithError.Add(hash);
        }

        #endregion Internal

        #region Private

        private static (CodeObject.ObjectRef objectRef, Type deviceType, int deviceIndex) CreateBindingReference(IDeviceBinding deviceBinding)
        {
            var objectRef = CodeObject.ObjectRef.ToObjectRef(deviceBinding.MetaObject);
            var deviceType = deviceBinding.GetType();
            // Non-indexed bindings all use -1, so two non-indexed bindings of the same type on the
            // same object count as one.
            var deviceIndex = deviceBinding is IDeviceIndexed deviceIndexed ? deviceIndexed.Index : -1;

            return (objectRef, deviceType, deviceIndex);
        }

        private PropertyBinding GetPropertyBinding(int deviceIndex, int propertyIndex)
        {
            var deviceBinding = this.GetDeviceBinding(deviceIndex);
            return this.GetPropertyBinding(deviceBinding, propertyIndex);
        }

        private PropertyBinding GetPropertyBinding(IDeviceBinding deviceBinding, int propertyIndex)
        {
            var type = deviceBinding.GetType();
            var propertyBinding = this.propertyBindings[type][propertyIndex];

            return propertyBinding;
        }

        private IDeviceBinding[] CreateDeviceBindingsOfType(Type deviceBindingType)
        {
            return this.deviceBindings.Where(deviceBinding => deviceBindingType.IsAssignableFrom(deviceBinding.GetType()))
                .ToArray();
        }

        #endregion Private
    }
}
