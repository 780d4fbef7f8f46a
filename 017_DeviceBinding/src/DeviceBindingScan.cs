namespace DeviceBinding
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// A scan class that allow explore assemblies in search of <see cref="IDeviceBinding"/> instances.
    /// </summary>
    public static class DeviceBindingScan
    {
        /// <summary>
        /// Keyed by assembly full name, so an assembly is scanned at most once even if reported
        /// twice; this dictionary itself is not locked.
        /// </summary>
        private static Dictionary<string, List<Type>> _deviceBindingTypes = new Dictionary<string, List<Type>>();

        /// <summary>
        /// Filled by the AssemblyLoad handler, which can run on any thread, hence every access
        /// takes a lock on this list.
        /// </summary>
        private static List<Assembly> _assembliesToScan = new List<Assembly>();

        private static bool _allAssembliesScanned;

        [SuppressMessage(
            "Microsoft.Performance",
            "CA1810:InitializeReferenceTypeStaticFieldsInline",
            Justification = "This class isn't so used, it can support this no-optimized method.")]
        static DeviceBindingScan()
        {
            // Subscribed once per AppDomain so assemblies loaded later are queued for the next
            // GetTypesFromAllAssemblies call.
            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
        }

        /// <summary>
        /// Gets all the types of a single assembly.
        /// </summary>
        /// <param name="assembly">The only assembly to scan.</param>
        /// <returns>The <see cref="IEnumerable{Type}"/> instances in the <paramref name="assembly"/>.</returns>
        public static IEnumerable<Type> GetTypesFromAssembly(Assembly assembly)
        {
            return ScanAssembly(assembly);
        }

        /// <summary>
        /// Gets all the plug-in implementations in <see cref="AppDomain.CurrentDomain"/>.
        /// </summary>
        /// <returns>A <see cref="IEnumerable{Type}"/> instances with all the plug-in implementations.</returns>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1024:UsePropertiesWhereAppropriate",
            Justification = "It's better to be a method that a property.")]
        public static IEnumerable<Type> GetTypesFromAllAssemblies()
        {
            // Until a full scan has happened, every loaded assembly is scanned and the pending
            // queue is dropped as redundant.
            if (!_allAssembliesScanned)
            {
                // Is not necessary scanned by OnAssemblyLoad.
                lock (_assembliesToScan)
                {
                    // Queued assemblies are already in GetAssemblies, so clearing avoids scanning
                    // them twice.
                    _assembliesToScan.Clear();
                }

                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    ScanAssembly(assembly);
                }

                _allAssembliesScanned = true;
            }
            else
            {
                // Copied under the lock and scanned outside it, so loading triggered during
                // scanning does not block on or modify the list being iterated.
                var assembliesToScan = new List<Assembly>();

                lock (_assembliesToScan)
                {
                    assembliesToScan.AddRange(_assembliesToScan);
                    _assembliesToScan.Clear();
                }

                foreach (Assembly assembly in assembliesToScan)
                {
                    ScanAssembly(assembly);
                }
            }

            // Iterated lazily; because this is an iterator, none of the scanning above runs until
            // the result is enumerated.
            foreach (var valuePair in _deviceBindingTypes)
            {
                foreach (var type in valuePair.Value)
                {
                    yield return type;
                }
            }
        }

        private static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            lock (_assembliesToScan)
            {
                _assembliesToScan.Add(args.LoadedAssembly);
            }
        }

        private static List<Type> ScanAssembly(Assembly assembly)
        {
            string assemblyFullName = assembly.FullName;

            // Types whose dependencies cannot be loaded are skipped; the assembly's other types
            // are still scanned.
            if (!_deviceBindingTypes.ContainsKey(assemblyFullName))
            {
                // We'll use this a lot, do this once here.
                var idbType = typeof(IDeviceBinding);
                var dbAttrType = typeof(DeviceBindAttribute);
                var dmAttrType = typeof(DeviceMatchAttribute);

                var plugInTypes = new List<Type>();
                _deviceBindingTypes.Add(assemblyFullName, plugInTypes);

                foreach (Type type in GetLoadableTypes(assembly))
                {
                    // A type must be a concrete IDeviceBinding and carry DeviceBind or
                    // DeviceMatch, inherited ones included; either attribute alone is enough.
                    if (type.IsClass &&
                        !type.IsAbstract &&
                        idbType.IsAssignableFrom(type) &&
                        (type.GetCustomAttributes(dbAttrType, true).Any() ||
                         type.GetCustomAttributes(dmAttrType, true).Any()))
                    {
                        plugInTypes.Add(type);
                    }
                }
            }

            return _deviceBindingTypes[assemblyFullName];
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
