// Stands in for the host framework's object factory manager: it finds the parts' object factories by their [TypeGuid] through the component manager.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostObjectFactoryManager : IObjectFactoryManager
	{
		public IObjectFactory GetFactory(Guid typeGuid)
		{
			return ComponentManager.Singleton.TryCreateInstance(typeGuid) as IObjectFactory;
		}

		/// <summary>
		/// One instance of each [TypeGuid] object factory class.
		/// </summary>
		public IObjectFactory[] Factories
		{
			get { return ComponentManager.Singleton.FindImplementations(typeof(IObjectFactory)).Select(t => (IObjectFactory)ComponentManager.Singleton.GetShared(t)).ToArray(); }
		}

		/// <summary>
		/// The factories whose objects can be assigned to the type.
		/// </summary>
		public IObjectFactory[] GetFactories(Type objectType)
		{
			return Factories.Where(f => objectType.IsAssignableFrom(f.ObjectType)).ToArray();
		}
	}
}
