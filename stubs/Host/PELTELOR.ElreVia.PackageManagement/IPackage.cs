// Stands in for the host framework's IPackage: a package's manifest.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackage
	{
		Guid Id { get; }

		Version Version { get; }

		LocalizedText Name { get; }

		IList<IComponent> Components { get; }

		IComponent FindComponent(int componentId);

		ITargetDirectoryDefinition FindTargetDirectoryDefinition(int targetDirectoryId);
	}
}
