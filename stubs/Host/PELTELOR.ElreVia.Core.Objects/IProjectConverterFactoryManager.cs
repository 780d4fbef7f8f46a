// Stands in for the host framework's IProjectConverterFactoryManager.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IProjectConverterFactoryManager
	{
		IProjectConverterFactory[] Factories { get; }

		IProjectConverterFactory GetFactory(Guid factoryGuid);
	}
}
