using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CommunityToolkit.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using Microsoft.Extensions.DependencyInjection;
using NetExtensions;

namespace DependencyInjection
{
    /// <summary>
    /// Implementation of the component <see cref="IServiceManager"/>.
    /// </summary>
    [TypeGuid("{B394F287-1256-4BA2-9390-8CBFFA6049AC}")]
    [SystemInterface("DependencyInjection.IServiceManager")]
    internal class ServiceManager : IServiceManager
    {
        private readonly Lazy<IServiceProvider> lazyServiceProvider;

        public ServiceManager() : this(AP.Deps)
        {
            // Due to event order (all system instances are created before all adapter-instances are created) we need this empty EventHandler for this event. 
            // If this EventHandler is removed, the system does not work.
            // Subscribing to this event will delay the creation of the adapter-instances.
            ComponentManager.Singleton.AllSystemInstancesCreated += (_, _) => { };
        }

        public ServiceManager(IDependencies dependencies)
        {
            Guard.IsNotNull(dependencies, nameof(dependencies));

            this.lazyServiceProvider = new Lazy<IServiceProvider>(() => CreateServiceProvider(dependencies));
        }

        public IServiceProvider ServiceProvider => this.lazyServiceProvider.Value;

        internal static IServiceProvider CreateServiceProvider(IDependencies dependencies)
        {
            var services = new ServiceCollection();
            var builder = new ServiceBuilder(services);

            foreach (IServiceInitializer serviceInitializer in dependencies.TryCreateServiceInitializers())
            {
                serviceInitializer.Initialize(builder);
            }

            HashSet<Type> multipleInstanceServices = builder.GetMultipleServices();
            AddLazyServices(services);

            #if DEBUG
            CheckServices(services, multipleInstanceServices);
            #endif

            var serviceProviderOptions = new ServiceProviderOptions
            {
                ValidateOnBuild = true, ValidateScopes = true
            };
            return services.BuildServiceProvider(serviceProviderOptions);
        }

        internal static void AddLazyServices(IServiceCollection services)
        {
            Dictionary<Type, List<Type>> serviceDictionary = services.GroupBy(
                    d => d.ServiceType,
                    d => d.ImplementationType)
                .ToDictionary(g => g.Key, g => g.ToList());
            var existingReadonlylists = serviceDictionary.Keys
                .Where(IsReadOnlyList)
                .ToHashSet();

            foreach (Type readonlyListType in serviceDictionary.Values
                .SelectMany(types => types)
                .Where(type => type != null)
                .ToHashSet()
                .SelectMany(implType => GetConstructors(implType).Select(ctor => (implType, ctor)))
                .SelectMany(d => d.ctor.GetParameters().Select(paramInfo => paramInfo.ParameterType))
                .Where(IsReadOnlyList)
                .ToHashSet())
            {
                if (existingReadonlylists.Contains(readonlyListType))
                    continue;

                Type serviceType = readonlyListType.GetGenericArguments()[0];
                Type lazyType = typeof(LazyServices<>).MakeGenericType(serviceType);

                int count = serviceDictionary.TryGetValue(serviceType, out List<Type> list)
                    ? list.Count
                    : 0;
                var lazyDescriptor = ServiceDescriptor.Describe(readonlyListType,
                    provider => Activator.CreateInstance(lazyType,
                        new ServiceRepository(provider),
                        count), ServiceLifetime.Transient);
                services.Add(lazyDescriptor);
            }
        }

        internal static bool IsEnumerable(Type type) =>
            type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>);

        internal static bool IsReadOnlyList(Type type) =>
            type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IReadOnlyList<>);

        internal static IEnumerable<System.Reflection.ConstructorInfo> GetConstructors(Type type)
        {
            var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
            return type.GetConstructors(flags).Where(ctr => ctr.GetParameters().Length > 0);
        }

        [Conditional("DEBUG")]
        private static void CheckServices(IServiceCollection services, HashSet<Type> multipleServices)
        {
            bool hasErrors = false;
            var serviceTypes = new HashSet<Type>();
            var implementationTypes = new HashSet<Type>();
            var serviceImplCombinations = new HashSet<(Type, Type)>();

            foreach (ServiceDescriptor serviceDescriptor in services)
            {
                Type serviceType = serviceDescriptor.ServiceType;
                Type? implType = serviceDescriptor.ImplementationType;

                if (!serviceTypes.Add(serviceType) &&
                    !multipleServices.Contains(serviceType))
                {
                    hasErrors = true;
                }

                if (implType is not null)
                {
                    implementationTypes.Add(implType);
                    if (!serviceImplCombinations.Add((serviceType, implType)))
                    {
                        hasErrors = true;
                    }
                }
            }

            foreach (Type implementationType in implementationTypes)
            {
                var typeConstructors = GetConstructors(implementationType).ToArray();
                switch (typeConstructors.Length)
                {
                    case > 1:
                        hasErrors = true;
                        continue;
                    case 0:
                        continue;
                }

                System.Reflection.ConstructorInfo ctr = typeConstructors[0];
                System.Reflection.ParameterInfo[] parameters = ctr.GetParameters();

                foreach (System.Reflection.ParameterInfo param in parameters)
                {
                    if (param.HasDefaultValue)
                    {
                        continue;
                    }

                    Type parameterType = param.ParameterType;

                    if (IsEnumerable(parameterType))
                    {
                        Type elementType = parameterType.GetGenericArguments()[0];
                        if (serviceTypes.Contains(elementType) &&
                            !multipleServices.Contains(elementType))
                        {
                            hasErrors = true;
                        }
                    }
                    else if (parameterType.IsInterface || parameterType.IsClass)
                    {
                        if (multipleServices.Contains(parameterType))
                        {
                            hasErrors = true;
                        }
                        else if (!serviceTypes.Contains(parameterType))
                        {
                            hasErrors = true;
                        }
                    }
                }
            }

            if (hasErrors && Debugger.IsAttached)
            {
                Debugger.Break();
            }
        }

        [Conditional("DEBUG")]
        private void ForceLoadServicesInDebugMode()
        {
            _ = this.ServiceProvider;
        }
    }
}
