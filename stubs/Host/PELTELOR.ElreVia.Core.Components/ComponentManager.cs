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
		private readonly Dictionary<Type, object> _initializedInstances = new Dictionary<Type, object>();
		private bool _bCreatingSystemInstances;
		private EventHandler _allSystemInstancesCreated;
		private List<EventHandler> _lateHandlers;

		public ComponentManager()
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
		/// <summary>
		/// The installed profiles; they are saved in the Profiles folder of the root folder from the first time a profile is named.
		/// </summary>
		public ProfileList ProfileList
		{
			get
			{
				if (_profileList.Folder == null)
					_profileList.Folder = System.IO.Path.Combine(InstallRootFolder, "Profiles");
				return _profileList;
			}
		}

		private readonly ProfileList _profileList = new ProfileList();

		public ProfileList InformationalProfileList { get; } = new ProfileList();

		/// <summary>
		/// The folder the program is installed in: the folder of the running program's files.
		/// </summary>
		public string RootFolder { get; set; } = s_rootFolder ?? AppDomain.CurrentDomain.BaseDirectory;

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

		/// <summary>
		/// The component classes of the plug-in assembly in the file; one that is not loaded yet is loaded first (a loaded assembly of the same name stands for it).
		/// </summary>
		public IEnumerable<Type> GetPlugInTypes(string stFile)
		{
			Assembly assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && string.Equals(a.Location, stFile, StringComparison.OrdinalIgnoreCase));
			if (assembly == null && System.IO.File.Exists(stFile))
			{
				AssemblyName name = AssemblyName.GetAssemblyName(stFile);
				assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.FullName == name.FullName) ?? Assembly.LoadFrom(stFile);
				lock (_lock)
					_typesByGuid = null;
			}
			return assembly == null ? Enumerable.Empty<Type>() : ComponentTypes.Where(t => t.Assembly == assembly);
		}

		public Type GetTypeFromGuid(Guid typeGuid)
		{
			Scan();
			Type type;
			return _typesByGuid.TryGetValue(typeGuid, out type) ? type : null;
		}

		/// <summary>
		/// Raised once every system instance has been created (by ComponentManager5.CreateSystemInstances). A system instance created
		/// on use, outside CreateSystemInstances, is told at once by the handlers that it adds while it is created.
		/// </summary>
		public event EventHandler AllSystemInstancesCreated
		{
			add
			{
				lock (_lock)
				{
					_allSystemInstancesCreated += value;
					_lateHandlers?.Add(value);
				}
			}
			remove
			{
				lock (_lock)
					_allSystemInstancesCreated -= value;
			}
		}

		protected void OnAllSystemInstancesCreated()
		{
			_allSystemInstancesCreated?.Invoke(this, EventArgs.Empty);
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
				if (!ProfileList.GetProfiles().Contains(value))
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
			return Create(GetPlugInType(typeGuid, true));
		}

		public T CreateInstance<T>(Guid typeGuid)
		{
			return (T)CreateInstance(typeGuid);
		}

		public object TryCreateInstance(Guid typeGuid)
		{
			Type type = GetTypeFromGuid(typeGuid);
			return type != null ? Create(type) : null;
		}

		public T TryCreateInstance<T>(Guid typeGuid) where T : class
		{
			return TryCreateInstance(typeGuid) as T;
		}

		/// <summary>
		/// Writes the file into the folder: an XML list of the plug-ins in the cache, each with its component classes unless omitted.
		/// </summary>
		public void GeneratePlugInInfoFile(string pluginsDir, string file, bool omitTypeInfoElement)
		{
			var root = new System.Xml.Linq.XElement("PlugIns");
			foreach (Guid plugIn in PlugInCache.GetPlugInsFast())
			{
				foreach (Version version in PlugInCache.GetPlugInVersionsFast(plugIn))
				{
					var element = new System.Xml.Linq.XElement("PlugIn", new System.Xml.Linq.XAttribute("Guid", plugIn.ToString("B")), new System.Xml.Linq.XAttribute("Version", version));
					PlugInName name = new PlugInName(plugIn, version);
					if (!omitTypeInfoElement && name.Equals(PlugInCache.FindPlugIn(plugIn)))
					{
						foreach (TypeInformation type in PlugInCache.GetPlugInInformation(name).TypeInfosFast)
							element.Add(new System.Xml.Linq.XElement("Type", new System.Xml.Linq.XAttribute("Guid", type.TypeGuid.ToString("B")), new System.Xml.Linq.XAttribute("Name", type.TypeName)));
					}
					root.Add(element);
				}
			}
			new System.Xml.Linq.XDocument(root).Save(System.IO.Path.Combine(pluginsDir, file));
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
		/// Returns the one instance of a component class that all shared users get. A system instance created here, outside
		/// CreateSystemInstances, finishes its set-up at once (it is stored first, so that lookups from its set-up find it) and is
		/// then told that all system instances are created.
		/// </summary>
		public object GetShared(Type impl)
		{
			Scan();
			object instance;
			bool bInitialize = false;
			List<EventHandler> handlers = null;
			lock (_lock)
			{
				if (!_sharedInstances.TryGetValue(impl, out instance))
				{
					bool bSystem = _systemTypes.Contains(impl);
					List<EventHandler> outerHandlers = _lateHandlers;
					if (bSystem && !_bCreatingSystemInstances)
						_lateHandlers = handlers = new List<EventHandler>();
					try
					{
						instance = Create(impl);
					}
					finally
					{
						_lateHandlers = outerHandlers;
					}
					_sharedInstances[impl] = instance;
					if (bSystem)
					{
						SystemInstanceCreated?.Invoke(instance, EventArgs.Empty);
						bInitialize = !_bCreatingSystemInstances;
					}
				}
			}
			if (bInitialize)
				Initialize(impl, instance);
			if (handlers != null)
				foreach (EventHandler handler in handlers)
					handler(this, EventArgs.Empty);
			return instance;
		}

		/// <summary>
		/// Lets a system instance that asks for it finish its set-up, once.
		/// </summary>
		private void Initialize(Type type, object instance)
		{
			ISystemInstanceRequiresInitialization initialization = instance as ISystemInstanceRequiresInitialization;
			if (initialization == null)
				return;
			lock (_lock)
			{
				object initialized;
				if (_initializedInstances.TryGetValue(type, out initialized) && initialized == instance)
					return;
				_initializedInstances[type] = instance;
			}
			initialization.OnAllSystemInstancesAvailable();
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

		/// <summary>The culture the UI runs in: the system's, or SpecificStartupCulture.</summary>
		public System.Globalization.CultureInfo EffectiveCulture => SameStartupCultureAsOS ? System.Globalization.CultureInfo.CurrentUICulture : SpecificStartupCulture;

		public bool Is64BitProcess => Environment.Is64BitProcess;

		/// <summary>The host hands out system instances through its instance factory; here that is the manager itself.</summary>
		public ComponentManager InstanceFactory => this;

		private static string s_rootFolder;
		private static string s_additionalRootFolder;
		private static string s_bootStrapFilePath;

		/// <summary>The root folder of the managers created after this call.</summary>
		public static void SetRootFolder(string stRootFolder)
		{
			s_rootFolder = stRootFolder;
		}

		/// <summary>A second root folder that holds the installed plug-ins, profiles and deferred installations instead of RootFolder.</summary>
		public static void SetAdditionalRootFolder(string stAdditionalRootFolder)
		{
			s_additionalRootFolder = stAdditionalRootFolder;
		}

		/// <summary>The file that lists the copy operations to do at the next start of the installer.</summary>
		public static void SetBootStrapFilePath(string stPath)
		{
			s_bootStrapFilePath = stPath;
		}

		public string AdditionalRootFolder => s_additionalRootFolder;

		public string BootStrappedCopyOperationsFile => s_bootStrapFilePath ?? System.IO.Path.Combine(InstallRootFolder, "BootStrap.txt");

		private string InstallRootFolder => s_additionalRootFolder ?? RootFolder;

		/// <summary>The installed plug-ins lie in PlugInsFolder\{guid}\{version}\.</summary>
		public string PlugInsFolder => System.IO.Path.Combine(InstallRootFolder, "PlugIns");

		public string DeferredInstallFolder => System.IO.Path.Combine(InstallRootFolder, "DeferredInstall");

		/// <summary>The plug-in cache file of a root folder.</summary>
		public static string CalculatePlugInCacheFile(string stRootFolder, bool bAdditional)
		{
			return System.IO.Path.Combine(stRootFolder, "PlugInCache.xml");
		}

		public IList<string> AdditionalGacSearchPathesDuringInstall { get; } = new List<string>();

		/// <summary>Lets a plug-in be installed although a referenced assembly resolves only in another version.</summary>
		public bool PermitUnresolvedAssembliesIfPresentInGAC { get; set; }

		/// <summary>Lets a plug-in be installed although referenced assemblies are missing.</summary>
		public bool DisableReferenceChecksDuringInstall { get; set; }

		public void InitializePlugInCache(InitializePlugInCacheCallback callback)
		{
			bool bNeedReboot;
			InitializePlugInCache(callback, null, out bNeedReboot);
		}

		/// <summary>
		/// Enters each loaded assembly of the product and each plug-in installed in PlugInsFolder into the plug-in cache, and reads the profiles from the root folder. The stand-in installs nothing at start, so no reboot is ever needed.
		/// </summary>
		public void InitializePlugInCache(InitializePlugInCacheCallback callback, ILicensingInitializationReporter reporter, out bool bNeedReboot)
		{
			ProfileList.Folder = System.IO.Path.Combine(InstallRootFolder, "Profiles");
			Assembly[] assemblies = PlugInAssemblies().ToArray();
			for (int i = 0; i < assemblies.Length; i++)
			{
				AssemblyName name = assemblies[i].GetName();
				PlugInName plugInName = new PlugInName(assemblies[i].ManifestModule.ModuleVersionId, name.Version);
				PlugInCache.Add(new PlugInInformation(plugInName, name.Name, assemblies[i].Location));
				callback?.Invoke(assemblies[i].Location, i + 1, assemblies.Length);
			}
			if (System.IO.Directory.Exists(PlugInsFolder))
			{
				foreach (string stFile in System.IO.Directory.GetFiles(PlugInsFolder, "*.dll", System.IO.SearchOption.AllDirectories))
				{
					string stVersionFolder = System.IO.Path.GetDirectoryName(stFile);
					Guid guid;
					Version version;
					if (Guid.TryParse(System.IO.Path.GetFileName(System.IO.Path.GetDirectoryName(stVersionFolder)), out guid) && Version.TryParse(System.IO.Path.GetFileName(stVersionFolder), out version))
						PlugInCache.Add(new PlugInInformation(new PlugInName(guid, version), System.IO.Path.GetFileNameWithoutExtension(stFile), stFile));
				}
			}
			reporter?.LicensingInitialized();
			bNeedReboot = false;
		}

		/// <summary>
		/// Creates the system instances one by one, then lets those that ask for it finish their set-up.
		/// </summary>
		public void CreateSystemInstances(CreateSystemInstancesCallback callback)
		{
			Type[] types = SystemTypes.ToArray();
			_bCreatingSystemInstances = true;
			try
			{
				for (int i = 0; i < types.Length; i++)
				{
					TypeGuidAttribute typeGuid = TypeGuidAttribute.FromType(types[i]);
					callback?.Invoke(PlugInCache.FindPlugIn(types[i].Assembly.ManifestModule.ModuleVersionId), typeGuid != null ? typeGuid.Guid : Guid.Empty, i + 1, types.Length);
					GetShared(types[i]);
				}
			}
			finally
			{
				_bCreatingSystemInstances = false;
			}
			foreach (Type type in types)
				Initialize(type, GetShared(type));
			OnAllSystemInstancesCreated();
		}

		/// <summary>
		/// Reports each plug-in of the profile that no cached version satisfies; true when there is none. The stand-in knows no plug-in keys, so none is reported missing or invalid.
		/// </summary>
		public bool CheckProfile(Profile profile, ICheckProfileReporter reporter)
		{
			bool bOk = true;
			foreach (Guid guidPlugIn in profile.GetEntries())
			{
				IEnumerable<Version> versions = PlugInCache.GetPlugInVersionsFast(guidPlugIn);
				VersionConstraint constraint = profile.GetVersionConstraint(guidPlugIn);
				if (reporter.CheckMissingPlugInVersions && (versions == null || constraint == null || constraint.FindVersionFast(versions) == null))
				{
					bOk = false;
					if (!reporter.OnPlugInVersionIsMissing(guidPlugIn))
						break;
				}
			}
			return bOk;
		}

		public Type GetPlugInType(Guid typeGuid, VersionConstraint constraint, bool throwIfMissing)
		{
			return GetPlugInType(typeGuid, throwIfMissing);
		}

		/// <summary>
		/// Copies the plug-in assembly to PlugInsFolder\{guid}\{version}\ and enters it into the cache. Unless DisableReferenceChecksDuringInstall, each referenced assembly must resolve (or, with PermitUnresolvedAssembliesIfPresentInGAC, exist in another version).
		/// </summary>
		public PlugInInformation InstallPlugIn(string stPath)
		{
			PlugInName name = ReadPlugInName(stPath);
			if (!DisableReferenceChecksDuringInstall)
			{
				ICollection<string> redirect;
				foreach (ReferencedAssembly reference in ResolvePluginDependencies(stPath, out redirect))
				{
					if (reference.ResolutionType == ReferencedAssembly.AssemblyResolutionType.FailedAndNotExistsInGac
						|| (reference.ResolutionType == ReferencedAssembly.AssemblyResolutionType.FailedButExistsInGac && !PermitUnresolvedAssembliesIfPresentInGAC))
						throw new InvalidOperationException(reference.FullName + ": " + reference.Explanation);
				}
			}
			string stFolder = System.IO.Path.Combine(PlugInsFolder, name.Guid.ToString(), name.Version.ToString());
			System.IO.Directory.CreateDirectory(stFolder);
			string stDestination = System.IO.Path.Combine(stFolder, System.IO.Path.GetFileName(stPath));
			System.IO.File.Copy(stPath, stDestination, true);
			PlugInInformation information = new PlugInInformation(name, System.IO.Path.GetFileNameWithoutExtension(stPath), stDestination);
			PlugInCache.Add(information);
			return information;
		}

		/// <summary>
		/// Copies the plug-in assembly to DeferredInstallFolder; CompleteDeferredPlugInInstallations installs it.
		/// </summary>
		public PlugInInformation DeferInstallPlugIn(string stPath)
		{
			PlugInName name = ReadPlugInName(stPath);
			System.IO.Directory.CreateDirectory(DeferredInstallFolder);
			string stDestination = System.IO.Path.Combine(DeferredInstallFolder, System.IO.Path.GetFileName(stPath));
			System.IO.File.Copy(stPath, stDestination, true);
			return new PlugInInformation(name, System.IO.Path.GetFileNameWithoutExtension(stPath), stDestination);
		}

		/// <summary>
		/// Installs each deferred plug-in, collecting the failures, then empties DeferredInstallFolder.
		/// </summary>
		public IList<PlugInInformation> CompleteDeferredPlugInInstallations(IList<Exception> exceptions)
		{
			List<PlugInInformation> installed = new List<PlugInInformation>();
			if (!System.IO.Directory.Exists(DeferredInstallFolder))
				return installed;
			foreach (string stFile in System.IO.Directory.GetFiles(DeferredInstallFolder))
			{
				try
				{
					installed.Add(InstallPlugIn(stFile));
				}
				catch (Exception e)
				{
					exceptions.Add(e);
				}
			}
			CleanUpDeferredPlugInInstallation(false);
			return installed;
		}

		/// <summary>
		/// Deletes the deferred installations, and the prepared ones unless bKeepPrepared.
		/// </summary>
		public void CleanUpDeferredPlugInInstallation(bool bKeepPrepared)
		{
			if (!System.IO.Directory.Exists(DeferredInstallFolder))
				return;
			foreach (string stFile in System.IO.Directory.GetFiles(DeferredInstallFolder))
				System.IO.File.Delete(stFile);
			string stPrepare = System.IO.Path.Combine(DeferredInstallFolder, "Prepare");
			if (!bKeepPrepared && System.IO.Directory.Exists(stPrepare))
				System.IO.Directory.Delete(stPrepare, true);
		}

		/// <summary>
		/// Deletes the installed plug-in's folder and takes it out of the cache.
		/// </summary>
		public void UninstallPlugIn(PlugInName plugInName)
		{
			PlugInCache.GetPlugInInformation(plugInName);
			string stFolder = System.IO.Path.Combine(PlugInsFolder, plugInName.Guid.ToString(), plugInName.Version.ToString());
			if (System.IO.Directory.Exists(stFolder))
				System.IO.Directory.Delete(stFolder, true);
			PlugInCache.Remove(plugInName);
		}

		/// <summary>
		/// Copies an interface assembly to the Interfaces folder of the root folder.
		/// </summary>
		public void InstallCompatibilityInterface(string stPath)
		{
			AssemblyName.GetAssemblyName(stPath);
			string stFolder = System.IO.Path.Combine(InstallRootFolder, "Interfaces");
			System.IO.Directory.CreateDirectory(stFolder);
			System.IO.File.Copy(stPath, System.IO.Path.Combine(stFolder, System.IO.Path.GetFileName(stPath)), true);
		}

		/// <summary>
		/// The plug-in's guid (its PlugInGuidAttribute, else its module id) and its assembly version.
		/// </summary>
		private static PlugInName ReadPlugInName(string stPath)
		{
			Assembly assembly = Assembly.LoadFrom(stPath);
			Guid guid = assembly.ManifestModule.ModuleVersionId;
			foreach (CustomAttributeData attribute in assembly.GetCustomAttributesData())
			{
				if (attribute.AttributeType.Name == "PlugInGuidAttribute" && attribute.ConstructorArguments.Count == 1)
					guid = new Guid(attribute.ConstructorArguments[0].Value.ToString());
			}
			return new PlugInName(guid, assembly.GetName().Version);
		}

		/// <summary>
		/// The plug-in assembly and each assembly it references, found in the product (an interface), next to the plug-in, in AdditionalGacSearchPathesDuringInstall or by the runtime (a binary), or only in another version, or not at all.
		/// </summary>
		public ICollection<ReferencedAssembly> ResolvePluginDependencies(string stPath, out ICollection<string> redirect)
		{
			redirect = new List<string>();
			AssemblyName main = AssemblyName.GetAssemblyName(stPath);
			string stFolder = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(stPath));
			List<ReferencedAssembly> references = new List<ReferencedAssembly>();
			ReferencedAssembly plugIn = new ReferencedAssembly(main.FullName, ReferencedAssembly.AssemblyResolutionType.IpmPlugInAssembly, stPath, null);
			foreach (string stRelated in System.IO.Directory.GetFiles(stFolder, System.IO.Path.GetFileNameWithoutExtension(stPath) + ".*"))
			{
				if (!string.Equals(System.IO.Path.GetFullPath(stRelated), System.IO.Path.GetFullPath(stPath), StringComparison.OrdinalIgnoreCase))
					plugIn.RelatedFiles.Add(new RelatedFile(System.IO.Path.GetExtension(stRelated).TrimStart('.'), System.IO.Path.GetFileName(stRelated)));
			}
			references.Add(plugIn);
			string stProductName = typeof(ComponentManager).Assembly.GetName().Name;
			foreach (AssemblyName reference in Assembly.LoadFrom(stPath).GetReferencedAssemblies())
			{
				if (reference.Name == stProductName)
				{
					references.Add(new ReferencedAssembly(reference.FullName, ReferencedAssembly.AssemblyResolutionType.Interface, typeof(ComponentManager).Assembly.Location, null));
					continue;
				}
				string stFound = new[] { stFolder }.Concat(AdditionalGacSearchPathesDuringInstall).Where(f => !string.IsNullOrEmpty(f))
					.Select(f => System.IO.Path.Combine(f, reference.Name + ".dll")).FirstOrDefault(System.IO.File.Exists);
				if (stFound != null)
				{
					references.Add(new ReferencedAssembly(reference.FullName, ReferencedAssembly.AssemblyResolutionType.Binary, stFound, null));
					continue;
				}
				Assembly loaded = TryLoad(reference.FullName);
				if (loaded != null && loaded.GetName().Version == reference.Version)
					references.Add(new ReferencedAssembly(reference.FullName, ReferencedAssembly.AssemblyResolutionType.Binary, loaded.Location, null));
				else if (loaded != null || TryLoad(reference.Name) != null)
					references.Add(new ReferencedAssembly(reference.FullName, ReferencedAssembly.AssemblyResolutionType.FailedButExistsInGac, null, "only another version of the assembly is present"));
				else
					references.Add(new ReferencedAssembly(reference.FullName, ReferencedAssembly.AssemblyResolutionType.FailedAndNotExistsInGac, null, "the assembly is not present"));
			}
			return references;
		}

		private static Assembly TryLoad(string stName)
		{
			try
			{
				return Assembly.Load(stName);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>An assembly that a plug-in brings or references, and where it was found.</summary>
		public class ReferencedAssembly
		{
			[Flags]
			public enum AssemblyResolutionType
			{
				IpmPlugInAssembly = 1,
				Interface = 2,
				Binary = 4,
				FailedButExistsInGac = 8,
				FailedAndNotExistsInGac = 16,
				Failed = FailedAndNotExistsInGac
			}

			public ReferencedAssembly(string stFullName, AssemblyResolutionType resolutionType, string stLocation, string stExplanation)
			{
				FullName = stFullName;
				ResolutionType = resolutionType;
				Location = stLocation;
				Explanation = stExplanation;
			}

			public string FullName { get; }

			public AssemblyResolutionType ResolutionType { get; }

			public string Location { get; }

			public string Explanation { get; }

			public IList<RelatedFile> RelatedFiles { get; } = new List<RelatedFile>();
		}

		/// <summary>A file that comes with a plug-in assembly (its symbols, documentation, ...).</summary>
		public class RelatedFile
		{
			public RelatedFile(string stType, string stRelPath)
			{
				Type = stType;
				RelPath = stRelPath;
			}

			public string Type { get; }

			public string RelPath { get; }
		}
	}
}
