namespace DeviceBinding
{
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Core.Objects;
    using System;
    using System.Collections.Generic;
    using CodeBase.Extensions;
    using NetExtensions;

    /// <summary>
    /// Contains and manages <see cref="IDeviceMatch"/> representations of a device tree.
    /// </summary>
    internal class DeviceMatchesRepository
    {
        /// <summary>
        /// At most one collection per binding type; adding the same type twice throws.
        /// </summary>
        private readonly Dictionary<Type, DeviceMatchCollection> deviceMatchesByType;
        private readonly IDeviceMatch2 emptyDeviceMatch;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceMatchesRepository"/> class.
        /// </summary>
        public DeviceMatchesRepository()
        {
            this.deviceMatchesByType = new Dictionary<Type, DeviceMatchCollection>();
            // Shared empty collection, returned for unknown types so callers need no null check.
            this.emptyDeviceMatch = new DeviceMatchCollection();
        }

        /// <summary>
        /// Gets the <see cref="IDeviceMatch2"/> with the
        /// specified device binding.
        /// </summary>
        /// <value>
        /// The <see cref="IDeviceMatch2"/>.
        /// </value>
        /// <param name="deviceBindingType">The device binding type.</param>
        /// <returns>The <see cref="IDeviceMatch2"/>.</returns>
        public IDeviceMatch2 this[Type deviceBindingType]
        {
            get
            {
                // Unknown types get the empty match instead of throwing.
                if (this.deviceMatchesByType.TryGetValue(deviceBindingType, out var deviceMatchCollection))
                {
                    return deviceMatchCollection;
                }

                return this.emptyDeviceMatch;
            }
        }

        /// <summary>
        /// Adds the provided <paramref name="deviceMatches"/> to the specified <paramref name="deviceBindingType"/>.
        /// </summary>
        /// <param name="deviceBindingType">Type of the device binding.</param>
        /// <param name="deviceMatches">The device matches.</param>
        public void AddDeviceMatches(Type deviceBindingType, params IDeviceMatch[] deviceMatches)
        {
            this.AddDeviceMatches(deviceBindingType, (IEnumerable<IDeviceMatch>)deviceMatches);
        }

        /// <summary>
        /// Adds the provided <paramref name="deviceMatches"/> to the specified <paramref name="deviceBindingType"/>.
        /// </summary>
        /// <param name="deviceBindingType">Type of the device binding.</param>
        /// <param name="deviceMatches">The device matches.</param>
        public void AddDeviceMatches(Type deviceBindingType, IEnumerable<IDeviceMatch> deviceMatches)
        {
            Contracts.RequireArgNotNull(deviceBindingType, nameof(deviceBindingType));
            Contracts.RequireArgNotNull(deviceMatches, nameof(deviceMatches));

            DeviceMatchCollection deviceMatchCollection = new DeviceMatchCollection(deviceMatches);
            // Dictionary.Add throws ArgumentException if the binding type is already registered.
            this.deviceMatchesByType.Add(deviceBindingType, deviceMatchCollection);
        }

        /// <summary>
        /// Finds a connector within values of the specified <paramref name="deviceBindingType"/>'s <see cref="IDeviceMatch2"/>
        /// that matches with the <see cref="IMetaObject"/>.
        /// </summary>
        /// <param name="deviceBindingType">Type of the device binding.</param>
        /// <param name="metaObject">The meta object.</param>
        /// <returns>The connector that matches with the <paramref name="metaObject"/>.</returns>
        public IConnector FindConnector(Type deviceBindingType, IMetaObject metaObject)
        {
            Contracts.RequireArgNotNull(deviceBindingType, nameof(deviceBindingType));
            Contracts.RequireArgNotNull(deviceBindingType, nameof(metaObject));

            // Unlike the indexer, an unknown type yields null here.
            if (!this.deviceMatchesByType.TryGetValue(deviceBindingType, out DeviceMatchCollection deviceMatchCollection))
            {
                return null;
            }

            // The meta object is passed where a connector collection is expected.
            return deviceMatchCollection.FindConnector(metaObject);
        }

        /// <summary>
        /// Gets the collections.
        /// </summary>
        public IEnumerable<(Type deviceBindingType, DeviceMatchCollection deviceMatches)> GetCollections()
        {
            // The pairs come in dictionary enumeration order, which is not guaranteed to be
            // insertion order.
            foreach (KeyValuePair<Type, DeviceMatchCollection> kvps in this.deviceMatchesByType)
            {
                yield return (kvps.Key, kvps.Value);
            }
        }
    }
}
