/*
 * Validates a list of device binding types and exposes it read-only, together with the subset that
 * lacks NoVerifyAttribute. The parameterless constructor gets its list from
 * AP.Deps.TryGetDeviceBindingTypes. Construction throws on the first type that is not a concrete
 * class implementing IDeviceBinding, so a constructed repository holds only such types in both
 * lists.
 */
namespace DeviceBinding
{
    using CommunityToolkit.Diagnostics;
    using DeviceBinding.Verifiers;
    using PELTELOR.ElreVia.Core.Components;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// The default implementation of <see cref="IDeviceBindingRepository"/>.
    /// </summary>
    [TypeGuidAttribute("{CC75E5AA-C562-4F7A-A16E-A6E91D3D2A71}")]
    internal class DeviceBindingRepository : IDeviceBindingRepository
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBindingRepository"/> class.
        /// </summary>
        public DeviceBindingRepository()
            : this(AP.Deps.TryGetDeviceBindingTypes().ToList())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceBindingRepository"/> class.
        /// </summary>
        /// <param name="types">The types.</param>
        public DeviceBindingRepository(IList<Type> types)
        {
            Guard.IsNotNull(types, nameof(types));
            // Validation runs before anything is assigned, so one bad type fails the whole
            // construction and no partial repository exists.
            CheckTypes(types);

            List<Type> verifiableDeviceBindingTypes =
                types
                .Where(IsVerifiable)
                .ToList();

            // ReadOnlyCollection wraps the given list without copying it, so later changes to the
            // caller's list show through DeviceBindingTypes; the verifiable list is a separate
            // copy.
            this.DeviceBindingTypes = new ReadOnlyCollection<Type>(types);
            this.VerifiableDeviceBindingTypes = new ReadOnlyCollection<Type>(verifiableDeviceBindingTypes);
        }

        /// <summary>
        /// Gets the device binding types.
        /// </summary>
        public IList<Type> DeviceBindingTypes { get; }

        /// <summary>
        /// Keeps the order of DeviceBindingTypes: for [A, B marked NoVerify, C] it holds [A, C].
        /// </summary>
        public IList<Type> VerifiableDeviceBindingTypes { get; }

        internal static bool IsVerifiable(Type type)
        {
            // This overload searches inherited attributes too, so a NoVerifyAttribute on a base
            // class also excludes the type.
            return type.GetCustomAttribute<NoVerifyAttribute>() is null;
        }

        internal static void CheckTypes(IEnumerable<Type> types)
        {
            foreach (var type in types)
            {
                // The checks run in order: an interface fails here, an abstract class implementing
                // IDeviceBinding fails the next one, and a concrete class not implementing it
                // fails the last.
                if (!type.IsClass)
                {
                    throw new InvalidOperationException($"Type '{type.FullName}' is not a class.");
                }

                if (type.IsAbstract)
                {
                    throw new InvalidOperationException($"Type '{type.FullName}' is abstract.");
                }

                if (!typeof(IDeviceBinding).IsAssignableFrom(type))
                {
                    throw new InvalidOperationException(
                        $"Type '{type.FullName}' is not assignable to '{nameof(IDeviceBinding)}'.");
                }
            }
        }
    }
}
