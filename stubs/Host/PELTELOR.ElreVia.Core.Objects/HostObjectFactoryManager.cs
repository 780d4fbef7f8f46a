// Stands in for the host framework's object factory manager: it finds the parts' object factories by their [TypeGuid] through the component manager.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostObjectFactoryManager : IObjectFactoryManager
	{
		public IObjectFactory GetFactory(Guid typeGuid)
		{
			return ComponentManager.Singleton.TryCreateInstance(typeGuid) as IObjectFactory;
		}
	}
}
