// Stands in for the host framework's ComponentManager5: the program's start builds it; its plug-in cache holds the loaded assemblies of the product, and it creates every [SystemInterface] class as a system instance.
using System;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.Components
{
	public class ComponentManager5 : ComponentManager
	{
		public ComponentManager5()
		{
		}

		/// <summary>
		/// Enters each assembly of the product into the plug-in cache. The stand-in installs nothing, so no reboot is ever needed.
		/// </summary>
		public void InitializePlugInCache(InitializePlugInCacheCallback callback, ILicensingInitializationReporter reporter, out bool bNeedReboot)
		{
			Assembly[] assemblies = PlugInAssemblies().ToArray();
			for (int i = 0; i < assemblies.Length; i++)
			{
				AssemblyName name = assemblies[i].GetName();
				PlugInName plugInName = new PlugInName(assemblies[i].ManifestModule.ModuleVersionId, name.Version);
				PlugInCache.Add(new PlugInInformation(plugInName, name.Name, assemblies[i].Location));
				callback?.Invoke(assemblies[i].Location, i + 1, assemblies.Length);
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
			for (int i = 0; i < types.Length; i++)
			{
				TypeGuidAttribute typeGuid = TypeGuidAttribute.FromType(types[i]);
				callback?.Invoke(PlugInCache.FindPlugIn(types[i].Assembly.ManifestModule.ModuleVersionId), typeGuid != null ? typeGuid.Guid : Guid.Empty, i + 1, types.Length);
				GetShared(types[i]);
			}
			foreach (Type type in types)
			{
				ISystemInstanceRequiresInitialization instance = GetShared(type) as ISystemInstanceRequiresInitialization;
				if (instance != null)
					instance.OnAllSystemInstancesAvailable();
			}
			OnAllSystemInstancesCreated();
		}
	}
}
