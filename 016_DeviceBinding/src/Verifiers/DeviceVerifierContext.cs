/*
 * Read-only view of one device, or one property of a device, during verification. It stores only
 * indexes and a master context and forwards every query to that master with its device index and,
 * for property queries, its property index. Property members throw InvalidOperationException on a
 * device-level context.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;

namespace DeviceBinding.Verifiers
{
    /// <summary>
    /// As a struct, default(DeviceVerifierContext) bypasses both constructors, leaving
    /// masterContext null and PropertyIndex 0, so only constructed values are usable.
    /// </summary>
    [SuppressMessage("Performance", "CA1815:Override equals and operator equals on value types",
        Justification = "This is not necessary in this case.")]
    public readonly struct DeviceVerifierContext
    {
        private readonly IDeviceVerifierMasterContext masterContext;

        /// <summary>
        /// The device constructor runs first, so the master and device index are checked before the
        /// property index.
        /// </summary>
        public DeviceVerifierContext(IDeviceVerifierMasterContext masterContext, int deviceIndex,
            int propertyIndex) : this(masterContext, deviceIndex)
        {
            if (propertyIndex < 0)
            {
                throw new ArgumentException($"{propertyIndex} must be a zero or positive number.");
            }

            PropertyIndex = propertyIndex;
        }

        public DeviceVerifierContext(IDeviceVerifierMasterContext masterContext, int deviceIndex)
        {
            if (deviceIndex < 0)
            {
                throw new ArgumentException($"{deviceIndex} must be a zero or positive number.");
            }

            this.masterContext = masterContext ?? throw new ArgumentNullException(nameof(masterContext));
            DeviceIndex = deviceIndex;
            // -1 marks a device-level context, which CheckPropertyContext refuses.
            PropertyIndex = -1;
        }

        public int DeviceIndex { get; }

        public int PropertyIndex { get; }

        public IDeviceAdapter DeviceAdapter
        {
            get
            {
                return masterContext.DeviceAdapter;
            }
        }

        public IDeviceMessager Messager
        {
            get
            {
                // Fetched anew on each access; a device-level context passes -1 as the property
                // index.
                return masterContext.GetMessager(DeviceIndex, PropertyIndex);
            }
        }

        public IDeviceBinding GetDeviceBinding()
        {
            return masterContext.GetDeviceBinding(DeviceIndex);
        }

        public IEnumerable<TBinding> GetDeviceBindingsOfType<TBinding>() where TBinding : IDeviceBinding
        {
            // OfType drops entries that are not TBinding, lazily.
            return masterContext.GetDeviceBindingsOfType(typeof(TBinding)).OfType<TBinding>();
        }

        public IList<IDeviceBinding> GetDeviceBindingsOfType(Type deviceBindingType)
        {
            return masterContext.GetDeviceBindingsOfType(deviceBindingType);
        }

        public string GetPropertyName()
        {
            return GetPropertyInfo().Name;
        }

        public PropertyInfo GetPropertyInfo()
        {
            return CheckPropertyContext<PropertyInfo>(masterContext.GetPropertyInfo);
        }

        public IPropertyDescription GetPropertyDescription()
        {
            return CheckPropertyContext<IPropertyDescription>(masterContext.GetPropertyDescription);
        }

        private T CheckPropertyContext<T>(Func<int, int, T> getValue)
        {
            // Stops a device-level context from forwarding -1 to the master; GetPropertyName,
            // GetPropertyInfo and GetPropertyDescription all go through here.
            if (PropertyIndex < 0)
            {
                throw new InvalidOperationException("Properties are not supported by a device context.");
            }

            return getValue(DeviceIndex, PropertyIndex);
        }
    }
}
