// Stands in for the host framework's plug-in dependencies: a plug-in needs each plug-in of the cache whose assembly its assembly references; the need is met when the profile selects an installed version of it.
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
	public class HostPlugInDependency : IDependency, IDependencyResolveContext
	{
		public HostPlugInDependency(Guid guidPlugIn, string stTitle, Profile profile)
		{
			PlugInGuid = guidPlugIn;
			Title = stTitle;
			Profile = profile;
		}

		public Guid PlugInGuid { get; }

		public string Title { get; }

		/// <summary>The profile, when this stands as the resolve context.</summary>
		public Profile Profile { get; }

		/// <summary>
		/// The dependencies of the installed plug-in (none when its assembly cannot be read).
		/// </summary>
		public static IEnumerable<IDependency> Of(Guid guidPlugIn, Version version)
		{
			PlugInCache cache = ComponentManager.Singleton.PlugInCache;
			PlugInInformation information = cache.GetPlugInInformation(new PlugInName(guidPlugIn, version));
			System.Reflection.AssemblyName[] references;
			try
			{
				references = System.Reflection.Assembly.LoadFrom(information.FileName).GetReferencedAssemblies();
			}
			catch (Exception)
			{
				return Enumerable.Empty<IDependency>();
			}
			return cache.GetPlugInsFast()
				.Select(guid => cache.GetPlugInInformation(cache.FindPlugIn(guid)))
				.Where(other => other.Name.Guid != guidPlugIn && references.Any(r => r.Name == other.Title))
				.Select(other => new HostPlugInDependency(other.Name.Guid, other.Title, null))
				.ToList();
		}

		public string ToString(bool bVerbose)
		{
			return bVerbose ? "Requires plug-in " + Title + " " + PlugInGuid.ToString("B") : "Requires " + Title;
		}

		public DependencyResolveResult Resolve(IDependencyResolveContext context)
		{
			VersionConstraint constraint = context.Profile.GetVersionConstraint(PlugInGuid);
			IEnumerable<Version> versions = ComponentManager.Singleton.PlugInCache.GetPlugInVersionsFast(PlugInGuid);
			Version version = constraint != null && versions != null ? constraint.FindVersionFast(versions) : null;
			return version != null
				? new DependencyResolveResult(true, Title + " " + version + " is selected by the profile")
				: new DependencyResolveResult(false, Title + " is not selected by the profile");
		}
	}
}
