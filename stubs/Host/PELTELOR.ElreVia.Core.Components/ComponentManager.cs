// Stands in for the host framework's component manager: it finds the admitted parts' classes by their [TypeGuid] and [SystemInterface] attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.Core.Components
{
	public class ComponentManager
	{
		private static readonly object s_singletonLock = new object();
		private static ComponentManager s_singleton;

		private readonly object _lock = new object();
		private Dictionary<Guid, Type> _typesByGuid;
		private List<Type> _systemTypes;
		private readonly Dictionary<Type, object> _sharedInstances = new Dictionary<Type, object>();

		protected ComponentManager()
		{
			s_singleton = this;
		}

		public static ComponentManager Singleton
		{
			get
			{
				lock (s_singletonLock)
				{
					return s_singleton ?? new ComponentManager();
				}
			}
		}

		public PlugInCache PlugInCache { get; } = new PlugInCache();

		/// <summary>
		/// The installed profiles, and the profiles known for information only (none until they are added).
		/// </summary>
		public ProfileList ProfileList { get; } = new ProfileList();

		public ProfileList InformationalProfileList { get; } = new ProfileList();

		/// <summary>
		/// The folder the program is installed in: the folder of the running program's files.
		/// </summary>
		public string RootFolder { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// The folder of the libraries that the host's plug-ins share.
		/// </summary>
		public string CommonFolder { get; set; } = AppDomain.CurrentDomain.BaseDirectory;

		/// <summary>
		/// The classes of every loaded assembly that is, or builds on, the product assembly and carries a [TypeGuid].
		/// </summary>
		public IEnumerable<Type> ComponentTypes
		{
			get
			{
				Scan();
				return _typesByGuid.Values;
			}
		}

		public Type GetTypeFromGuid(Guid typeGuid)
		{
			Scan();
			Type type;
			return _typesByGuid.TryGetValue(typeGuid, out type) ? type : null;
		}

		/// <summary>
		/// Raised once every system instance has been created (by ComponentManager5.CreateSystemInstances).
		/// </summary>
		public event EventHandler AllSystemInstancesCreated;

		protected void OnAllSystemInstancesCreated()
		{
			AllSystemInstancesCreated?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raised with each system instance that the manager creates.
		/// </summary>
		public event EventHandler SystemInstanceCreated;

		/// <summary>
		/// The active profile; naming one that is not installed installs the program's own profile under that name, holding every plug-in of the cache.
		/// </summary>
		public string ActiveProfileName
		{
			get { return _activeProfileName; }
			set
			{
				if (string.IsNullOrWhiteSpace(value))
					throw new ArgumentException("No profile is named " + value, "value");
				if (!ProfileList.Profiles.ContainsKey(value))
				{
					Profile profile = new Profile();
					foreach (Guid plugIn in PlugInCache.GetPlugInsFast())
						profile.SetVersionConstraint(plugIn, new ExactVersionConstraint(PlugInCache.GetPlugInVersionsFast(plugIn).FirstOrDefault()));
					ProfileList.Profiles[value] = profile;
				}
				ActiveProfile = ProfileList.GetProfile(value);
				_activeProfileName = value;
			}
		}

		private string _activeProfileName;

		public Profile ActiveProfile { get; private set; }

		/// <summary>
		/// The host reports an exception that nothing caught; the stand-in writes it to standard error.
		/// </summary>
		public void NotifyUnhandledException(UnhandledExceptionEventArgs e)
		{
			Console.Error.WriteLine(e.ExceptionObject);
		}

		/// <summary>
		/// Whether a system instance that implements T has been created already.
		/// </summary>
		public bool IsSystemInstanceAvailable<T>() where T : class
		{
			Scan();
			lock (_lock)
				return _systemTypes.Any(t => typeof(T).IsAssignableFrom(t) && _sharedInstances.ContainsKey(t));
		}

		/// <summary>
		/// Whether a system instance that implements the interface of this full name has been created already.
		/// </summary>
		public bool IsSystemInstanceAvailable(string stInterfaceName)
		{
			Scan();
			lock (_lock)
				return _systemTypes.Any(t => _sharedInstances.ContainsKey(t) && t.GetInterfaces().Any(i => i.FullName == stInterfaceName));
		}

		protected System.Collections.Generic.IList<Type> SystemTypes
		{
			get
			{
				Scan();
				return _systemTypes;
			}
		}

		/// <summary>
		/// The component class with the type guid, or null (or an exception when throwIfMissing) when none has it.
		/// </summary>
		public Type GetPlugInType(Guid typeGuid, bool throwIfMissing)
		{
			Type type = GetTypeFromGuid(typeGuid);
			if (type == null && throwIfMissing)
				throw new ArgumentException("No component has the type guid " + typeGuid.ToString("B"));
			return type;
		}

		public object CreateInstance(Guid typeGuid)
		{
			Type type = GetTypeFromGuid(typeGuid);
			if (type == null)
				throw new ArgumentException("No component has the type guid " + typeGuid.ToString("B"));
			return Create(type);
		}

		public T CreateInstance<T>(Guid typeGuid) where T : class
		{
			return (T)CreateInstance(typeGuid);
		}

		public object TryCreateInstance(Guid typeGuid)
		{
			Type type = GetTypeFromGuid(typeGuid);
			return type != null ? Create(type) : null;
		}

		public T GetSystemInstance<T>() where T : class
		{
			T instance = TryGetSystemInstance<T>();
			if (instance == null)
				throw new InvalidOperationException("No system instance implements " + typeof(T).FullName);
			return instance;
		}

		public T TryGetSystemInstance<T>() where T : class
		{
			return (T)TryGetSystemInstance(typeof(T));
		}

		public object TryGetSystemInstance(Type type)
		{
			Scan();
			Type impl = _systemTypes.FirstOrDefault(t => type.IsAssignableFrom(t));
			return impl != null ? GetShared(impl) : null;
		}

		/// <summary>
		/// The component classes that can be assigned to the given type, system instances first.
		/// </summary>
		public IEnumerable<Type> FindImplementations(Type type)
		{
			Scan();
			return _systemTypes.Where(t => type.IsAssignableFrom(t))
				.Concat(_typesByGuid.Values.Where(t => type.IsAssignableFrom(t) && !_systemTypes.Contains(t)).OrderBy(t => t.FullName));
		}

		/// <summary>
		/// Returns the one instance of a component class that all shared users get.
		/// </summary>
		public object GetShared(Type impl)
		{
			lock (_lock)
			{
				object instance;
				if (!_sharedInstances.TryGetValue(impl, out instance))
				{
					instance = Create(impl);
					_sharedInstances[impl] = instance;
					if (_systemTypes != null && _systemTypes.Contains(impl))
						SystemInstanceCreated?.Invoke(instance, EventArgs.Empty);
				}
				return instance;
			}
		}

		/// <summary>
		/// Creates a new, not shared instance of a component class.
		/// </summary>
		public object Instantiate(Type type)
		{
			return Create(type);
		}

		protected virtual object Create(Type type)
		{
			object instance = Activator.CreateInstance(type, true);
			IDependencyInjectable injectable = instance as IDependencyInjectable;
			if (injectable != null)
				ComponentModel.ComponentModel.Singleton.InjectDependencies(instance, type);
			return instance;
		}

		/// <summary>
		/// The loaded assemblies that are, or build on, the product assembly.
		/// </summary>
		protected static IEnumerable<Assembly> PlugInAssemblies()
		{
			Assembly product = typeof(ComponentManager).Assembly;
			string productName = product.GetName().Name;
			return AppDomain.CurrentDomain.GetAssemblies().Where(assembly => assembly == product || assembly.GetReferencedAssemblies().Any(a => a.Name == productName));
		}

		private void Scan()
		{
			lock (_lock)
			{
				if (_typesByGuid != null)
					return;
				var typesByGuid = new Dictionary<Guid, Type>();
				var systemTypes = new List<Type>();
				foreach (Assembly assembly in PlugInAssemblies())
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException ex)
					{
						types = ex.Types.Where(t => t != null).ToArray();
					}
					foreach (Type type in types)
					{
						if (type.IsAbstract || type.IsInterface || type.ContainsGenericParameters)
							continue;
						TypeGuidAttribute guid = (TypeGuidAttribute)Attribute.GetCustomAttribute(type, typeof(TypeGuidAttribute), false);
						if (guid != null && !typesByGuid.ContainsKey(guid.Guid))
							typesByGuid.Add(guid.Guid, type);
						if (Attribute.IsDefined(type, typeof(SystemInterfaceAttribute), false))
							systemTypes.Add(type);
					}
				}
				systemTypes.Sort((a, b) => string.CompareOrdinal(a.FullName, b.FullName));
				_systemTypes = systemTypes;
				_typesByGuid = typesByGuid;
			}
		}

		/// <summary>True: the UI follows the culture of the system; false: SpecificStartupCulture is used.</summary>
		public bool SameStartupCultureAsOS { get; set; } = true;

		public System.Globalization.CultureInfo SpecificStartupCulture { get; set; } = System.Globalization.CultureInfo.InvariantCulture;

		/// <summary>The host hands out system instances through its instance factory; here that is the manager itself.</summary>
		public ComponentManager InstanceFactory => this;
	}
}
