// Stands in for the host framework's project converter factory manager: it holds the admitted parts' converter factories, found by their [TypeGuid].
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostProjectConverterFactoryManager : IProjectConverterFactoryManager
	{
		public IProjectConverterFactory[] Factories
		{
			get
			{
				return ComponentManager.Singleton.FindImplementations(typeof(IProjectConverterFactory))
					.Select(t => (IProjectConverterFactory)ComponentManager.Singleton.GetShared(t)).ToArray();
			}
		}

		/// <summary>
		/// Null when no factory has the type guid.
		/// </summary>
		public IProjectConverterFactory GetFactory(Guid factoryGuid)
		{
			Type type = ComponentManager.Singleton.GetTypeFromGuid(factoryGuid);
			return type != null && typeof(IProjectConverterFactory).IsAssignableFrom(type) ? (IProjectConverterFactory)ComponentManager.Singleton.GetShared(type) : null;
		}
	}
}
