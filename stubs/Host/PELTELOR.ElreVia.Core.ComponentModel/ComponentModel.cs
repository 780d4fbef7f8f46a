// Stands in for the host framework's component model: it fills the [Inject...] properties of an object with providers over the component manager.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class ComponentModel
	{
		private static readonly ComponentModel s_singleton = new ComponentModel();

		public static ComponentModel Singleton
		{
			get { return s_singleton; }
		}

		/// <summary>
		/// The context that resolves plug-in dependencies against the profile.
		/// </summary>
		public IDependencyResolveContext CreateDependencyResolveContext(Profile profile)
		{
			return new HostPlugInDependency(Guid.Empty, null, profile);
		}

		public IEnumerable<IDependency> GetDependencies(Guid guidPlugIn, Version version)
		{
			return HostPlugInDependency.Of(guidPlugIn, version);
		}

		public void InjectDependencies(object obj, Type type)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (PropertyInfo property in t.GetProperties(flags | BindingFlags.DeclaredOnly))
				{
					InjectionAttribute attr = (InjectionAttribute)Attribute.GetCustomAttribute(property, typeof(InjectionAttribute), true);
					if (attr is InjectSingleTypeInformationAttribute)
						property.SetValue(obj, TypeInformation(t, property.Name), null);
					else if (attr != null)
						property.SetValue(obj, CreateProvider(attr, property.PropertyType, property.Name), null);
				}
				foreach (FieldInfo field in t.GetFields(flags | BindingFlags.DeclaredOnly))
				{
					InjectionAttribute attr = (InjectionAttribute)Attribute.GetCustomAttribute(field, typeof(InjectionAttribute), true);
					if (attr != null)
						field.SetValue(obj, CreateProvider(attr, field.FieldType, field.Name));
				}
			}
			IDependencyInjectable injectable = obj as IDependencyInjectable;
			if (injectable != null)
				injectable.InjectionComplete();
		}

		private static object CreateProvider(InjectionAttribute attr, Type providerType, string name)
		{
			if (attr is InjectFrameFormAttribute)
				return new FrameFormProxy();
			if (!providerType.IsGenericType)
			{
				// A plain service type (e.g. the active profile) is handed over directly.
				return new Provider<object>(attr, providerType, name).Resolve(providerType);
			}
			Type serviceType = providerType.GetGenericArguments()[0];
			return Activator.CreateInstance(typeof(Provider<>).MakeGenericType(serviceType), attr, serviceType, name);
		}

		/// <summary>
		/// A type-information slot ("XTypeInfo") tells the type that the provider slot beside it ("XProvider") creates; its type is
		/// null when no component implements that service.
		/// </summary>
		private static ISpecificTypeInformation TypeInformation(Type owner, string name)
		{
			string stem = name.EndsWith("TypeInfo") ? name.Substring(0, name.Length - "TypeInfo".Length) : name;
			PropertyInfo provider = owner.GetProperty(stem + "Provider", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Type serviceType = provider != null && provider.PropertyType.IsGenericType ? provider.PropertyType.GetGenericArguments()[0] : null;
			return new SpecificTypeInformation { Type = serviceType == null ? null : ComponentManager.Singleton.FindImplementations(serviceType).FirstOrDefault() };
		}

		private class SpecificTypeInformation : ISpecificTypeInformation
		{
			public Type Type { get; set; }
		}

		private class FrameFormProxy : IWinFormWrapperProxy
		{
			public IWinFormWrapper FrameForm
			{
				get
				{
					IFrame frame = ComponentManager.Singleton.TryGetSystemInstance<IEngine>()?.Frame;
					if (frame is IWinFormWrapper)
						return (IWinFormWrapper)frame;
					return frame != null && frame.Form != null ? new DefaultWinFormWrapper(frame.Form) : null;
				}
			}
		}

		private class Provider<T> : ISharedSingleInstanceProvider<T>, ISingleInstanceProvider<T>, IMultipleInstancesProvider<T>,
			ISharedMultipleInstancesProvider<T>, IAnyInstanceProvider<T>
		{
			private readonly InjectionAttribute _attr;
			private readonly Type _serviceType;
			private readonly string _name;
			private T _value;
			private IEnumerable<T> _values;

			public Provider(InjectionAttribute attr, Type serviceType, string name)
			{
				_attr = attr;
				_serviceType = serviceType;
				_name = name;
			}

			public T Value
			{
				get
				{
					if (_value == null)
						_value = (T)Resolve(_serviceType);
					return _value;
				}
			}

			IEnumerable<T> ISharedMultipleInstancesProvider<T>.Value
			{
				get { return _values ?? (_values = Create().ToList()); }
			}

			public Guid TypeGuid
			{
				get
				{
					Type impl = Chosen();
					return impl != null && TypeGuidAttribute.FromType(impl) != null ? TypeGuidAttribute.FromType(impl).Guid : Guid.Empty;
				}
			}

			public IEnumerable<Guid> TypeGuids
			{
				get { return Implementations().Where(impl => TypeGuidAttribute.FromType(impl) != null).Select(impl => TypeGuidAttribute.FromType(impl).Guid).ToList(); }
			}

			T ISingleInstanceProvider<T>.Create()
			{
				return (T)Resolve(_serviceType);
			}

			public IEnumerable<T> Create()
			{
				return Implementations().Select(impl => (T)Make(impl)).ToList();
			}

			public T CreateFirst()
			{
				Type impl = Implementations().FirstOrDefault();
				return impl != null ? (T)Make(impl) : default(T);
			}

			public T Create(Guid typeGuid)
			{
				return (T)ComponentManager.Singleton.CreateInstance(typeGuid);
			}

			public T TryCreate(Guid typeGuid)
			{
				return ComponentManager.Singleton.TryCreateInstance(typeGuid) is T instance ? instance : default(T);
			}

			public object Resolve(Type serviceType)
			{
				InjectSpecificInstanceAttribute specific = _attr as InjectSpecificInstanceAttribute;
				Type impl = specific != null
					? ComponentManager.Singleton.GetTypeFromGuid(specific.TypeGuid)
					: Chosen(ComponentManager.Singleton.FindImplementations(serviceType).ToList());
				if (impl == null)
				{
					if (_attr.Optional)
						return null;
					throw new InvalidOperationException("No component can be injected into " + _name + " (" + serviceType.FullName + ")");
				}
				return Make(impl);
			}

			private Type Chosen()
			{
				return Chosen(Implementations().ToList());
			}

			/// <summary>
			/// Of several implementations the slot gets the one its name names (the class whose name ends with the slot's name
			/// less "Provider", the shortest such): slots of a shared interface are told apart only by their names. An optional
			/// slot that names none of several stays empty; a required one gets the first.
			/// </summary>
			private Type Chosen(List<Type> impls)
			{
				if (impls.Count < 2)
					return impls.FirstOrDefault();
				string stSlot = _name.EndsWith("Provider") ? _name.Substring(0, _name.Length - "Provider".Length) : _name;
				Type named = impls.Where(impl => stSlot.Length > 0 && impl.Name.EndsWith(stSlot, StringComparison.OrdinalIgnoreCase)).OrderBy(impl => impl.Name.Length).FirstOrDefault();
				return named ?? (_attr.Optional ? null : impls[0]);
			}

			private IEnumerable<Type> Implementations()
			{
				return ComponentManager.Singleton.FindImplementations(_serviceType);
			}

			private object Make(Type impl)
			{
				return _attr.Shared ? ComponentManager.Singleton.GetShared(impl) : ComponentManager.Singleton.Instantiate(impl);
			}
		}
	}
}
