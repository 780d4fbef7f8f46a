// Stands in for the host framework's IObjectFactoryManager.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IObjectFactoryManager
	{
		IObjectFactory GetFactory(Guid typeGuid);

		IObjectFactory[] Factories { get; }

		IObjectFactory[] GetFactories(Type objectType);
	}
}
