// Stands in for the host framework's plug-in cache: it holds the installed plug-ins entered into it (by ComponentManager5.InitializePlugInCache) and the versions set on it.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
	public class PlugInCache
	{
		public IDictionary<Guid, IEnumerable<Version>> PlugInVersions { get; } = new Dictionary<Guid, IEnumerable<Version>>();

		private readonly Dictionary<PlugInName, PlugInInformation> _informations = new Dictionary<PlugInName, PlugInInformation>();

		/// <summary>
		/// Enters an installed plug-in into the cache.
		/// </summary>
		public void Add(PlugInInformation information)
		{
			_informations[information.Name] = information;
			PlugInVersions[information.Name.Guid] = new[] { information.Name.Version };
		}

		public Guid[] GetPlugInsFast()
		{
			return new List<Guid>(PlugInVersions.Keys).ToArray();
		}

		public PlugInInformation GetPlugInInformation(PlugInName plugInName)
		{
			PlugInInformation information;
			if (!_informations.TryGetValue(plugInName, out information))
				throw new ArgumentException("The plug-in is not installed", "plugInName");
			return information;
		}

		/// <summary>
		/// The name of the installed plug-in with the guid, or null.
		/// </summary>
		public PlugInName FindPlugIn(Guid guidPlugIn)
		{
			foreach (PlugInName name in _informations.Keys)
			{
				if (name.Guid == guidPlugIn)
					return name;
			}
			return null;
		}

		/// <summary>
		/// The type guids of the component classes that implement the interface of this full name; the stand-in holds one version of each class, so every constraint accepts it.
		/// </summary>
		public Guid[] GetTypesFast(string stInterfaceName, VersionConstraint constraint)
		{
			List<Guid> typeGuids = new List<Guid>();
			foreach (Type type in ComponentManager.Singleton.ComponentTypes)
			{
				if (Array.Exists(type.GetInterfaces(), i => i.FullName == stInterfaceName))
					typeGuids.Add(TypeGuidAttribute.FromType(type).Guid);
			}
			return typeGuids.ToArray();
		}

		public Guid[] GetPlugIns()
		{
			return GetPlugInsFast();
		}

		/// <summary>
		/// Takes an uninstalled plug-in out of the cache.
		/// </summary>
		public void Remove(PlugInName plugInName)
		{
			_informations.Remove(plugInName);
			PlugInVersions.Remove(plugInName.Guid);
			foreach (PlugInName name in _informations.Keys)
			{
				if (name.Guid == plugInName.Guid)
					PlugInVersions[name.Guid] = new[] { name.Version };
			}
		}

		/// <summary>
		/// The type guids of every component class.
		/// </summary>
		public Guid[] GetTypesFast()
		{
			List<Guid> typeGuids = new List<Guid>();
			foreach (Type type in ComponentManager.Singleton.ComponentTypes)
				typeGuids.Add(TypeGuidAttribute.FromType(type).Guid);
			return typeGuids.ToArray();
		}

		public Guid[] GetTypes()
		{
			return GetTypesFast();
		}

		/// <summary>
		/// What the cache knows of the component class with the type guid, or null; the stand-in holds one version of each class, so every constraint accepts it.
		/// </summary>
		public TypeInformation GetTypeInformation(Guid typeGuid, VersionConstraint constraint)
		{
			Type type = ComponentManager.Singleton.GetTypeFromGuid(typeGuid);
			if (type == null)
				return null;
			PlugInName owner = FindPlugIn(type.Assembly.ManifestModule.ModuleVersionId);
			return new TypeInformation(type, owner != null ? new OwningPlugInComponent(owner) : null);
		}

		public IEnumerable<Version> GetPlugInVersionsFast(Guid guidPlugIn)
		{
			IEnumerable<Version> versions;
			return PlugInVersions.TryGetValue(guidPlugIn, out versions) ? versions : new Version[0];
		}
	}
}
